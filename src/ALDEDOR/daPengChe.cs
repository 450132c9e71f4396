/*
 * Hooks the inspector-assigned tracker components. Once the drawing has been shown, each click or
 * tap plays anim0 on this object's Animator and shiZi_anim0 on the scene object shizi. On tracking
 * loss, both switch to anim2 and shiZi_anim1.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class daPengChe : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector and subscribed in Start, so both must be set before the scene
        /// starts.
        /// </summary>
        public RalmeVan.DrawBehaviour draw;
        public RalmeVan.DIYTrackerHandle diy;
        private GameObject shizi;

        private bool isDrawed;

        void Start()
        {
            
            shizi = GameObject.Find("shizi");
            draw.OnTarShow += showed;
            diy.OnForL += XQ_onForL;

        }

        void XQ_onForL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if(!found)
            {
                GetComponentInChildren<Animator>().CrossFade("anim2", 0.1f);
                shizi.GetComponentInChildren<Animator>().CrossFade("shiZi_anim1", 0.1f);
            }
            
        }

        void Update()
        {
            if (isDrawed)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Ignores the click while the EventSystem has a selected object, so UI clicks
                    // don't replay the animations.
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        return;
                    }
                    GetComponentInChildren<Animator>().CrossFade("anim0", 0.1f);
                    shizi.GetComponentInChildren<Animator>().CrossFade("shiZi_anim0", 0.1f);
                }
            }

        }

        private  void showed(RalmeVan.DrawableTracker d, GameObject g)
        {
            // Never reset, so clicks keep working after the target is lost.
            isDrawed = true;
        }

    }

}
