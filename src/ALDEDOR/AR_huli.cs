/*
 * Waits until the first child holds a model, finds it by its clone name, adds a disabled SetBool
 * component, then hooks Showed and XQ_onforL. Showed only starts anim_wait.wait on this object.
 * XQ_onforL acts when found is false: it crossfades the model's first child Animator to "New
 * State" with a 0.1 normalized transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_huli : MonoBehaviour
    {

        GameObject prefab_Model;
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



                // SetBool is disabled here and is enabled nowhere in this class.
                prefab_Model.AddComponent<SetBool>();
                prefab_Model.GetComponent<SetBool>().enabled = false;

                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        void Showed(DrawableTracker D, GameObject G)
        {
            StartCoroutine(anim_wait.wait(gameObject));
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                if (prefab_Model.GetComponentInChildren<Animator>() != null)
                {
                    prefab_Model.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
            }
        }
    }
}
