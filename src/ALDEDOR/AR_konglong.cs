/*
 * Waits until the first child has children. It then finds the instantiated copy of this object and
 * a KongLong_scripts object, adds disabled konglong_position and konglong_new components to them,
 * and subscribes to two tracker events. OnTarShow sets the static isshowed flag and enables both
 * components. OnForL with found false clears the flag, disables both components and destroys
 * konglong_new.TeXiao.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_konglong : MonoBehaviour
    {
        private GameObject prefab_Model;
        private GameObject KongLong;
        /// <summary>
        /// Static, so any class can read whether the show event has fired since the target was last
        /// lost.
        /// </summary>
        public static bool isshowed = false;

        IEnumerator Start()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);

            BTFind btf = new BTFind(transform);

            Transform find_gameobject1 = btf.FindByName(gameObject.name + "(Clone)");
            if (find_gameobject1 != null)
            {
                prefab_Model = find_gameobject1.transform.gameObject;
                prefab_Model.AddComponent<konglong_position>().enabled = false;

                // The handlers are attached only inside this branch because both of them use
                // prefab_Model.
                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }

            Transform find_gameobject2 = btf.FindByName("KongLong_scripts");
            if(find_gameobject2 != null)
            {
                KongLong = find_gameobject2.gameObject;
                KongLong.AddComponent<konglong_new>();
                KongLong.GetComponent<konglong_new>().enabled = false;
            }
        }

        private void Showed(DrawableTracker D, GameObject G)
        {
            isshowed = true;
            prefab_Model.GetComponent<konglong_position>().enabled = true;
            KongLong.GetComponent<konglong_new>().enabled = true;
        }
        private void XQ_onforL(bool found, DIYTrackerHandle d)
        {           
            if (!found)
            {
                isshowed = false;
                if(KongLong.GetComponent<konglong_new>() != null)
                {
                    KongLong.GetComponent<konglong_new>().enabled = false;
                }
                Destroy(konglong_new.TeXiao);
                prefab_Model.GetComponent<konglong_position>().enabled = false;
            }
        }
    }
}
