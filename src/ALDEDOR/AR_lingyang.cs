/*
 * Waits until the first child holds a model, finds it by clone name, adds a disabled lingyang and
 * hooks Showed and XQ_onforL. Showed plays anim0 and a sound, then starts waitdd. waitdd waits for
 * the BG layer and spawns a fresh effect into Texiao. Once the animation resets or BG stops, it
 * plays a random "_CL_" clip and shows AR_Show.lingyang_Texture. Update restarts that sequence on
 * a press once the animation has run past its length. XQ_onforL undoes it and stops any waitdd
 * still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class AR_lingyang : MonoBehaviour
    {


        GameObject prefab_Model;
        int random_num;
        

        /// <summary>
        /// Holds the effect made by waitdd; each run destroys the previous one before making a new
        /// one.
        /// </summary>
        GameObject Texiao;
        IEnumerator Start()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);


            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;

                prefab_Model.AddComponent<lingyang>();
                prefab_Model.GetComponent<lingyang>().enabled = false;

                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        void Showed(DrawableTracker D, GameObject G)
        {
            prefab_Model.GetComponent<lingyang>().enabled = true;

            if (GetComponentInChildren<Animator>() != null)
            {
                GetComponentInChildren<Animator>().CrossFade("anim0", 0f);
            }
            music_manager_elledor_new.yinxiao();

            StartCoroutine(waitdd());
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                prefab_Model.GetComponent<lingyang>().enabled = false;
                AR_Show.lingyang_Texture.SetActive(false);
                Destroy(Texiao);
                if (GetComponentInChildren<Animator>() != null)
                {
                    GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }

                // This ends any waitdd still waiting, so the texture is not shown again after
                // loss.
                StopAllCoroutines();
            }
        }

        private IEnumerator waitdd()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG));
            Destroy(Texiao);
            Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/new_lingyang_texiao"));
            yield return new WaitForEndOfFrame();
            AnimatorStateInfo state;

            // Polls each frame and leaves when BG stops playing or when the current state's
            // normalizedTime is exactly 0.
            do
            {
                yield return new WaitForEndOfFrame();
                if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
                {
                    break;
                }
                state = GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0);
            }
            while (state.normalizedTime != 0f);


            // Random.Range with int bounds excludes the maximum, so random_num is 0 to 4; a draw
            // of 3 plays "_CL_3".
            random_num = Random.Range(0, 5);
            music_manager_elledor_new.CL_EL("_CL_" + random_num);
            
            AR_Show.lingyang_Texture.SetActive(true);
        }

        void Update()
        {
            if (DIYTrackerHandle.CurrentFound != null && DIYTrackerHandle.CurrentFound.name == "new_lingyang")
            {
                float currentNormalizedTime = GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
                // A normalizedTime above 1 means the current state has played past one full
                // length; only then does a primary mouse button press count.
                if (currentNormalizedTime > 1 && Input.GetMouseButtonDown(0))
                {

                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        Debug.Log("当前触摸在UI上");
                    }
                    else
                    {
                        // While the Other1 layer is playing, the press is ignored.
                        if (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
                        {

                        }
                        else
                        {
                            AR_Show.lingyang_Texture.SetActive(false);
                            music_manager_elledor_new.yinxiao();
                            StartCoroutine(waitdd());
                        }
                    }


                }
            }
        }
    }
}
