/*
 * Waits until the first child holds a model, finds it by clone name and gives the mao_texiao part
 * an ElleDor_texiao if that part exists. It then adds a disabled xiaomao and hooks Showed and
 * XQ_onforL. Showed only enables xiaomao. XQ_onforL acts when found is false: it returns the
 * model's animator to "New State" and disables xiaomao.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
    public class AR_xiaomao : MonoBehaviour
    {

        GameObject prefab_Model;
        GameObject mao_add_texiao;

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


                BTFind btf2 = new BTFind(transform);
                Transform mao_add = btf2.FindByName("mao_texiao", 0);
                if (mao_add != null)
                {
                    mao_add_texiao = mao_add.transform.gameObject;
                    // ElleDor_texiao is added enabled, so it runs from Start onward without
                    // waiting for Showed, and loss does not turn it off.
                    mao_add_texiao.AddComponent<ElleDor_texiao>();
                }


                // The handlers are hooked only when the model was found, so prefab_Model is set
                // whenever they run.
                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;



                prefab_Model.AddComponent<xiaomao>().enabled = false;
            }


        }

        void Showed(DrawableTracker D, GameObject G)
        {
            prefab_Model.GetComponent<xiaomao>().enabled = true;
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                if (prefab_Model.GetComponentInChildren<Animator>() != null)
                {
                    prefab_Model.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
                prefab_Model.GetComponent<xiaomao>().enabled = false;
            }
        }
    }
}
