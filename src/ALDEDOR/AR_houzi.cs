/*
 * Waits until the first child holds a model, finds it by clone name, adds a disabled houzi, then
 * hooks Showed and XQ_onforL. The handlers share state through houzi's static members. start_find
 * fills houzi.taozi, the three houzi.wan bones and this class's static taozi_new. Both handlers
 * use iTween to turn the wan bones' x rotation back to 0. Showed enables houzi and clears
 * houzi.click_is_down; XQ_onforL disables houzi and hides taozi_new.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_houzi : MonoBehaviour
    {

        GameObject prefab_Model;
        /// <summary>
        /// Static, so other code can reach the found node; it stays null until a start_find call
        /// finds a node named taozi_new.
        /// </summary>
        public static GameObject taozi_new;


        houzi houzi_scripts = new houzi();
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


                prefab_Model.AddComponent<houzi>();
                prefab_Model.GetComponent<houzi>().enabled = false;


                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        void Showed(DrawableTracker D, GameObject G)
        {
            prefab_Model.GetComponent<houzi>().enabled = true;
            // This runs before start_find below, so on the first show it only resets bones that
            // houzi.wan already held. The loop reads indexes 0 to 2, so houzi.wan needs at least
            // three slots.
            for (int i = 0; i < 3; i++)
            {
                if (houzi.wan[i] != null)
                {
                    iTween.RotateTo(houzi.wan[i].transform.gameObject, iTween.Hash("x", 0));
                }
            }

            music_manager_elledor_new.CL_EL("_CL_0");

            StartCoroutine(anim_wait.wait(gameObject));
            houzi.click_is_down = false;
            // The lookups run again on every show, so a part missing at one show is picked up if
            // present later; a name not found leaves the earlier entry in place.
            start_find();

        }
        void start_find()
        {
            BTFind btf = new BTFind(transform);
            Transform tao = btf.FindByName("polySurface12", 0);
            if (tao != null)
            {
                houzi.taozi = tao.gameObject;
            }
            Transform wan1 = btf.FindByName("Wan01Bone004", 0);
            if (wan1 != null)
            {
                houzi.wan[0] = wan1.gameObject;
            }
            Transform wan2 = btf.FindByName("Wan02Bone003", 0);
            if (wan2 != null)
            {
                houzi.wan[1] = wan2.gameObject;
            }
            Transform wan3 = btf.FindByName("Wan03Bone002", 0);
            if (wan3 != null)
            {
                houzi.wan[2] = wan3.gameObject;
            }

            BTFind btf2 = new BTFind(transform);
            Transform taozi = btf2.FindByName("taozi_new", 0);
            if (taozi != null)
            {
                taozi_new = taozi.transform.gameObject;
                taozi_new.SetActive(false);
            }
        }
        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                if (prefab_Model != null && prefab_Model.GetComponent<houzi>() != null)
                {
                    prefab_Model.GetComponent<houzi>().enabled = false;
                }

                for (int i = 0; i < 3; i++)
                {
                    if (houzi.wan[i] != null)
                    {
                        iTween.RotateTo(houzi.wan[i].transform.gameObject, iTween.Hash("x", 0));
                    }
                }
                if (taozi_new != null)
                {
                    taozi_new.SetActive(false);
                }
            }
        }



    }
}
