/*
 * Drives music and effects for tracked targets across the whole scene through static tracker
 * events. Start caches children of the object named YinYueHui into the static music_child array,
 * eleven of them in the AR_Show scene and two elsewhere. It then subscribes to
 * DrawBehaviour.G_OnTarShow and DIYTrackerHandle.Glob_OnForL, and OnDestroy removes both handlers.
 * When a target shows, each cached child's music_manager is enabled, and half a second later
 * music, an animation wait and an effect prefab are started for DIYTrackerHandle.CurrentFound.
 * When a target is lost, the audio layers are cleared, effects are destroyed, coroutines are
 * stopped and the last found clone is reset before the music_manager components are disabled.
 */
using UnityEngine;
using System.Collections;
using RalmeVan;

namespace ALDEDOR
{
    public class Glob_Showed : MonoBehaviour
    {
        /// <summary>
        /// Holds the clone looked up by gameobject_back and is read only inside that method.
        /// </summary>
        GameObject last_foud_GameObject;

        /// <summary>
        /// Sized for eleven children. Outside AR_Show only slots 0 and 1 are filled, and because
        /// the array is static the other slots keep whatever was stored in them before.
        /// </summary>
        public static Transform[] music_child = new Transform[11];

        /// <summary>
        /// Holds the effect instantiated by muisc_showed. destory_texiao destroys it, and a later
        /// instantiation overwrites the reference.
        /// </summary>
        public static GameObject music_texiao;

        GameObject music_parent;

        public static bool bool_is_AudioBG = false;

        void Start()
        {
            music_parent = GameObject.Find("YinYueHui");


            if (Application.loadedLevelName == "AR_Show")
            {


                for (int i = 0; i < 11; i++)
                {
                    // Find returns null when no object is named YinYueHui, and GetChild throws
                    // when there are fewer children than the loop count, so the scene must provide
                    // both.
                    music_child[i] = music_parent.transform.GetChild(i);
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    music_child[i] = music_parent.transform.GetChild(i);
                }
            }


            // These events are static and outlive this instance, which is why OnDestroy
            // unsubscribes the same two handlers.
            DrawBehaviour.G_OnTarShow += G_Showed;

            DIYTrackerHandle.Glob_OnForL += G_OnForL;

        }

        void G_Showed(DrawableTracker G_show, GameObject t)
        {

            // The parent is looked up again on every event instead of reusing the reference from
            // Start.
            music_parent = GameObject.Find("YinYueHui");

            if (Application.loadedLevelName == "AR_Show")
            {
                for (int i = 0; i < 11; i++)
                {
                    music_child[i] = music_parent.transform.GetChild(i);



                    if (music_child[i].GetComponentInChildren<music_manager>() != null)
                    {
                        music_child[i].GetComponentInChildren<music_manager>().enabled = true;
                    }

                }
            }
            else
            {

                for (int i = 0; i < 2; i++)
                {
                    music_child[i] = music_parent.transform.GetChild(i);

                    if (music_child[i].GetComponentInChildren<music_manager>() != null)
                    {
                        music_child[i].GetComponentInChildren<music_manager>().enabled = true;
                    }

                }

            }

            // Each show starts another muisc_showed. StopAllCoroutines in G_OnForL cancels any run
            // that is still waiting on its delay.
            StartCoroutine(muisc_showed());
        }


