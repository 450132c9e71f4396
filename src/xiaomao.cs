/*
 * Each frame, a tap outside UI sets next briefly and plays the _CL_1 voice. This happens only when
 * new_xiaomao is the current object in music_manager_elledor_new, Other1 is silent and the current
 * Animator state has finished. Separately, every frame clears the Name layer while Other1 plays or
 * the state is anim1 or anim1 0, and otherwise requests the looping _CL_0 clip on that layer.
 */
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine;

public class xiaomao : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
        {
            if (music_manager_elledor_new.curren_or_last_gameobject != null)
            {
                if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_xiaomao")
                {
                    if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
                    {
                        //检查当前触摸是否处于UI上
                        if (EventSystem.current.currentSelectedGameObject == null)
                        {
                            GetComponentInChildren<Animator>().SetBool("next", true);
                            StartCoroutine(wait());
                            music_manager_elledor_new.CL_EL("_CL_1");
                        }
                    }
                }
            }
        }
        if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) || GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1") || GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1 0"))
        {
            AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Name);
        }
        else
        {
            // This runs on every frame where neither condition above holds, so the looping clip is
            // requested again each frame.
            music_manager_elledor_new.CL_EL("_CL_" + 0, AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Loop);
        }
    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Animator>().SetBool("next", false);
    }
}
