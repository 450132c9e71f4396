/*
 * On a tap outside UI, once the current Animator state has finished and the Other1 layer is
 * silent, picks one of three variants at random. It shows chanzi's skinned mesh, hides every
 * pan_cai renderer and guo_cai object, shows the chosen guo_cai and cross-fades to the matching
 * anim state. After 2.75 seconds the wait coroutine shows the pan_cai with the same index and
 * hides guo_cai and chanzi again. The tap also plays the clip named after the current object plus
 * _yinxiao, and the voice line for the chosen index. Start_Find fills the static references from
 * this object's children.
 */
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine;

public class hongtailang : MonoBehaviour
{
    /// <summary>
    /// Index of the variant chosen last. It is -1 until the first tap, and wait reads it after its
    /// delay.
    /// </summary>
    int x = -1;
    string[] anim = new string[3];

    public static GameObject chanzi;
    /// <summary>
    /// Static arrays shared by every instance. A slot is filled only when its named child is found,
    /// yet Update and wait use all three slots of both arrays.
    /// </summary>
    public static GameObject[] guo_cai = new GameObject[3];
    public static GameObject[] pan_cai = new GameObject[3];
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            // Fills anim with anim0, anim1 and anim2, one for each index 0 to 2 that Random.Range
            // picks.
            anim[i] = "anim" + i.ToString();
        }
        Start_Find();
    }
    private void Start_Find()
    {
        BTFind btf = new BTFind(this.transform);
        Transform caiguo0 = btf.FindByName("guo0");
        if(caiguo0 != null)
        {
            guo_cai[0] = caiguo0.gameObject;
            // Every guo_cai starts hidden; a tap shows only the chosen one.
            guo_cai[0].SetActive(false);
        }
        Transform caiguo1 = btf.FindByName("guo1");
        if (caiguo1 != null)
        {
            guo_cai[1] = caiguo1.gameObject;
            guo_cai[1].SetActive(false);
        }
        Transform caiguo2 = btf.FindByName("guo2");
        if (caiguo2 != null)
        {
            guo_cai[2] = caiguo2.gameObject;
            guo_cai[2].SetActive(false);
        }

        BTFind btf1 = new BTFind(this.transform);
        Transform D_caipan = btf1.FindByName("Box004");
        if (D_caipan != null)
        {
            pan_cai[0] = D_caipan.transform.gameObject;
        }
        Transform D_caipan1 = btf.FindByName("Box005");
        if (D_caipan1 != null)
        {
            pan_cai[1] = D_caipan1.transform.gameObject;
        }
        Transform D_caipan2 = btf.FindByName("cg568.com");
        if (D_caipan2 != null)
        {
            pan_cai[2] = D_caipan2.transform.gameObject;
        }

        Transform changzi = btf.FindByName("Rectangle20");
        if (changzi != null)
        {
            chanzi = changzi.transform.gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The Animator from GetComponentInChildren is used here without a null check, so one must
        // exist under this object.
        if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
        {
            if (Input.GetMouseButtonDown(0))
            {
                //检查当前触摸是否处于UI上
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    // Silences the Name layer before the new round starts.
                    AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Name);
                    chanzi.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
                    for (int i = 0; i < 3; i++)
                    {
                        pan_cai[i].GetComponent<MeshRenderer>().enabled = false;
                        guo_cai[i].SetActive(false);
                    }
                    // Random.Range with int arguments excludes the upper bound, so x is 0, 1 or 2.
                    x = Random.Range(0, 3);
                    if (GetComponentInChildren<Animator>())
                    {
                        // If the roll equals the state already showing, a second roll picks the dish;
                        // pot, animation, coroutine and voice line all use that second roll.
                        if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(anim[x]))
                        {
                            // For example, if anim1 is showing and x rolls 1, x is rolled again.
                            // The second roll can still be 1, and then anim1 restarts.
                            x = Random.Range(0, 3);
                            guo_cai[x].SetActive(true);
                            GetComponentInChildren<Animator>().CrossFade(anim[x], 0.0f);
                        }
                        else
                        {
                            guo_cai[x].SetActive(true);
                            GetComponentInChildren<Animator>().CrossFade(anim[x], 0.0f);
                        }
                        // Each tap stops the earlier wait and starts a fresh one for this dish.
                        StopAllCoroutines();
                        StartCoroutine(wait());
                    }
                    //yinxiao
                    for (int i = 0; i < music_load.yinxiao.Length; i++)
                    {
                        // Matches clips by name: for a current object named A, each clip named
                        // A_yinxiao is played.
                        if (music_load.yinxiao[i].name == music_manager_elledor_new.curren_or_last_gameobject.name + "_yinxiao")
                        {
                            AudioMgr.Inst.PlayClip(music_load.yinxiao[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
                        }
                    }
                    // For example, x = 2 requests the voice line with suffix _CL_2.
                    music_manager_elledor_new.CL_EL("_CL_" + x);//播放配音_长+当前锅序号
                }
            }
        }
    }
    public IEnumerator wait()
    {
        yield return new WaitForSeconds(2.75f);
        // x changes only on a tap, and each tap stops the running wait, so the pan_cai shown is
        // the one chosen by the tap that started this wait.
        pan_cai[x].GetComponent<MeshRenderer>().enabled = true;

        for (int i = 0; i < 3; i++)
        {
            guo_cai[i].SetActive(false);
        }
        chanzi.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
    }
}
