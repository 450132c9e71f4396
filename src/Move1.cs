/*
 * Lets the user scale and spin the model this component is attached to. The AR_Show buttons and
 * the a and d keys each grow or shrink the scale by 5 percent, within bounds checked against the
 * scale read in Update. A one-finger drag off the UI rotates the model about the up axis. The
 * latest x scale is shared through the static model_size.
 */
using UnityEngine;

public class Move1 : MonoBehaviour
{
    Vector2 oldPosition1;
    Vector2 oldPosition2;
    /// <summary>
    /// Refreshed every Update, so the button handlers test the bounds against the scale as of the
    /// last frame.
    /// </summary>
    Vector3 lastScale = new Vector3(0.1f, 0.1f, 0.1f);
    public static float model_size = 0.1f;


    void Start()
    {
        // AR_Show.add_button and decrease_button must already exist when Start runs. OnDestroy
        // removes the same handlers.
        EventTriggerListener.Get(AR_Show.add_button).onClick += add_Scale;

        EventTriggerListener.Get(AR_Show.decrease_button).onClick += decrease_Scale;
    }

    void OnDestroy()
    {
        EventTriggerListener.Get(AR_Show.add_button).onClick -= add_Scale;

        EventTriggerListener.Get(AR_Show.decrease_button).onClick -= decrease_Scale;
    }

    void add_Scale(GameObject obj)
    {
        // Growing stops once x reaches 0.2, but a single step can cross that bound: 0.195 grows to
        // 0.20475.
        if (lastScale.x < 0.2f)
        {
            transform.localScale = transform.localScale + transform.localScale * 0.05f;
            model_size = transform.localScale.x;
        }
    }

    void decrease_Scale(GameObject obj)
    {
        // Shrinking stops once x falls to 0.05 or below, and a step can also cross this bound, for
        // example 0.0505 shrinks to about 0.048.
        if (lastScale.x > 0.05f)
        {
            transform.localScale = transform.localScale - transform.localScale * 0.05f;
            model_size = transform.localScale.x;
        }
    }


    void Update()
    {

        lastScale = transform.localScale;

        if (lastScale.x < 0.2f && Input.GetKeyDown("a"))
        {
            transform.localScale = transform.localScale + transform.localScale * 0.05f;
            model_size = transform.localScale.x;
        }
        if (lastScale.x > 0.05f && Input.GetKeyDown("d"))
        {
            transform.localScale = transform.localScale - transform.localScale * 0.05f;
            model_size = transform.localScale.x;
        }



        if (Input.touchCount == 1)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // A drag is ignored while the event system has a selected UI object.
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                {
                    Debug.Log("当前触摸在UI上");
                }

                else
                {
                    // The Mouse X and Y axes are read as the drag delta. Only drags that are
                    // mostly horizontal rotate the model, at 60 degrees per second, and a leftward
                    // drag turns it positively about up.
                    float distanceX = Input.GetAxis("Mouse X");
                    float distanceY = Input.GetAxis("Mouse Y");

                    if (Mathf.Abs(distanceX) >= Mathf.Abs(distanceY))
                    {
                        if (distanceX < 0)
                        {
                            transform.Rotate(Vector3.up, 60f * Time.deltaTime);
                        }

                        if (distanceX > 0)
                        {
                            transform.Rotate(-Vector3.up, 60f * Time.deltaTime);


                        }
                    }
                    else
                    {
                    }
                }

            }

        }
    }

    bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //函数传入上一次触摸两点的位置，与本次触摸两点的位置计算出用户的手势  
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (leng1 < leng2)
        {
            return true; //放大手势  
        }
        else
        {
            return false;
        }
    }
}
