/*
 * Drives a bull-and-cowboy round through two buttons. Start shows AR_Show.DZ_Canvas, waits two
 * frames and calls Init. Init finds the buttons and result images by name and the effect anchor
 * and cow in this hierarchy, keeping them in statics that niu_niuzai also reads. Either button
 * spawns an effect, plays the cow's "anim0" and the cowboy's "anim2", and enables the cowboy's
 * collider. It also records which button was pressed. niu_niuzai's trigger then settles the
 * outcome and re-enables the buttons. OnDestroy restores both buttons, hides the canvas and
 * removes the click handlers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class niu_niu : MonoBehaviour
    {
        /// <summary>
        /// These statics are shared with niu_niuzai, which re-enables the buttons after a round and
        /// shows You_win or You_lose.
        /// </summary>
        public static GameObject Win_button = null;
        public static GameObject Lost_button;
        public static GameObject You_win;
        public static GameObject You_lose;

        public static GameObject D_niu;

        /// <summary>
        /// Set to true by Win_Button and false by Lost_Button. niu_niuzai combines it with its
        /// random roll to pick the result image.
        /// </summary>
        public static bool is_niuzai_Win;
        public static GameObject Texiao;
        public static GameObject niu_texiao_position;
        // Use this for initialization
        private IEnumerator Start()
        {
               
            // The canvas is activated before Init runs because GameObject.Find only returns active
            // objects.
            AR_Show.DZ_Canvas.SetActive(true);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            Init(transform);
            EventTriggerListener.Get(Win_button).onClick += Win_Button;
            EventTriggerListener.Get(Lost_button).onClick += Lost_Button;
            
        }
        public void Init(Transform tran)
        {
            Win_button = GameObject.Find("Win_Button");
            Lost_button = GameObject.Find("Lost_Button");
            You_win = GameObject.Find("D_you_win");
            // Only the Image component is disabled, so the object stays active and later lookups
            // and enables still work.
            You_win.GetComponent<Image>().enabled = false;
            You_lose = GameObject.Find("D_you_lost");
            You_lose.GetComponent<Image>().enabled = false;
            BTFind btf = new BTFind(tran);
            Transform niu_position = btf.FindByName("niu_position", MatchCondition.Equals);
            if (niu_position != null)
            {
                niu_texiao_position = niu_position.gameObject;
            }

            Transform niu = btf.FindByName("D_niu", MatchCondition.Equals);
            if (niu != null)
            {
                D_niu = niu.gameObject;
            }

        }
        private void OnDestroy()
        {
            // Leaves both buttons active and clickable for whichever niu_niu instance starts next.
            if (Win_button != null)
            {
                Win_button.SetActive(true);
                Win_button.GetComponent<Button>().enabled = true;
            }
            if (Lost_button != null)
            {
                Lost_button.SetActive(true); Lost_button.GetComponent<Button>().enabled = true;
            }
            
            if (AR_Show.DZ_Canvas != null)
            {
                AR_Show.DZ_Canvas.SetActive(false);
            }
            // The button objects outlive this component, so removing the handlers stops a later
            // session from stacking a second call per click.
            if (Win_button != null) EventTriggerListener.Get(Win_button).onClick -= Win_Button;
            if (Lost_button != null) EventTriggerListener.Get(Lost_button).onClick -= Lost_Button;
        }
        //你赢了，应该让牛屁股受伤
        public static void Win_Button(GameObject obj)
        {
            // Presses are ignored while either Other1 or Other2 plays, including the previous
            // round's result sound.
            if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
            {
                Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/niU_texiao"));

                Texiao.transform.position= niu_texiao_position.transform.position;
                // Parented to the anchor so the effect moves with the model.
                Texiao.transform.parent = niu_texiao_position.transform;
                
                // The other button is hidden, while this one stays visible with its Button
                // component disabled so it cannot be pressed again. Lost_Button does the mirror
                // image.
                Lost_button.SetActive(false);
                Win_button.GetComponent<Button>().enabled = false;
                D_niu.GetComponentInChildren<Animator>().CrossFade("anim0", 0f);
                is_niuzai_Win = true;
                music_manager_elledor_new.CL_EL_yinxiao_peiyue(music_load.yinxiao_cl, "_CL_0");
                // Enabling the cowboy collider arms niu_niuzai.OnTriggerEnter for this round.
                niu_niuzai.niuzai_new.GetComponentInChildren<BoxCollider>().enabled = true;
                niu_niuzai.niuzai_new.GetComponentInChildren<Animator>().CrossFade("anim2", 0f);

                // Clears any result image left from the previous round.
                niu_niu.You_lose.GetComponent<Image>().enabled = false;
                niu_niu.You_win.GetComponent<Image>().enabled = false;
            }
        }
        //你赢了，不伤害牛
        public static void Lost_Button(GameObject obj)
        {
            if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
            {
                Debug.Log("点击牛");
                Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/niU_texiao"));

                Texiao.transform.position = niu_texiao_position.transform.position;
                Texiao.transform.parent = niu_texiao_position.transform;
                Win_button.SetActive(false);
                Lost_button.GetComponent<Button>().enabled = false;

                D_niu.GetComponentInChildren<Animator>().CrossFade("anim0", 0f);
                is_niuzai_Win = false;
                music_manager_elledor_new.CL_EL_yinxiao_peiyue(music_load.yinxiao_cl, "_CL_0");
                niu_niuzai.niuzai_new.GetComponentInChildren<Animator>().CrossFade("anim2", 0f);
                niu_niuzai.niuzai_new.GetComponentInChildren<BoxCollider>().enabled = true;
                niu_niu.You_lose.GetComponent<Image>().enabled = false;
                niu_niu.You_win.GetComponent<Image>().enabled = false;
            }
        }
    }
}
