/*
 * Handles taps on the pharaoh while the Falao_Spcrit collider overlaps this object's trigger. When
 * the bandage is off, a button release plays anim2 on the pharaoh model. When it is on, a button
 * press returns the model to New State 0 and clears isBengdai. Both paths need no selected UI
 * object and a current Animator state past normalizedTime 1, and the bandage-on path also needs
 * the Other1 audio layer to be silent. The model comes from the static AR_falao_new.falao_Object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class AR_falao_obj : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance shares one bandage state; Falao_kongzhi sets and clears it, and
        /// a tap here clears it too.
        /// </summary>
        public static bool isBengdai = false;
        // A physics step, and so OnTriggerStay, does not come every frame, while a tap lasts one frame:
        // the tap point is kept from the physics callbacks and the tap is read in Update.
        Collider spcrit;
        private void OnTriggerStay(Collider other)
        {
            // Only a collider named Falao_Spcrit is stored; other overlaps leave the stored one in
            // place.
            if (other.name == "Falao_Spcrit") spcrit = other;
        }
        private void OnTriggerExit(Collider other)
        {
            // The stored collider is cleared only when that same collider leaves. A destroyed
            // collider also compares equal to null under Unity's object equality, so Update stops
            // calling Tapped.
            if (other == spcrit) spcrit = null;
        }
        private void Update()
        {
            if (spcrit != null) Tapped(spcrit);
        }
        private void Tapped(Collider other)
        {
            if (other.name == "Falao_Spcrit")
            {
                //被袋关闭的情况下
                if (Input.GetMouseButtonUp(0) && isBengdai == false)
                {
                    //防止点击事件穿透到后方物体上
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        Debug.Log("当前触摸在UI上");
                    }
                    else
                    {
                        if (AR_falao_new.falao_Object != null && AR_falao_new.falao_Object.GetComponentInChildren<Animator>() != null)
                        {
                            // normalizedTime above 1 means the current state has run past one full
                            // length, so a tap during the animation is ignored.
                            if (AR_falao_new.falao_Object.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                            {
                                AR_falao_new.falao_Object.GetComponentInChildren<Animator>().CrossFade("anim2", 0.0f);
                            }
                        }
                    }
                }
                //被袋开启的情况下
                else if (Input.GetMouseButtonDown(0) && isBengdai == true)
                {
                    if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
                    {
                        //防止点击事件穿透到后方物体上
                        if (EventSystem.current.currentSelectedGameObject != null)
                        {
                            Debug.Log("当前触摸在UI上");
                        }
                        else
                        {
                            if (AR_falao_new.falao_Object != null && AR_falao_new.falao_Object.GetComponentInChildren<Animator>() != null)
                            {
                                if (AR_falao_new.falao_Object.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                                {
                                    if (AR_falao_new.falao_Object.GetComponentInChildren<Animator>() != null)
                                    {
                                        AR_falao_new.falao_Object.GetComponentInChildren<Animator>().CrossFade("New State 0", 0.0f);
                                    }
                                    isBengdai = false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
