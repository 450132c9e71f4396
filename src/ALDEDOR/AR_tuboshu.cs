/*
 * Waits for the model clone, adds a disabled tuboshu_add to it and subscribes to show and lost
 * events. It also finds tuboshu_scripts and adds a disabled tuboshu_test there. Show enables both
 * behaviours and loss disables them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALDEDOR
{
    public class AR_tuboshu : MonoBehaviour
    {
        GameObject prefab_Model;

        GameObject tuboshu_scripts;

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);

            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                // AddComponent returns the new component, so it is disabled in the same statement.
                prefab_Model.AddComponent<tuboshu_add>().enabled = false;

                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;
            }

            // Runs even without a clone, so tuboshu_scripts may be prepared while no handler is
            // subscribed.
            Transform scripts = btf.FindByName("tuboshu_scripts", 0);
            if (scripts != null)
            {
                tuboshu_scripts = scripts.transform.gameObject;
                tuboshu_scripts.AddComponent<tuboshu_test>();
                tuboshu_scripts.GetComponent<tuboshu_test>().enabled = false;
            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            // tuboshu_test is enabled before tuboshu_add within the same call.
            if (tuboshu_scripts.GetComponent<tuboshu_test>() != null)
            {
                tuboshu_scripts.GetComponent<tuboshu_test>().enabled = true;
            }

            prefab_Model.GetComponent<tuboshu_add>().enabled = true;
        }

        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if (!found)
            {
                if (tuboshu_scripts.GetComponent<tuboshu_test>() != null)
                {
                    tuboshu_scripts.GetComponent<tuboshu_test>().enabled = false;
                }

                // prefab_Model is always set before this handler can be subscribed, since
                // subscription happens only after it is assigned.
                if (prefab_Model != null)
                {
                    prefab_Model.GetComponent<tuboshu_add>().enabled = false;
                }
            }
        }

    }
}
