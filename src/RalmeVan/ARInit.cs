/*
 * Connects the RalmeVan AR drawing hooks and prepares per-part asset configuration. ARInit.Awake
 * puts ARFuncSet.MakeTexFunc, a parameter function returning null, and SetTar into DrawBehaviour's
 * static delegates. Start waits 1.5 s, touches the CoroutineWrapper and ARTexture instances and
 * sets camera focus. UpdateARConfig records a part's resource folder in the "ARConfig" table,
 * loads that part's AssetBundle manifest, stores it and then runs the caller's callback.
 */
using UnityEngine;
using System.Collections;
using System;
using RalmeVan;
using RalmeVan.Log;
using RalmeVan.ARTexture;

namespace RalmeVan
{
    public class ARFuncSet
    {
		/// <summary>
		/// Builds a target from the handle's trackable and the label's "tar" object; a null object
		/// answers cb(null) and requests no texture.
		/// </summary>
		public static void MakeTexFunc(DrawBehaviour inst, Action<Texture2D> cb)
        {
            ARTransformTar t = new ARTransformTar();
            t.tar = inst.ARHandle.mTB;
            t.objs = new GameObject[] { inst.arlabel.GetEXDate("tar") as GameObject };
            if (t.objs[0] == null)
            {
                if (cb != null)
                {
                    cb(null);
                }
                return;
            }
            ARTexture.ARTexture.Inst(UnityEngine.Camera.main).SetTex(t, cb);
        }
		/// <summary>
		/// Ignores tex and p and only makes the target's children visible.
		/// </summary>
		public static void SetTar(GameObject tar, Texture tex, object p)
        {
            DIYTrackerHandle.SetChildrenVisiable(tar, true);
        }
        /// <summary>
        /// 初始化资源规则以及更新AR的包
        /// </summary>
        public static void UpdateARConfig(string partName, Action callback)
        {
            Table arConfig = Table.GetInst("ARConfig") ?? new Table("ARConfig");
            if (arConfig != null)
            {// 1.告诉ARConfig 资源路径
                // Needs a "Main" table with "ResRoot"; with "RES" and part "t1" the path is
                // persistentDataPath + "/RES/t1".
                arConfig.SetValue("RESPath", Application.persistentDataPath + "/" + Table.GetInst("Main").GetValue("ResRoot").ToString() + "/" + partName);
            }
            // 2.加载 AssetBundleManifest
            string manifestPath = "file:///" + arConfig.GetValue("RESPath") + "/" + partName;
            // Loads the manifest file named after the part inside its own folder, for example
            // ".../RES/t1/t1". On failure the callback is never run, so callers such as the menu
            // buttons do nothing further.
            AssetLoader.GetInst().LoadManifest(manifestPath, (abm) => {
                if (abm == null)
                {
                    Debug.Log("load manifest fail");
                    return;
                }
                arConfig.SetValue("Manifest", abm);
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
    public class ARInit : MonoBehaviour
    {
        void Awake()
        {
            DrawBehaviour.pMakeTexFunc = ARFuncSet.MakeTexFunc;
            DrawBehaviour.pGetParamFunc = a => {
                return null;
            };
            DrawBehaviour.pSetTexFunc = ARFuncSet.SetTar;
        }
        IEnumerator Start()
        {
            Resources.UnloadUnusedAssets();
            yield return new WaitForSeconds(1.5f);
            // Touches these instances, as the test scripts do, so they are in place before focus
            // is set.
            CoroutineWrapper t = CoroutineWrapper.Inst;
            ARTexture.ARTexture t2 = ARTexture.ARTexture.Inst(null);
            ARTools.SetFocus();
        }
    }
}
