/*
 * Hooks the lingyang tracker events once the model has been spawned. Start polls each frame until
 * the first child has a child, finds the clone named after this object, attaches a disabled
 * SetBool and subscribes Showed and XQ_onforL. Showing the target plays anim0 and a sound effect.
 * Losing it hides AR_Show.lingyang_Texture, destroys the shared new_lingyang.Texiao, fades back to
 * New State and stops this object's coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using RalmeVan;
using UnityEngine;
using UnityEngine.UI;

public class new_AR_lingyang : MonoBehaviour
{
    private GameObject prefab_Model;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        do
        {
            yield return new WaitForEndOfFrame();
        } while (transform.GetChild(0).childCount <= 0);
        BTFind btf = new BTFind(this.transform);
        Transform clone = btf.FindByName(this.gameObject.name + "(Clone)");
        if (clone != null)
        {
            //给DrawBehaviour脚本传入预设体(展示动画)——行为
            prefab_Model = clone.transform.gameObject;
            prefab_Model.AddComponent<SetBool>().enabled = false;
            // The handlers are added only when the clone is found; without it, this object never
            // reacts to the target showing or being lost.
            GetComponent<DrawBehaviour>().OnTarShow += Showed;
            GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
        }
    }
    void Showed(DrawableTracker D, GameObject G)
    {
        if (GetComponentInChildren<Animator>() != null)
        {
            GetComponentInChildren<Animator>().CrossFade("anim0", 0.0f);
        }
        music_manager_elledor_new.yinxiao();
    }
    private void XQ_onforL(bool found, DIYTrackerHandle d)
    {
        if (!found)
        {
            //关闭UI显示——积年干果
            AR_Show.lingyang_Texture.SetActive(false);

            //销毁——高光特效
            Destroy(new_lingyang.Texiao);
            if (GetComponentInChildren<Animator>() != null)
            {
                GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
            }
            StopAllCoroutines();
        }
    }
}
