/*
 * Helpers for a Vuforia AR camera: cached lookups of the AR camera and its background plane,
 * camera switching and focus, and corner-in-rect checks for an image target. It can also unwarp
 * the part of a screen image covering a target into a flat 500×500 texture. BackProjection samples
 * a 500×500 grid over the target's local XZ plane and records each sample's screen point.
 * Texture2DConvert, or its coroutine version, then copies the screen pixel at each recorded point
 * into the output. The grid and the sampled image must come from the same camera pose.
 */
using UnityEngine;
using System.Collections;
using Vuforia;
using System;

namespace RalmeVan
{
    /// <summary>
    /// 相机变换工具
    /// </summary>
    public class ARTools : MonoBehaviour
    {
        /// <summary>
        /// Cached by GetARTrueCamera and searched for again whenever it compares null.
        /// </summary>
        private static Transform arCamera;

        /// <summary>
        /// Cached by FindARC and GetARBG, found by scene path on first use and looked up again only
        /// if the cached reference compares null.
        /// </summary>
        static Camera arc = null;
        static GameObject arBg = null;

        /// <summary>
        /// Corners of a unit square in a target's local XZ plane, in the order top-left, top-right,
        /// bottom-right, bottom-left. CheckARInRect returns its results in this order.
        /// </summary>
        static Vector3 LT = new Vector3(-0.5f, 0, 0.5f);
        static Vector3 TR = new Vector3(0.5f, 0, 0.5f);
        static Vector3 RB = new Vector3(0.5f, 0, -0.5f);
        static Vector3 BL = new Vector3(-0.5f, 0, -0.5f);

        /// <summary>
        /// 得到相对识别物体上像素点得x坐标
        /// </summary>
        /// <param name="w">产出物体贴图得大小（长）</param>
        /// <param name="h">产出物体贴图得大小（宽）</param>
        /// <param name="px">屏幕坐标系中得X</param>
        /// <param name="py">屏幕坐标系中得Y</param>
        /// <returns>相对于识别物体上对应贴图像素点得位置</returns>
        public static float spc_x(int w, int h, int px, int py)
        {
            // Maps a pixel column to an offset centred on zero. With w=500, px=0 gives -0.5,
            // px=250 gives 0 and px=499 gives about 0.498.
            return px / (float)w - 0.5f;
        }

        /// <summary>
        /// 得到相对识别物体上像素点得Z坐标
        /// </summary>
        /// <param name="w">产出物体贴图得大小（长）</param>
        /// <param name="h">产出物体贴图得大小（宽）</param>
        /// <param name="px">屏幕坐标系中得X</param>
        /// <param name="py">屏幕坐标系中得Y</param>
        /// <returns>相对于识别物体上对应贴图像素点得位置</returns>
        public static float spc_z(int w, int h, int px, int py)
        {
            // Same mapping for rows; with h=500, py=125 gives -0.25.
            return py / (float)h - 0.5f;
        }
        public static Camera FindARC()
        {
            if (arc == null)
            {
                // Needs a scene object at the path ARCamera/Camera with a Camera component.
                arc = GameObject.Find("ARCamera/Camera").GetComponent<Camera>();
            }
            return arc;
        }

        public static GameObject GetARBG()
        {
            if (arBg == null)
            {
                arBg = GameObject.Find("ARCamera/Camera/BackgroundPlane");
            }
            return arBg;
        }

        /// <summary>
        /// 反向投影，将成型的点对象转换为投影需要的点对象，进行3d空间映射
        /// 原始大小为Image Target Size的大小
        /// </summary>
        /// <param name="itb"></param>
        /// <returns></returns>
        public static Vector3[,] BackProjection(ImageTargetAbstractBehaviour itb)
        {
            Vector2 size = itb.GetSize();
            // The grid is always 500×500 and the target's reported size divides the indices. For a
            // 500×500 size, i=0 maps to local x -0.5 and i=499 to about 0.498. Other sizes scale
            // the sampled span by 500 divided by the size.
            Vector3[,] arPositions = new Vector3[500, 500];
            Camera ARC = FindARC();
            for (int i = 0; i < 500; i++)
            {
                for (int j = 0; j < 500; j++)
                {
                    Vector3 p = new Vector3(0, 0, 0);
                    Vector3 rp = new Vector3(0, 0, 0);
                    float wp = spc_x((int)size.x, (int)size.y, i, j);
                    float hp = spc_z((int)size.x, (int)size.y, i, j);
                    // The sample point lies in the target's XZ plane. TransformPoint includes the
                    // target's scale, and the camera then gives the point's screen position in
                    // pixels.
                    p = itb.transform.TransformPoint(new Vector3(wp, 0, hp));
                    rp = ARC.WorldToScreenPoint(p);
                    // Stored as [row j, column i], the same indexing the convert methods use when
                    // reading back.
                    arPositions[j, i] = rp;
                }

            }
            return arPositions;
        }

