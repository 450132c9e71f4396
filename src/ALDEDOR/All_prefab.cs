/*
 * Enables the Move1 and SetBool components in this object's children when the target is shown, and
 * disables them when it is lost. The handlers are hooked to the DrawBehaviour and DIYTrackerHandle
 * events on this same object.
 */
using UnityEngine;
using System.Collections;
using RalmeVan;

namespace ALDEDOR
{
    public class All_prefab : MonoBehaviour
    {

        IEnumerator Start()
        {
            // Subscribing only after the first frame ends means the sibling components have
            // already run their own Start.
            yield return new WaitForEndOfFrame();

            GetComponent<DrawBehaviour>().OnTarShow += Showed;

            GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
        }

        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            if (GetComponentInChildren<Move1>() != null)
            {
                GetComponentInChildren<Move1>().enabled = true;
            }

            if (GetComponentInChildren<global::SetBool>() != null)
            {
                GetComponentInChildren<global::SetBool>().enabled = true;
            }

        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            // Found events are ignored here, so only a loss disables the children.
            if (found == false&&gameObject!=null)
            {
                if (GetComponentInChildren<Move1>() != null)
                {
                    GetComponentInChildren<Move1>().enabled = false;
                }

                if (GetComponentInChildren<global::SetBool>() != null)
                {
                    GetComponentInChildren<global::SetBool>().enabled = false;
                }
            }


        }



    }
}
