/*
 * Sets up the niu scene once its model has been spawned. Start waits for that content, finds the
 * spawned clone and the two characters, and hooks the tracker events. When the target shows, the
 * win and lose buttons appear and both animators start. When tracking is lost, the shared
 * AR_niu_UI buttons and result images are hidden at once, or, while AR_Show.VR_Manager is true,
 * the hide is put off through on_state until Update sees VR_Manager turn false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
    public class AR_niu_new : MonoBehaviour
    {
        //识别物体
        private GameObject prefab_Model;
        //换模型锁定状态
        private bool on_state = false;
        private GameObject obj_niu;
        private GameObject obj_niuzai;


        /// <summary>
        /// Runs as a coroutine so that it can wait for the model before searching the hierarchy.
        /// </summary>
        IEnumerator Start()
        {
            // Checks at the end of each frame until the first child has at least one child of its
            // own, which means this object must already have one child. The searches below are
            // never reached until then.
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);

            BTFind btf = new BTFind(transform);
            // Looks for the instance named after this GameObject plus "(Clone)", the name Unity
            // gives instantiated copies; the two event handlers are attached only when it is
            // found.
            Transform prefabModel = btf.FindByName(gameObject.name + "(Clone)", false);
            if (prefabModel != null)
            {
                prefab_Model = prefabModel.gameObject;

                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }
            Transform niuzai = btf.FindByName("DD_niuzai", false);
            if (niuzai != null)
            {
                // The herder gets the trigger handler that rolls the win or lose result.
                niuzai.gameObject.AddComponent<AR_niu_niuzai>();
            }
            Transform niu = btf.FindByName("D_niu", false);
            if (niu != null)
            {
                obj_niu = niu.gameObject;
            }
            // Repeats the DD_niuzai lookup so the object can be kept for the animation started in
            // Showed.
            Transform herder = btf.FindByName("DD_niuzai", false);
            if (herder != null)
            {
                obj_niuzai = herder.gameObject;
            }

        }
        private void Showed(DrawableTracker D, GameObject G)
        {
            AR_niu_UI.niu_win_Button.SetActive(true);
            AR_niu_UI.niu_lose_Button.SetActive(true);
            // A CrossFade of zero duration switches to the named state at once; obj_niu and
            // obj_niuzai are the objects found in Start.
            obj_niu.GetComponentInChildren<Animator>().CrossFade("anim1", 0f);
            obj_niuzai.GetComponentInChildren<Animator>().CrossFade("anim2", 0f);
            //关水音效
            if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
            {
                AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Other1);
            }

        }
        /// <summary>
        /// 检测物体消失
        /// </summary>
        /// <param name="found">Bool.</param>
        /// <param name="d">D.</param>
        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (!found)
            {
                // While VR_Manager is true the UI stays visible, and on_state marks that a loss
                // still needs to be handled.
                if (AR_Show.VR_Manager == false)
                {
                    on_state = false;
                    AR_niu_UI.niu_win_Button.SetActive(false);
                    AR_niu_UI.niu_lose_Button.SetActive(false);
                    AR_niu_UI.niu_lose_image.SetActive(false);
                    AR_niu_UI.niu_win_image.SetActive(false);
                }
                else
                {
                    on_state = true;
                }
            }
        }
        /// <summary>
        /// Finishes a hide that was put off: once on_state is set and VR_Manager is false again, it
        /// hides the same four UI objects as XQ_onforL and clears the flag.
        /// </summary>
        void Update()
        {
            if (on_state == true)
            {
                if (AR_Show.VR_Manager == false)
                {
                    AR_niu_UI.niu_win_Button.SetActive(false);
                    AR_niu_UI.niu_lose_Button.SetActive(false);
                    AR_niu_UI.niu_lose_image.SetActive(false);
                    AR_niu_UI.niu_win_image.SetActive(false);
                    on_state = false;
                }
            }
        }


    }
}
