/*
 * Captures the current camera image and maps it onto the materials of objects attached to an image
 * target. SetTex starts a coroutine that waits for the end of the frame and grabs the screen. It
 * then builds a model-view-projection matrix for a unit quad lying flat on the target. The texture
 * and matrix go to each material whose shader name starts with "Custom/CameraTargetPatch". A
 * lazily created singleton hosts the coroutine and holds an optional camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

using mTexttool = RalmeVan.myTools;
using mImgTool = RalmeVan.imgTools;

namespace RalmeVan.ARTexture
{
    /// <summary>
    /// 一个显示绘本的Image Targe
    /// </summary>
    public class ARTransformTar
    {
        /// <summary>
        /// Target whose pose defines the projection, and the objects whose materials receive the
        /// captured texture.
        /// </summary>
        public TrackableBehaviour tar;
        public GameObject[] objs;
    }
    public class ARTexture : MonoBehaviour
    {
        public Camera cam;
        /// <summary>
        /// Singleton: Awake on a scene instance claims it if it is still empty, otherwise Inst
        /// creates a new GameObject.
        /// </summary>
        static ARTexture inst;

        public static ARTexture Inst(Camera cam = null)
        {
            if (inst == null)
            {
                GameObject ARTextureTool = new GameObject("ARTextureTool");
                inst = ARTextureTool.AddComponent<ARTexture>();
            }

            // A non-null camera replaces the stored one on each call. If none is ever stored,
            // Camera.main is used at capture time.
            if (cam != null)
            {
                inst.cam = cam;
            }
            return inst;
        }

        void Awake()
        {
            if (inst == null)
            {
                inst = this;
            }
        }

        /// <summary>
        /// 设置绘本纹理
        /// </summary>
        /// <param name="tar"></param>
        /// <param name="cb"></param>
        public void SetTex(ARTransformTar tar,Action<Texture2D> cb)
        {
            
            StartCoroutine(_SetTex(tar, cb));
        }

        IEnumerator _SetTex(ARTransformTar tar, Action<Texture2D> cb)
        {
            // Screen reads happen at the end of the frame, after rendering, so the capture holds
            // the finished image.
            yield return new WaitForEndOfFrame();

            Camera c = cam != null ? cam : Camera.main;
            Texture2D tex = mImgTool.getCamRender(c, new Rect(0, 0, Screen.width, Screen.height));

            Matrix4x4 P = GL.GetGPUProjectionMatrix(c.projectionMatrix, false);
            Matrix4x4 V = c.worldToCameraMatrix;
            // A temporary quad at unit scale, rotated 90 degrees on X so it lies in the target's
            // XZ plane, supplies the model matrix. It is destroyed once its matrix has been read.
            GameObject mPlane = GameObject.CreatePrimitive(PrimitiveType.Quad);
            mPlane.transform.parent = tar.tar.transform;
            mPlane.transform.localPosition = Vector3.zero;
            mPlane.transform.localScale = Vector3.one;
            mPlane.transform.localEulerAngles = new Vector3(90, 0, 0);
            Matrix4x4 M = mPlane.GetComponent<Renderer>().localToWorldMatrix;

            // Maps quad-local points to clip space for the same camera pose as the captured frame.
            Matrix4x4 MVP = P * V * M;
            Destroy(mPlane);

            foreach (var item in tar.objs)
            {
                setTarRender(item, tex, MVP);
            }
            if (cb != null)
                cb(tex);
        }

        void setTarRender(GameObject tar, Texture2D img, Matrix4x4 mvp)
        {
            Renderer[] rend = tar.GetComponentsInChildren<Renderer>();
            if (rend == null)
                return;

            foreach (Renderer r in rend)
            {
                Material[] mts = r.materials;
                if (mts == null)
                    continue;

                foreach (Material m in mts)
                {
                    // Only materials whose shader name has this prefix are changed; all others
                    // keep their texture.
                    if (m.shader.name.StartsWith("Custom/CameraTargetPatch"))
                    {
                        m.SetMatrix("_MATRIX_MVP", mvp);
                        m.mainTexture = img;
                    }
                }
            }
        }


    }
}
