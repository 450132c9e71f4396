/*
 * Once this object's first child has children, locates the descendant named after this object plus
 * "(Clone)" and attaches a disabled SetBool component to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
    public class AR_shizi : MonoBehaviour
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
            // Foo is matched as Foo(Clone); if no match is found, prefab_Model stays null.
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
