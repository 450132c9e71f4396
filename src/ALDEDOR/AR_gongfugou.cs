/*
 * Waits each frame until the first child of this object holds a model, then finds it by its clone
 * name, attaches gou_texiao to the two named parts when they exist and adds a disabled
 * gongfugou_new. Showed and XQ_onforL are hooked only after the model is found, so prefab_Model is
 * always set when they run. Showed calls CL_EL with "_CL" and enables gongfugou_new; XQ_onforL
 * resets the animator and disables it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_gongfugou : MonoBehaviour
    {

        GameObject prefab_Model;

        int radom;
        /// <summary>
        /// The loop yields instead of returning, so the lookup below runs only once the first child
        /// has a child. For an object named X the model is looked up as "X(Clone)", the name Unity
        /// gives an instantiated copy.
        /// </summary>
        IEnumerator Start()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);


            BTFind finder = new BTFind(transform);
            Transform clone = finder.FindByName(gameObject.name + "(Clone)", 0);
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                BTFind btf = new BTFind(transform);
                Transform hand = btf.FindByName("Bip001 R Hand", 0);
                if (hand != null)
                {
                    hand.transform.gameObject.AddComponent<gou_texiao>();
                }
                BTFind btf2 = new BTFind(transform);
                Transform oil_tank = btf2.FindByName("OilTank001", 0);
                if (oil_tank != null)
                {
                    oil_tank.transform.gameObject.AddComponent<gou_texiao>();
                }
                prefab_Model.AddComponent<gongfugou_new>().enabled = false;

                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;

            }


        }

        void Showed(DrawableTracker D, GameObject G)
        {
            music_manager_elledor_new.CL_EL("_CL");
            prefab_Model.GetComponent<gongfugou_new>().enabled = true;    
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            // Only a false value triggers the reset; a true value leaves the model running.
            if (found == false)
            {
                if (GetComponentInChildren<Animator>() != null)
                {
                    GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
                // This clears the shared effect object held statically by gou_texiao.
                Destroy(gou_texiao.Texiao);
                prefab_Model.GetComponent<gongfugou_new>().enabled = false;
            }
        }
    }
}
