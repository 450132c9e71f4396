/*
 * Waits until the first child has children, then finds the instantiated copy of this object and
 * disables the kong_test component in its children. It links that copy to the tracker events: the
 * show event re-enables kong_test and fires the Animator trigger konglong, and losing the target
 * disables kong_test again and destroys kong_test.TeXiao.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
    public class AR_konglong_new : MonoBehaviour
    {
        public GameObject prefab_Model;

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
                prefab_Model.GetComponentInChildren<kong_test>().enabled = false;
                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        private void Showed(DrawableTracker D, GameObject G)
        {
            prefab_Model.GetComponentInChildren<kong_test>().enabled = true;
            // The trigger needs an Animator on the copy itself, not on a child.
            prefab_Model.GetComponent<Animator>().SetTrigger("konglong");
        }

        private void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if(!found)
            {
                prefab_Model.GetComponentInChildren<kong_test>().enabled = false;
                Destroy(kong_test.TeXiao);
            }
        }
    }
}
