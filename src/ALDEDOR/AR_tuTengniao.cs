/*
 * Waits for the model clone and adds disabled SetBool and tuTengNiao_Texiao behaviours to it. It
 * then subscribes to the tracker's show and lost events. Show enables tuTengNiao_Texiao. Loss
 * disables it and fades the model's Animator back to "New State".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALDEDOR
{
    public class AR_tuTengniao : MonoBehaviour
    {
        GameObject prefab_Model;

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                prefab_Model.AddComponent<SetBool>();
                // Added disabled, so its Start and Update don't run yet. This class never enables
                // it.
                prefab_Model.GetComponent<SetBool>().enabled = false;

                prefab_Model.AddComponent<tuTengNiao_Texiao>();
                prefab_Model.GetComponent<tuTengNiao_Texiao>().enabled = false;

                // Subscribed only when the clone was found, so prefab_Model is set whenever the
                // handlers run.
                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            if (prefab_Model.GetComponent<tuTengNiao_Texiao>() != null)
            {
                prefab_Model.GetComponent<tuTengNiao_Texiao>().enabled = true;
            }
        }

        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if (!found)
            {
                if (prefab_Model.GetComponent<tuTengNiao_Texiao>() != null)
                {
                    prefab_Model.GetComponent<tuTengNiao_Texiao>().enabled = false;
                }
                
                //让动画从头开始
                if (prefab_Model.GetComponentInChildren<Animator>() != null)
                {
                    // A 0.1 crossfade to "New State" makes the animation start from the beginning
                    // on the next show.
                    prefab_Model.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
            }
        }
    }
}
