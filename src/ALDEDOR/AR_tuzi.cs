using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    /// <summary>
    /// Adds a ElleDor_texiao effect to the named part, plays a voice line when shown and returns
    /// the animator to idle when tracking is lost.
    /// </summary>
    public class AR_tuzi : MonoBehaviour
    {
        GameObject prefab_Model;
        GameObject tuzi_add_Teixao;

        IEnumerator Start()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);


            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);
            // The effect part is looked up only when the model clone is present.
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;



                prefab_Model.AddComponent<SetBool>();
                // SetBool is added and kept disabled; nothing here enables it.
                prefab_Model.GetComponent<SetBool>().enabled = false;


                BTFind btf2 = new BTFind(transform);
                Transform tuzi_add = btf2.FindByName("AM130_005_004", 0);
                if (tuzi_add != null)
                {
                    tuzi_add_Teixao = tuzi_add.transform.gameObject;
                    // ElleDor_texiao is left enabled, so it runs without waiting for Showed.
                    tuzi_add_Teixao.AddComponent<ElleDor_texiao>();
                }



                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }


        }

        void Showed(DrawableTracker D, GameObject G)
        {
            music_manager_elledor_new.CL_EL("_CL_0");
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                // Looks only under the model, not the whole card.
                if (prefab_Model.GetComponentInChildren<Animator>() != null)
                {
                    prefab_Model.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
            }
        }
    }
}
