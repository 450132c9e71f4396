/*
 * Holds a rectangle in screen-relative units and converts it to pixels whenever rect is read.
 */
using UnityEngine;
using System.Xml.Serialization;
using Vuforia;

public class SampleAppUIRect
{
    public SampleAppUIRect(float x, float y, float W, float H)
    {
        mX = x;
        mY = y;
        mWidth = W;
        mHeight = H;
    }

    public Rect rect
    {
        get
        {
            // All four values scale by Screen.width, height and y included, so width 0.5 and
            // height 0.1 on a 1000-pixel-wide screen give 500 by 100 pixels.
            return new Rect(mX * Screen.width,
                            mY * Screen.width,
                            mWidth * Screen.width,
                            mHeight * Screen.width);
        }
    }

    private float mX;
    private float mY;
    private float mWidth;
    private float mHeight;
}
