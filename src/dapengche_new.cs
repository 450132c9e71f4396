/*
 * Plays background music for the object music_manager_elledor_new.curren_or_last_gameobject,
 * choosing a clip from music_load.peiyue whose name is that object's name plus "_peiyue_" plus a
 * number. In Update, while that object is named new_dapengche, a click after the current animation
 * has finished picks a random clip, calls CL_EL, and restarts the D_dapengche animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//大蓬车动画控制代码
public class dapengche_new : MonoBehaviour
{
    GameObject D_shizi;
    GameObject D_dapengche;

    /// <summary>
    /// Stays 0 until Update first assigns it.
    /// </summary>
    int radom;

    void Start()
    {
        BTFind btf = new BTFind(transform);
        Transform shizi = btf.FindByName("D_shizi", 0);
        if (shizi != null)
        {
            D_shizi = shizi.transform.gameObject;
        }
        Transform dapengche = btf.FindByName("D_dapengche", 0);
        if (dapengche != null)
        {
            D_dapengche = dapengche.transform.gameObject;
        }


        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
        {
            // Called only while layer Other1 is silent, so entering again doesn't restart it.
            music_manager_elledor_new.CL_EL("_CL");
        }

        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            // At Start radom is 0. For an object named new_dapengche, this plays the clip named
            // new_dapengche_peiyue_0, once for each array entry with that name.
            for (int i = 0; i < music_load.peiyue.Length; i++)
            {
                if (music_load.peiyue[i].name == music_manager_elledor_new.curren_or_last_gameobject.name + "_peiyue_" + radom)
                {
                    AudioMgr.Inst.PlayClip(music_load.peiyue[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
                }
            }
        }
    }

    private void Update()
    {
        if (music_manager_elledor_new.curren_or_last_gameobject != null)
        {
            if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_dapengche")
            {
                // normalizedTime above 1 means the current state on layer 0 has run past one full
                // length. The restart in the block below drops it back under 1, so clicks are
                // ignored until the animation ends again.
                if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (EventSystem.current.currentSelectedGameObject != null)
                        {
                            return;
                        }

                        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
                        {
                            // Random.Range with ints excludes the upper bound, so radom is 0, 1 or
                            // 2, choosing among suffixes _peiyue_0 to _peiyue_2.
                            radom = Random.Range(0, 3);
                            for (int i = 0; i < music_load.peiyue.Length; i++)
                            {
                                if (music_load.peiyue[i].name == music_manager_elledor_new.curren_or_last_gameobject.name + "_peiyue_" + radom)
                                {
                                    AudioMgr.Inst.PlayClip(music_load.peiyue[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
                                }
                            }

                            music_manager_elledor_new.CL_EL("_CL");
                            // A fade time of 0 switches D_dapengche's Animator to anim0
                            // immediately.
                            D_dapengche.GetComponentInChildren<Animator>().CrossFade("anim0", 0);
                        }
                    }
                }
            }

        }


    }

}
