/*
 * Static helpers that look clips up by name in the music_load arrays and hand them to AudioMgr.
 * Most names are built from the shared curren_or_last_name, with EL_or_CL inserted for the CL_EL
 * variants, so callers must set those statics first. Each audio helper scans its whole array and
 * plays every clip whose name matches exactly, and nothing plays when nothing matches. Most of
 * them start only while a guarding layer is idle, and that guard is not always the layer being
 * played.
 */
using UnityEngine;
using RalmeVan;

public class music_manager_elledor_new : MonoBehaviour
{

    /// <summary>
    /// Update_MouseDown_OnlyAnim acts only when this object's name plus "(Clone)" equals the name
    /// of the object passed to it.
    /// </summary>
    public static GameObject curren_or_last_gameobject;

    /// <summary>
    /// The CL_EL methods insert this between curren_or_last_name and the suffix. It is empty by
    /// default, so the name then reduces to name + suffix.
    /// </summary>
    public static string EL_or_CL = string.Empty; 
    public static string curren_or_last_name = string.Empty;

    public static GameObject VR_Clone_GameObject;


    /// <summary>
    /// Plays curren_or_last_name + "_yinxiao" on BG, so a name of new_xiongda looks for
    /// new_xiongda_yinxiao. Nothing plays while BG is playing.
    /// </summary>
    public static void yinxiao()
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            for (int i = 0; i < music_load.yinxiao.Length; i++)
            {
                if (music_load.yinxiao[i].name == curren_or_last_name + "_yinxiao")
                {
                    AudioMgr.Inst.PlayClip(music_load.yinxiao[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same lookup, but the name comes from the passed object plus suffix and the caller
    /// chooses layer and type. The guard stays on BG whichever layer is chosen.
    /// </summary>
    public static void yinxiao(GameObject found_GameObject,string suffix, AudioMgr.MusicLayer layer, AudioMgr.MusicPlayType type)
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            for (int i = 0; i < music_load.yinxiao.Length; i++)
            {
                if (music_load.yinxiao[i].name == found_GameObject.name + suffix)
                {
                    AudioMgr.Inst.PlayClip(music_load.yinxiao[i], layer, type);
                }
            }
        }
    }

    /// <summary>
    /// Guarded by the Name layer, not the target layer. The clip name must equal clip_name exactly.
    /// </summary>
    public static void yinxiao(string clip_name, AudioMgr.MusicLayer layer, AudioMgr.MusicPlayType type)
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Name))
        {
            for (int i = 0; i < music_load.yinxiao.Length; i++)
            {
                if (music_load.yinxiao[i].name == clip_name)
                {
                    AudioMgr.Inst.PlayClip(music_load.yinxiao[i], layer, type);
                }
            }
        }
    }

    /// <summary>
    /// Plays with the Qeuen type on the given layer, and only while BG is idle. The overload below
    /// guards on the target layer instead.
    /// </summary>
    public static void Win_or_Lost(string clip_name,AudioMgr.MusicLayer music_layer)
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG) )
        {
            for (int i = 0; i < music_load.Win_or_Lost.Length; i++)
            {
                if (music_load.Win_or_Lost[i].name == clip_name)
                {
                    AudioMgr.Inst.PlayClip(music_load.Win_or_Lost[i], music_layer, AudioMgr.MusicPlayType.Qeuen);
                }
            }
        }
    }

    public static void Win_or_Lost(string clip_name, AudioMgr.MusicLayer music_layer,AudioMgr.MusicPlayType play_type)
    {
        if (!AudioMgr.Inst.IsPlaying(music_layer))
        {
            for (int i = 0; i < music_load.Win_or_Lost.Length; i++)
            {
                if (music_load.Win_or_Lost[i].name == clip_name)
                {
                    AudioMgr.Inst.PlayClip(music_load.Win_or_Lost[i], music_layer, play_type);
                }
            }
        }
    }

    /// <summary>
    /// There is no playing check here, so each call asks AudioMgr to loop the matching clip on
    /// Other2.
    /// </summary>
    public static void yinxiao_Loop(string suffix)
    {
        for (int i = 0; i < music_load.yinxiao.Length; i++)
        {
            if (music_load.yinxiao[i].name == curren_or_last_name + suffix)
            {
                AudioMgr.Inst.PlayClip(music_load.yinxiao[i], AudioMgr.MusicLayer.Other2, AudioMgr.MusicPlayType.Loop);
            }
        }
    }



    /// <summary>
    /// Plays curren_or_last_name + "_peiyue" on BG. The string overload appends "_" and its
    /// argument, so peiyue("0") looks for name_peiyue_0.
    /// </summary>
    public static void peiyue()
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            for (int i = 0; i < music_load.peiyue.Length; i++)
            {
                if (music_load.peiyue[i].name == curren_or_last_name + "_peiyue")
                {
                    AudioMgr.Inst.PlayClip(music_load.peiyue[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
                }
            }
        }
       
    }


    public static void peiyue(string random_num)
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            for (int i = 0; i < music_load.peiyue.Length; i++)
            {
                if (music_load.peiyue[i].name == curren_or_last_name + "_peiyue_" + random_num)
                {
                    AudioMgr.Inst.PlayClip(music_load.peiyue[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
                }
            }
        }
    }

    /// <summary>
    /// The name is curren_or_last_name + EL_or_CL + suffix. Nothing starts while Other1 is
    /// playing.
    /// </summary>
    public static void CL_EL(string suffix)
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
        {
            for (int i = 0; i < music_load.yinxiao_cl.Length; i++)
            {
                if (music_load.yinxiao_cl[i].name == curren_or_last_name + EL_or_CL + suffix && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
                {
                    AudioMgr.Inst.PlayClip(music_load.yinxiao_cl[i], AudioMgr.MusicLayer.Other1, AudioMgr.MusicPlayType.Skip);
                }
            }
        }
    }

    /// <summary>
    /// The caller picks the layer and type, but each match is still gated on Other1 being idle, not
    /// on CL_EL_layer.
    /// </summary>
    public static void CL_EL(string suffix, AudioMgr.MusicLayer CL_EL_layer, AudioMgr.MusicPlayType CL_EL_Type)
    {
        for (int i = 0; i < music_load.yinxiao_cl.Length; i++)
        {
            if (music_load.yinxiao_cl[i].name == curren_or_last_name + EL_or_CL + suffix && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
            {
                AudioMgr.Inst.PlayClip(music_load.yinxiao_cl[i], CL_EL_layer, CL_EL_Type);
            }
        }
    }

    /// <summary>
    /// Accepts any clip array. Each match is queued on Other2, and only while Other2 is idle.
    /// </summary>
    public static void CL_EL_yinxiao_peiyue(AudioClip[] music_Clip, string suffix)
    {
        for (int i = 0; i < music_Clip.Length; i++)
        {
            if (music_Clip[i].name == curren_or_last_name + EL_or_CL + suffix && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
            {
                AudioMgr.Inst.PlayClip(music_Clip[i], AudioMgr.MusicLayer.Other2, AudioMgr.MusicPlayType.Qeuen);
            }
        }
    }

    /// <summary>
    /// Acts only for the current object's clone, after layer 0's current state has played through
    /// once and only on a click off the UI. It then cuts straight to a randomly chosen state from
    /// anim.
    /// </summary>
    public static void Update_MouseDown_OnlyAnim(GameObject Curent_gameObject, string[] anim)
    {
        if (curren_or_last_gameobject != null && curren_or_last_gameobject.name + "(Clone)" == Curent_gameObject.name)
        {
            if (Curent_gameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                {
                    Debug.Log("当前触摸在UI上");
                }

                else 
                {
                    // With int bounds the maximum is excluded, so the index runs from 0 to
                    // anim.Length - 1. An empty anim array gives 0, and the indexing below then
                    // throws.
                    int randomNum = UnityEngine.Random.Range(0, anim.Length);

                    Debug.Log(Curent_gameObject.name);

                    if (Curent_gameObject.GetComponentInChildren<Animator>() != null)
                    {
                        Curent_gameObject.GetComponentInChildren<Animator>().CrossFade(anim[randomNum], 0.0f);
                    }
                    
                }

            }

        }
    }

}
