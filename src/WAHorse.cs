/*
 * Start only waits until the end of the first frame and then finishes. MyTouchCheck reruns Start
 * whenever the first touch enters its Began phase, which again just waits one frame.
 */
using System.Collections;
using UnityEngine;

public class WAHorse : MonoBehaviour {

  

    private Animator Dance;
    private AudioSource DanceMusic;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
    }

    private void Update()
    {
       
    }

    void MyTouchCheck()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Debug.Log("你点击了屏幕！");
                StartCoroutine(Start());
            }
        }
    }
}
