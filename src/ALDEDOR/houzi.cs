/*
 * Runs a cups-and-peach game over three bowl bones. Start waits one frame, then finds the animated
 * peach, the three bowls and "taozi_new" in this hierarchy. It stores them in statics, including
 * AR_houzi.taozi_new. Update ignores input while audio layer Other1 plays and the animator state
 * has not finished. Once it has, a click on a bowl tilts it and plays a hit or miss sound,
 * depending on whether taozi_new sits at that bowl. The next click on empty space resets the
 * bowls, pulses "next" and picks the peach's next bowl. A final block swaps which peach is visible
 * according to animation progress.
 */
using System.Collections;
using UnityEngine;


namespace ALDEDOR
{ 
    
public class houzi : MonoBehaviour {
    /// <summary>
    /// Static slots filled in Start from the bones "Wan01Bone004", "Wan02Bone003" and
    /// "Wan03Bone002", in index order 0, 1, 2.
    /// </summary>
    public static GameObject[] wan = new GameObject[3];//3个碗
    public static GameObject taozi;//桃子
    Ray ray;
    RaycastHit hit;
    /// <summary>
    /// Index into wan of the bowl that taozi_new is placed under. It starts at 0 and is re-rolled
    /// at each reset.
    /// </summary>
    int x;
    /// <summary>
    /// True from the moment one bowl is lifted until the reset click. While it is set, no further
    /// bowl can be lifted in that round.
    /// </summary>
    public static bool click_is_down=false;
    public GameObject houzi_gameobject;
    private IEnumerator Start ()
    {
            yield return new WaitForEndOfFrame();
        BTFind btf = new BTFind(transform);
        Transform tao = btf.FindByName("polySurface12", MatchCondition.Equals);
        if (tao != null)
            taozi = tao.gameObject;
        Transform wan1 = btf.FindByName("Wan01Bone004", MatchCondition.Equals);
        if (wan1 != null)
          wan[0]= wan1.gameObject;
        Transform wan2 = btf.FindByName("Wan02Bone003", MatchCondition.Equals);
        if (wan2 != null)
            wan[1] = wan2.gameObject;
            Transform wan3 = btf.FindByName("Wan03Bone002", MatchCondition.Equals);
            if (wan3 != null)
            {
                // Overwrites any inspector value of houzi_gameobject with the third bowl.
                houzi_gameobject = wan3.gameObject;
                wan[2] = wan3.gameObject;
            }
         
        BTFind btf2 = new BTFind(transform);
        Transform taozi_new = btf2.FindByName("taozi_new", MatchCondition.Equals);
        if (taozi_new != null)
            {
                AR_houzi.taozi_new = taozi_new.transform.gameObject;
                // Starts hidden. The visibility block at the end of Update shows it once the
                // animation has finished.
                AR_houzi.taozi_new.SetActive(false);
            }

    }
    // Update is called once per frame
    void Update ()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Only the click handling sits inside this check. The peach visibility swap below
            // still runs while Other1 plays.
            if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
            {
                if (Physics.Raycast(ray, out hit))
                {
                    // normalizedTime above 1 means the current state has played past one full
                    // length, so bowls are only clickable after the shuffle animation ends.
                    if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)//动画播放完才可点击这说明用猴子爪去拿那个3个碗中的一个
                    {
                        if (hit.transform.gameObject.tag == "houzi_wan1" || hit.transform.gameObject.tag == "houzi_wan2" || hit.transform.gameObject.tag == "houzi_wan3")
                        {
                            // A selected UI object blocks the click entirely, so the inner repeat
                            // of this test never logs.
                            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                            {
                            }
                            else if (Input.GetMouseButtonDown(0) && click_is_down == false)
                            {
                                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                                {
                                    Debug.Log("当前触摸在UI上");
                                }
                                else
                                {
                                    Debug.Log(hit.transform.gameObject.name);
                                    // Collider names map to bowls as follows: "Object004" to
                                    // wan[1], "Object003" to wan[2] and "Object02" to wan[0]. Each
                                    // tilts its bowl to x = -60 to reveal what is underneath.
                                    if (hit.transform.gameObject.name == "Object004")
                                    {
                                        iTween.RotateTo(wan[1], iTween.Hash("x", -60));
                                        if (AR_houzi.taozi_new != null)
                                        {
                                            // taozi_new was copied onto wan[x]'s position while
                                            // the animation ran, so only the bowl at index x
                                            // matches and plays "_CL_1". The others play "_CL_2".
                                            if (AR_houzi.taozi_new.transform.position == wan[1].transform.position)
                                            {
                                                music_manager_elledor_new.CL_EL("_CL_1");
                                            }
                                            else
                                            {
                                                music_manager_elledor_new.CL_EL("_CL_2");
                                            }

                                        }
                                        click_is_down = true;

                                    }
                                    if (hit.transform.gameObject.name == "Object003")
                                    {
                                        iTween.RotateTo(wan[2], iTween.Hash("x", -60));

                                        if (AR_houzi.taozi_new != null)
                                        {
                                            if (AR_houzi.taozi_new.transform.position == wan[2].transform.position)
                                            {
                                                music_manager_elledor_new.CL_EL("_CL_1");
                                            }
                                            else
                                            {
                                                music_manager_elledor_new.CL_EL("_CL_2");
                                            }
                                        }

                                        click_is_down = true;
                                    }
                                    if (hit.transform.gameObject.name == "Object02")
                                    {
                                        iTween.RotateTo(wan[0], iTween.Hash("x", -60));
                                        if (AR_houzi.taozi_new != null)
                                        {
                                            if (AR_houzi.taozi_new.transform.position == wan[0].transform.position)
                                            {
                                                music_manager_elledor_new.CL_EL("_CL_1");
                                            }
                                            else
                                            {
                                                music_manager_elledor_new.CL_EL("_CL_2");
                                            }
                                        }

                                        click_is_down = true;
                                    }
                                }
                            }

                        }
                    }


                }
                else if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)//表示已经执行完
                {
                    if (Input.GetMouseButtonDown(0) && click_is_down == true)
                    {
                        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                        {
                        }
                        else
                        {
                            click_is_down = false;
                            // Assumes Start found all three bowls, since every slot is rotated
                            // back to x = 0.
                            for (int i = 0; i < 3; i++)
                            {
                                iTween.RotateTo(wan[i].transform.gameObject, iTween.Hash("x", 0));//碗复位
                            }

                            // "next" is set here and cleared 0.1 seconds later by taozi11, so the
                            // animator sees one short pulse.
                            GetComponentInChildren<Animator>().SetBool("next", true);//执行下一个动画

                            StartCoroutine(taozi11());
                            // Random.Range with int arguments excludes the upper bound, so x
                            // becomes 0, 1 or 2.
                            music_manager_elledor_new.CL_EL("_CL_0");//音效 
                                                                     //随机数决定下一次执行碗动画的桃子显示的位置
                            x = Random.Range(0, 3);
                        }


                    }
                }
                else
                {
                    // Runs while the ray misses and the animation is still playing. It keeps
                    // taozi_new on bowl x every frame, so the peach follows that bowl during the
                    // shuffle.
                    if (AR_houzi.taozi_new != null)
                    {
                        AR_houzi.taozi_new.transform.position = wan[x].transform.position;
                    }

                }
            }
            // Below 1 the skinned peach shows and taozi_new is hidden. At 1 or above the two swap.
            // A value of exactly 1 already shows taozi_new, although clicks need more than 1.
            if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                if (taozi != null)
                {
                    taozi.GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
                if (AR_houzi.taozi_new != null)
                {
                    AR_houzi.taozi_new.SetActive(false);
                }
            }
            else
            {
                if (AR_houzi.taozi_new != null)
                {
                    AR_houzi.taozi_new.SetActive(true);
                }
                if (taozi != null)
                {
                    taozi.GetComponent<SkinnedMeshRenderer>().enabled = false;
                }


            }

    }
    /// <summary>
    /// Clears "next" after 0.1 seconds so the transition it triggers is not taken again.
    /// </summary>
    public IEnumerator taozi11()
    {
            yield return new WaitForSeconds(.1f);
            GetComponentInChildren<Animator>().SetBool("next",false);
    }
}
}
