/*
 * Checks for a click after the animation has ended and only logs when a UI object is selected; it
 * has no other effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class niu_texiao : MonoBehaviour
{
    void Update()
    {
        if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                Debug.Log("当前触摸在UI上");
            }
        }

    }


}
