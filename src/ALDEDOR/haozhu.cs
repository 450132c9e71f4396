/*
 * Runs one shot per click. The click counts only after the current animation has finished, when it
 * lands off the UI and no BG audio plays. Each shot sets the next Animator flag, calls yinxiao and
 * starts a coroutine. The coroutine clears the flag and flies an arrow loaded from Resources along
 * a two-point iTween path from the hand to haozhu_ba. It then draws a random result, which sets
 * the sprite on AR_Show.haoZhu_Image and plays Failure or Success. The image is shown in Start and
 * hidden in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class haozhu : MonoBehaviour
    {

        private GameObject hand;
        private GameObject arrow; 
        private GameObject haozhu_ba;

        /// <summary>
        /// Reused on each shot: index 0 holds the hand position and index 1 holds the haozhu_ba
        /// position.
        /// </summary>
        private Vector3[] paths = new Vector3[2];

        private void Start()
        {
            BTFind btf = new BTFind(transform);
            Transform haoZhu = btf.FindByName("haozhu_ba");
            if(haoZhu != null)
            {
                haozhu_ba = haoZhu.gameObject;
            }
            Transform hands = btf.FindByName("haozhu R Hand");
            if(hands != null)
            {
                hand = hands.gameObject;
            }

            AR_Show.haoZhu_Image.SetActive(true);  

        }
        
        private void Update()
        { 
            if (music_manager_elledor_new.curren_or_last_gameobject != null)
            {
                // A normalizedTime above 1 means state 0 has played through at least once, so
                // clicks during the animation are ignored.
                if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
                {
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        Debug.Log("当前触摸在UI上");
                    } else
                    {
                        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
                        {
                            GetComponentInChildren<Animator>().SetBool("next", true);                            
                            music_manager_elledor_new.yinxiao();
                            StartCoroutine(wait());
                        }
                    }  
                }
            }
        }

        IEnumerator wait()
        {          
            // Keeps next true for 0.1 s so the Animator is running while the flag is set, and only
            // then resets it.
            yield return new WaitForSeconds(0.1f);
            GetComponentInChildren<Animator>().SetBool("next", false);

            paths[0] = hand.transform.position;
            paths[1] = haozhu_ba.transform.position;
            arrow = (GameObject) Instantiate(Resources.Load("XQ_Resources/ci"));
            arrow.transform.position = hand.transform.position;
            iTween.MoveTo(arrow, iTween.Hash("path", paths, "movetopath", true, "orienttopath", true, "speed", 200.0F, "easetype", iTween.EaseType.linear, "looktarget", new Vector3(-20, 0, 0)));
            // The arrow is removed after 4 seconds, whether or not it has reached the end of its
            // path.
            Destroy(arrow, 4);

            yield return new WaitForSeconds(0.5f);
            // Integer Random.Range excludes the upper bound, so x is 0 to 9. Values 0 through 5
            // (six of ten) play Failure, and 6 through 9 play Success.
            int x = Random.Range(0, 10);

            if (AR_haozhu.haozhu_Sprite[x] != null)
            {
                if(AR_Show.haoZhu_Image != null)
                {
                    AR_Show.haoZhu_Image.GetComponent<Image>().sprite = AR_haozhu.haozhu_Sprite[x];
                }                
            } else
            {
                Debug.Log("图片丢失");
            }
            
            if(x <= 5)
            {
                music_manager_elledor_new.Win_or_Lost("Failure", AudioMgr.MusicLayer.Other2, AudioMgr.MusicPlayType.Qeuen);
            } else
            {
                music_manager_elledor_new.Win_or_Lost("Success", AudioMgr.MusicLayer.Other2, AudioMgr.MusicPlayType.Qeuen);
            }
        }

        private void OnDestroy()
        {
            if (AR_Show.haoZhu_Image != null) AR_Show.haoZhu_Image.SetActive(false);  
        }
    }
}
