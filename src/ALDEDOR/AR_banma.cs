/*
 * Waits until this object's first child has children, then finds the descendant named after this
 * object plus "(Clone)" and gives it a SetBool component that starts disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalmeVan;

namespace ALDEDOR
{
    public class AR_banma : MonoBehaviour {
        GameObject prefab_Model;
        // Use this for initialization
        IEnumerator Start () {
            // Checks once per frame; GetChild(0) needs at least one child to exist already.
            do {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);
            BTFind btf = new BTFind(transform);
            Transform find_gameobject1 = btf.FindByName(gameObject.name + "(Clone)");
            if (find_gameobject1 != null)
            {
                prefab_Model = find_gameobject1.gameObject;
                prefab_Model.AddComponent<SetBool>();
                prefab_Model.GetComponent<SetBool>().enabled = false;
             }                   
        }
    }
}
