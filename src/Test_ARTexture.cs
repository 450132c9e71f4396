/*
 * Test harness that asks ARTexture, on each mouse release, for a texture from tb's target and
 * shows tar when it arrives. A global tracker event hides tar whenever it reports false.
 */
using System.Collections;
using UnityEngine;
using RalmeVan;
using RalmeVan.ARTexture;

public class Test_ARTexture: MonoBehaviour
{
    public Vuforia.TrackableBehaviour tb;
    public GameObject tar;
    public Camera cam;

    ARTransformTar art;
    /// <summary>
    /// Kept in a field so that OnDestroy can remove exactly this handler.
    /// </summary>
    System.Action<bool, DIYTrackerHandle> onForL;
    IEnumerator Start()
    {
        DIYTrackerHandle.Glob_OnForL += onForL = (b, t) => {
            if (!b)
            {
                DIYTrackerHandle.SetChildrenVisiable(tar, b);
            }
        };
        art = new ARTransformTar
        {
            tar = tb,
            objs = new GameObject[] { tar },
        };
        yield return new WaitForSeconds(1.5f);
        ARTools.SetFocus();
    }

    void OnDestroy()
    {
        DIYTrackerHandle.Glob_OnForL -= onForL;
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            GetIt();
        }
    }

    void GetIt()
    {
        RalmeVan.ARTexture.ARTexture.Inst(cam).SetTex(art, t =>
        {
            DIYTrackerHandle.SetChildrenVisiable(tar, true);
        }
        );
    }
}
