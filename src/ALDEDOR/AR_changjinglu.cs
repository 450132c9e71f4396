/*
 * Waits frame by frame for this object's first child to gain children, then adds a disabled
 * SetBool component to the instantiated copy of this object found beneath it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
    public class AR_changjinglu : MonoBehaviour
    {
        GameObject prefab_Model;
        // Use this for initialization
        IEnumerator Start()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);
            BTFind btf = new BTFind(transform);
            // An object named Foo is matched as Foo(Clone); without a match, prefab_Model stays
            // null and nothing is added.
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
