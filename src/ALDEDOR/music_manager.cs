/*
 * Drives audio and effect spawning for the object whose name is
 * music_manager_elledor_new.curren_or_last_name plus "_1", with or without "(Clone)". Each frame,
 * Update waits until the Animator under VR_Clone_GameObject has passed the end of its first
 * layer-0 cycle, and only then lets a left click start audio and spawn an effect. Whenever the BG
 * layer is playing, Update sets Glob_Showed.bool_is_AudioBG. stop_music_gameobject uses that flag
 * to detect that BG audio has ended, then snaps the local Animator back to "New State".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class music_manager : MonoBehaviour
    {
        private int radom;
        /// <summary>
        /// Static, so it holds the effect most recently spawned by any instance, and each new spawn
        /// replaces the reference.
        /// </summary>
        public static GameObject TeXiao;
        void Update()
        {
             if (music_manager_elledor_new.curren_or_last_name + "_1" == gameObject.name || music_manager_elledor_new.curren_or_last_name + "_1(Clone)" == gameObject.name)
             {
                if (music_manager_elledor_new.VR_Clone_GameObject != null)
                 {
                    // normalizedTime counts completed loops, so a value above 1 means the current
                    // layer-0 state has played through at least once.
                    if( music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime>1)
                    {
                        Click_down();
                    }
                    // Started every frame while the name matches. Each run does nothing unless BG
                    // audio has stopped after the flag recorded it as playing.
                    StartCoroutine(stop_music_gameobject());
                }
             }

            if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
            {
                Glob_Showed.bool_is_AudioBG = true;
            }
        }
        private void Click_down()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A click is ignored while a UI element is selected, so presses on buttons do not
                // also trigger playback.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
                    {
                        if (RalmeVan.DIYTrackerHandle.CurrentFound != null || (RalmeVan.DIYTrackerHandle.LastFound != null))
                        {
                            if (music_manager_elledor_new.curren_or_last_name=="new_kongque"|| music_manager_elledor_new.curren_or_last_name == "new_huli")
                            {
                                // The integer Range excludes 3, so the value is 0, 1 or 2, and it
                                // is passed on as a string.
                                radom = UnityEngine.Random.Range(0, 3);
                                music_manager_elledor_new.peiyue(radom.ToString());//播放培乐"
                                if (music_manager_elledor_new.curren_or_last_name == "new_kongque")
                                {
                                    TeXiao = Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/" + music_manager_elledor_new.curren_or_last_name + "_texiao")) as GameObject;
                                    TeXiao.transform.Rotate(0, 180, 0);
                                    TeXiao.transform.parent = gameObject.transform;
                                    TeXiao.transform.position = gameObject.transform.position;
                                }
                            }
                            else
                            {
                                TeXiao = Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/" + music_manager_elledor_new.curren_or_last_name + "_texiao")) as GameObject;
                                music_manager_elledor_new.peiyue();//播放培乐
                                TeXiao.transform.Rotate(0, 180, 0);
                                TeXiao.transform.parent = gameObject.transform;
                                TeXiao.transform.position = gameObject.transform.position;
                            }
                        }
                    }
                }
            }
        }

        IEnumerator stop_music_gameobject()
        {
            if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG)&& Glob_Showed.bool_is_AudioBG)
            {
                if (GetComponentInChildren<Animator>() != null)
                {
                    // Waiting until the end of the frame means the reset to "New State" happens
                    // after this frame's animation update.
                    yield return new WaitForEndOfFrame();
                    GetComponentInChildren<Animator>().CrossFade("New State", 0f);//停止动画
                    Glob_Showed.bool_is_AudioBG = false;
                }
            }
        }
    }
}
