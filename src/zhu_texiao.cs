/*
 * Spawns the pig effect when a collider named "zhu_texiao" enters, at the prefab's own position.
 */
using UnityEngine;

public class zhu_texiao : MonoBehaviour {
    public static GameObject Texiao;
    void OnTriggerEnter(Collider other)
    {
        if (other.name == "zhu_texiao")
        {
            Texiao = Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/zhU_texiao")) as GameObject;
        }
    }
}