        void G_OnForL(bool G_isFond, DIYTrackerHandle d)
        {
            // Only a loss runs the teardown. The disabling loop below runs on both found and lost
            // events.
            if (G_isFond == false)
            {
                music_stop();

                destory_texiao();
                // Stops pending muisc_showed runs and any anim_wait.wait started from this
                // component, so a delayed show cannot start music after the loss.
                StopAllCoroutines();
                gameobject_back();
            }

            music_parent = GameObject.Find("YinYueHui");

            if (Application.loadedLevelName == "AR_Show")
            {
                for (int i = 0; i < 11; i++)
                {
                    music_child[i] = music_parent.transform.GetChild(i);

                    if (music_child[i].GetComponentInChildren<music_manager>() != null)
                    {
                        music_child[i].GetComponentInChildren<music_manager>().enabled = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    music_child[i] = music_parent.transform.GetChild(i);
                    if (music_child[i].GetComponentInChildren<music_manager>() != null)
                    {
                        music_child[i].GetComponentInChildren<music_manager>().enabled = false;
                    }
                }
            }

        }




        IEnumerator muisc_showed()
        {
            // Because CurrentFound is read after the half-second wait, the target handled is
            // whichever one is current then.
            yield return new WaitForSeconds(0.5f);
            if (DIYTrackerHandle.CurrentFound != null)
            {

                // In AR_Show, targets other than new_maotouying and new_konglong are handled only
                // when their name matches a cached child. For example, a matching new_huli plays
                // peiyue("0") and starts the animation wait but gets no effect prefab.
                if (Application.loadedLevelName == "AR_Show" && DIYTrackerHandle.CurrentFound.name != "new_maotouying" && DIYTrackerHandle.CurrentFound.name != "new_konglong")
                {

                    for (int i = 0; i < 11; i++)
                    {
                        if (DIYTrackerHandle.CurrentFound.name == music_child[i].name )
                        {
                            if (DIYTrackerHandle.CurrentFound.name == "new_kongque" || DIYTrackerHandle.CurrentFound.name == "new_huli")
                            {
                                // The "0" argument selects the clip named curren_or_last_name +
                                // "_peiyue_0".
                                music_manager_elledor_new.peiyue("0");
                                StartCoroutine(anim_wait.wait(DIYTrackerHandle.CurrentFound.gameObject));
                            }
                            else
                            {
                                music_manager_elledor_new.peiyue();

                                if (DIYTrackerHandle.CurrentFound.gameObject != null)
                                { StartCoroutine(anim_wait.wait(DIYTrackerHandle.CurrentFound.gameObject)); }
                            }
                            if (DIYTrackerHandle.CurrentFound.name != "new_maotouying" && DIYTrackerHandle.CurrentFound.name != "new_konglong" && DIYTrackerHandle.CurrentFound.name != "new_huli")
                            {
                                // The prefab path is the target name plus "_texiao".
                                // Resources.Load returns null when no such prefab exists, and
                                // Instantiate then throws.
                                music_texiao = (GameObject)GameObject.Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/" + DIYTrackerHandle.CurrentFound.name + "_texiao"));
                            }
                        }

                    }
                }
                else
                {
                    // This branch covers every scene other than AR_Show, plus new_maotouying and
                    // new_konglong in AR_Show. Here only new_kongque, new_huli and new_konglong
                    // get music, and new_konglong gets the unnumbered peiyue with no animation
                    // wait.
                    if (DIYTrackerHandle.CurrentFound.name == "new_kongque" || DIYTrackerHandle.CurrentFound.name == "new_huli")
                    {
                        music_manager_elledor_new.peiyue("0");
                        StartCoroutine(anim_wait.wait(DIYTrackerHandle.CurrentFound.gameObject));
                    }
                    else if (DIYTrackerHandle.CurrentFound.name == "new_konglong")
                    {
                        music_manager_elledor_new.peiyue();
                    }
                }

            }


        }



        /// <summary>
        /// Clears each of the BG, Other1, Other2, Introduce and Name layers that is currently
        /// playing.
        /// </summary>
        public static void music_stop()
        {
            if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
            {
                AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.BG);
            }

            if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
            {
                AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Other1);
            }

            if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
            {
                AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Other2);
            }

            if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Introduce))
            {
                AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Introduce);
            }

            if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Name))
            {
                AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Name);
            }
        }

        /// <summary>
        /// Destroys the static effect references held by four classes when they are set. The fields
        /// themselves are not reset here.
        /// </summary>
        public static void destory_texiao()
        {
            if (music_manager.TeXiao != null)
            {
                Destroy(music_manager.TeXiao);
            }

            if (ElleDor_texiao.texiao != null)
            {
                Destroy(ElleDor_texiao.texiao);
            }

            if (YunDongHui_texiao.Texiao != null)
            {
                Destroy(YunDongHui_texiao.Texiao);
            }

            if (music_texiao != null)
            {
                Destroy(music_texiao);
            }
        }

        void gameobject_back()
        {
            if (DIYTrackerHandle.LastFound!=null)
            {
                // Looks up the clone by the last found target's name plus "(Clone)", the suffix
                // Unity gives instantiated copies. If no such clone exists, nothing is reset.
                last_foud_GameObject = GameObject.Find(DIYTrackerHandle.LastFound.name + "(Clone)");


                if (last_foud_GameObject != null)
                {
                    // Resets the clone to a fixed rotation and a uniform scale of 0.1, the value
                    // Move1 starts lastScale and model_size at.
                    last_foud_GameObject.transform.localRotation = new Quaternion(0, 180, 0, 0);

                    last_foud_GameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                }

            }
            
        }


        void OnDestroy()
        {
            DrawBehaviour.G_OnTarShow -= G_Showed;

            DIYTrackerHandle.Glob_OnForL -= G_OnForL;
        }

    }
}
