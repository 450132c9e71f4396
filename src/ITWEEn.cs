/*
 * Tweens the object to uniform scale x over two seconds after 0.5 s and exposes x as the static y.
 */
using UnityEngine;

public class ITWEEn : MonoBehaviour
{
    public float x = 1.0f;

    public static float y;


    // Use this for initialization
    void Start()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("x", x, "y", x, "z", x, "time", 2.0f, "delay", 0.5f));

        y = x;
    }
}