        /// <summary>
        /// 纹理转换
        /// </summary>
        /// <param name="positions"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static Texture2D Texture2DConvert(Vector3[,] positions, Texture2D image)
        {
            image.wrapMode = TextureWrapMode.Clamp;
            image.Apply();

            imgTools.TextureBlock destimg = new imgTools.TextureBlock(500, 500);
            imgTools.TextureBlock sourimg = new imgTools.TextureBlock(image);


            for (int i = 0; i < 500; i++)
            {
                for (int j = 0; j < 500; j++)
                {
                    // Output pixel (i,j) takes the source pixel nearest to the screen point
                    // recorded for that cell, and the z of the point is ignored. For example,
                    // positions[0,0]=(120.4,80.6,z) copies source pixel (120,81) into output
                    // (0,0).
                    destimg.SetPixel(i, j,
                        sourimg.GetPixel(Mathf.RoundToInt(positions[j, i].x), Mathf.RoundToInt(positions[j, i].y)));
                }
            }
            return destimg.GetTexture2D();
        }

        /// <summary>
        /// 纹理转换，异步执行
        /// </summary>
        /// <param name="positions"></param>
        /// <param name="image"></param>
        /// <param name="cb"></param>
        /// <returns></returns>
        public static IEnumerator IETexture2DConvert(Vector3[,] positions, Texture2D image, Action<Texture2D> cb)
        {
            // Same work as Texture2DConvert, started at the end of a frame. The whole
            // 250,000-pixel copy still runs inside that one frame, and the result comes back only
            // through cb.
            yield return new WaitForEndOfFrame();

            image.wrapMode = TextureWrapMode.Clamp;
            image.Apply();

            imgTools.TextureBlock textured = new imgTools.TextureBlock(500, 500);
            imgTools.TextureBlock img = new imgTools.TextureBlock(image);
            for (int i = 0; i < 500; i++)
            {
                for (int j = 0; j < 500; j++)
                {
                    textured.SetPixel(i, j,
                        img.GetPixel(Mathf.RoundToInt(positions[j, i].x), Mathf.RoundToInt(positions[j, i].y)));

                }
            }
            if (cb != null)
            {
                cb(textured.GetTexture2D());
            }
        }


        /// <summary>
        /// 转换摄像头,不填参数则转换为相反摄像头
        /// </summary>
        public static void SwitchARCamera(CameraDevice.CameraDirection? dir = null)
        {
            // The current direction is read before stopping so the toggle knows which camera to
            // switch away from.
            CameraDevice.CameraDirection cd = CameraDevice.Instance.GetCameraDirection();
            bool cr = false;
            CameraDevice.Instance.Stop();
            cr = CameraDevice.Instance.Deinit();
            Debug.Log("deinit:" + cr);
            // Re-initialization runs 0.2 seconds later through CoroutineWrapper. The camera is off
            // during that gap, and the method returns before the switch completes.
            CoroutineWrapper.EXES(0.2f, () =>
            {
                if (dir != null)
                {
                    cr = CameraDevice.Instance.Init(dir.Value);
                }
                else
                {
                    // With no requested direction, back becomes front and front becomes back. Any
                    // other current value falls back to the back camera.
                    switch (cd)
                    {
                        case CameraDevice.CameraDirection.CAMERA_BACK:
                            {
                                cr = CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
                                break;
                            }
                        case CameraDevice.CameraDirection.CAMERA_FRONT:
                            {
                                cr = CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
                                break;
                            }
                        default:
                            {
                                cr = CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
                                break;
                            }
                    }
                }
                
                Debug.Log("reinit:" + cr);

                CameraDevice.Instance.Start();
            });
        }


        public static Transform GetARTrueCamera()
        {
            if (arCamera == null)
            {
                // Looks for the child named "Camera" of the object holding QCARAbstractBehaviour.
                // The result stays null if none is found, so the next call searches again.
                QCARAbstractBehaviour qcar = GameObject.FindObjectOfType<QCARAbstractBehaviour>();
                if (qcar != null)
                {
                    arCamera = qcar.transform.Find("Camera");
                }
                else
                {
                    arCamera = null;
                }
            }
            return arCamera;
        }

        /// <summary>
        /// Projects the target's four corners to screen space and reports, per corner in LT, TR,
        /// RB, BL order, whether each lies inside rect. Pass the result to IsAllTrue to require the
        /// whole target inside.
        /// </summary>
        public static bool[] CheckARInRect(ImageTargetAbstractBehaviour tracker, Rect rect)
        {
            Camera cam = FindARC();
            Vector2 v21 = cam.WorldToScreenPoint(tracker.transform.TransformPoint(LT));
            Vector2 v22 = cam.WorldToScreenPoint(tracker.transform.TransformPoint(TR));
            Vector2 v23 = cam.WorldToScreenPoint(tracker.transform.TransformPoint(RB));
            Vector2 v24 = cam.WorldToScreenPoint(tracker.transform.TransformPoint(BL));

            bool[] result = new bool[] {
                myTools.Vector2IsInRect(rect, v21),
                myTools.Vector2IsInRect(rect, v22),
                myTools.Vector2IsInRect(rect, v23),
                myTools.Vector2IsInRect(rect, v24)};

            return result;
        }

        /// <summary>
        /// Returns true for an empty array.
        /// </summary>
        public static bool IsAllTrue(bool[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == false)
                {
                    return false;
                }
            }
            return true;
        }

        public static void SetFocus()
        {
            // Continuous autofocus is tried first. Trigger autofocus is set only if the device
            // rejects it, and its own result is not checked.
            if (!CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
            {
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
            }
        }
    }
}
