/*
 * Waits for the model clone, adds a disabled niu_niu to it and subscribes to show and lost events.
 * It also prepares DD_niuzai with a disabled niu_niuzai. On show, the shared AR_Show.DZ_Canvas is
 * activated, both behaviours are enabled, and niu_niu.Init is called with the model transform. On
 * loss, the static Win and Lost buttons are reactivated and made clickable again, and the canvas
 * is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ALDEDOR
{
    public class AR_niu : MonoBehaviour
    {
        GameObject prefab_Model;

        GameObject niu;
        GameObject niuzai;

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);

            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                prefab_Model.AddComponent<niu_niu>();
                prefab_Model.GetComponent<niu_niu>().enabled = false;

                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;
            }

            // Looked up even without a clone, so niuzai can exist while no handler is subscribed.
            Transform cowboy = btf.FindByName("DD_niuzai", 0);
            if (cowboy != null)
            {
                niuzai = cowboy.transform.gameObject;
                niuzai.AddComponent<niu_niuzai>();
                niuzai.GetComponent<niu_niuzai>().enabled = false;
            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            AR_Show.DZ_Canvas.SetActive(true);
            niuzai.GetComponent<niu_niuzai>().enabled = true;
            if (prefab_Model.GetComponent<niu_niu>() != null)
            {
                prefab_Model.GetComponent<niu_niu>().enabled = true;
            }
            // Init runs on a separately created niu_niu object, not on the component attached to
            // the model, each time the drawing is shown.
            niu_niu niu_n = new niu_niu();
            niu_n.Init(prefab_Model.transform);


        }

        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if (!found)
            {
                // All loss handling sits inside this check. If niuzai lacks niu_niuzai, neither
                // the buttons nor the canvas are reset.
                if (niuzai.GetComponent<niu_niuzai>() != null)
                {
                    niuzai.GetComponent<niu_niuzai>().enabled = false;
                    // Both buttons are switched back on with their Button enabled, so the next
                    // show starts with them usable.
                    if (niu_niu.Win_button != null)
                    {
                        niu_niu.Win_button.SetActive(true);
                        niu_niu.Win_button.GetComponent<Button>().enabled = true;
                    }
                    if (niu_niu.Lost_button != null)
                    {
                        niu_niu.Lost_button.SetActive(true);
                        niu_niu.Lost_button.GetComponent<Button>().enabled = true;
                    }

                    if (AR_Show.DZ_Canvas != null)
                    {
                        AR_Show.DZ_Canvas.SetActive(false);
                    }
                }
            }
        }

    }
}
