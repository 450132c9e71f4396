/*
 * Captures frames as textures for callers. GetTex stores a callback and raises a flag. On the next
 * OnPostRender of the camera this component sits on, it re-syncs copyCam's projection with ARcam,
 * reads the whole screen into capTex and delivers it once. GetTexEX instead builds a texture from
 * the Vuforia camera image at once. The static inst gives other code access to the most recent
 * instance.
 */
using UnityEngine;
using System;

#pragma warning disable 0618
public class GetCamTex : MonoBehaviour
{
    public static GetCamTex inst;
    System.Action<Texture2D> cb;
    /// <summary>
    /// Starts true, so the first rendered frame is captured even before any GetTex call; no
    /// callback is run then.
    /// </summary>
    bool requsetTex = true;
    public GameObject ARcam;
    public GameObject copyCam;
    void Awake()
    {
        inst = this;
    }
    void Start()
    {
        // Copies ARcam's lens settings so copyCam renders with the same view.
        copyCam.GetComponent<Camera>().fieldOfView = ARcam.GetComponent<Camera>().fieldOfView;
        copyCam.GetComponent<Camera>().nearClipPlane = ARcam.GetComponent<Camera>().nearClipPlane;
        copyCam.GetComponent<Camera>().farClipPlane = ARcam.GetComponent<Camera>().farClipPlane;
        copyCam.GetComponent<Camera>().projectionMatrix = ARcam.GetComponent<Camera>().projectionMatrix;
    }
    public void GetTex(System.Action<Texture2D> cb)
    {
        this.cb = cb;
        requsetTex = true;
    }
    public void GetTexEX(System.Action<Texture2D> cb)
    {
        Vuforia.CameraDevice cd = Vuforia.CameraDevice.Instance;
        Vuforia.Image.PIXEL_FORMAT format;
        // Mobile players ask for RGB888, other platforms for RGBA8888.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            format = Vuforia.Image.PIXEL_FORMAT.RGB888;
        }
        else
        {
            format = Vuforia.Image.PIXEL_FORMAT.RGBA8888;
        }
        Vuforia.Image img = cd.GetCameraImage(format);
        if (img == null)
        {
            Debug.LogError("pixel formal not suit");
        }
        // When no image is available, this blank 128×128 texture is still passed to the callback.
        Texture2D tex = new Texture2D(128, 128);
        if (img != null)
        {
            img.CopyToTexture(tex);
        }
        tex.Apply();
        if (cb != null)
        {
            cb(tex);
        }
    }

    void Update()
    {
        // Zeroes the local rotation every frame, so the object follows only its parent's
        // orientation.
        transform.localEulerAngles = Vector3.zero;
    }
    void OnPostRender()
    {
        if (requsetTex)
        {

            copyCam.GetComponent<Camera>().projectionMatrix = ARcam.GetComponent<Camera>().projectionMatrix;
            
            // Each capture allocates a new screen-sized texture; unloading unused assets
            // afterwards lets earlier captures that are no longer referenced be freed.
            capTex = new Texture2D(Screen.width, Screen.height);

            // In OnPostRender, ReadPixels reads what this camera has just rendered.
            capTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            capTex.wrapMode = TextureWrapMode.Repeat;
            capTex.Apply();
            requsetTex = false;
            Resources.UnloadUnusedAssets();
            if (cb != null)
            {
                cb(capTex);
            }
            // Clears the callback, so each GetTex request is answered once.
            cb = null;
        }

    }
    public Texture2D capTex;
}
#pragma warning restore 0618
