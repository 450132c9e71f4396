/*
 * Static coroutine that pulses the first child Animator's next flag: true for one frame, then
 * false. A MonoBehaviour must start it with StartCoroutine, and it does nothing when there is no
 * Animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 系列线程停止控制脚本
/// </summary>
public class anim_wait : MonoBehaviour
{
    public static IEnumerator wait(GameObject gameobject)
    {
        if (gameobject.GetComponentInChildren<Animator>() != null)
        {
            gameobject.GetComponentInChildren<Animator>().SetBool("next", true);
        }
        yield return new WaitForEndOfFrame();
        if (gameobject.GetComponentInChildren<Animator>() != null)
        {
            gameobject.GetComponentInChildren<Animator>().SetBool("next", false);
        }
    }
}
