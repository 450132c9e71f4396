/*
 * Loads AssetBundles from local files using coroutines on a lazily created singleton host.
 * LoadManifest reads a manifest bundle and returns its AssetBundleManifest. LoadAsset uses such a
 * manifest to load a bundle's dependencies first and then the bundle itself, returning them in one
 * array with the main bundle at index 0. LoadAssetGameObj instantiates a prefab from a loaded
 * bundle. Results arrive through callbacks, with null meaning failure, and the caller releases the
 * returned bundles, which Unload helps with.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

namespace RalmeVan
{
    public class AssetLoader : MonoBehaviour
    {
        /// <summary>
        /// Prefix that loadAsset puts in front of bundle paths, so its filePath is a plain local
        /// path. LoadManifest does not add it and takes its path as a full URL.
        /// </summary>
        public static string FH = @"file:///";

        #region 对外载入方法
        private static AssetLoader inst;

        static object mutex = new object();
        public static AssetLoader GetInst()
        {
            lock (mutex)
            {
                // AddComponent on the new, active object runs Awake at once, and Awake sets inst
                // before it is returned.
                if (inst == null)
                {
                    GameObject assLoader = new GameObject("AssetLoader");
                    assLoader.AddComponent<AssetLoader>();
                }
                return inst;
            }
        }

        void Awake()
        {
            
            // The first instance to wake becomes the singleton; later instances stay in the scene
            // but are never returned.
            if (inst == null)
            {
                inst = this;
            }
        }

        /// <summary>
        /// 载入AssetBundleManifest,在Bundle文件里执行
        /// AssetBundleManifest abm = (AssetBundleManifest)test.LoadAsset("AssetBundleManifest");//载入Manifest文件
        /// </summary>
        /// <param name="filePath">完整路径</param>
        /// <param name="callback">回调函数中的参数包含AssetBundleManifest</param>
        public void LoadManifest(string filePath, Action<AssetBundleManifest> callback)
        {
            StartCoroutine(loadManifest(filePath, callback));
        }
        IEnumerator loadManifest(string filePath, Action<AssetBundleManifest> callback)
        {
            // Backslashes become forward slashes so Windows-style paths work as URLs.
            string path = filePath.Replace('\\', '/');

            AssetBundleManifest abm = null;
            WWW www = new WWW(path);
            Debug.Log(path);

            yield return www;

            if (www.error != null)
            {
                Debug.LogFormat("load manifest error: {0}", www.error);
            }
            else
            {
                // The manifest is taken out first, then the bundle is unloaded with false, which
                // leaves the loaded manifest usable.
                abm = (AssetBundleManifest)www.assetBundle.LoadAsset("AssetBundleManifest");//载入Manifest文件
                www.assetBundle.Unload(false);
            }
            www.Dispose();

            if (callback != null)
            {
                // On error abm is still null when the callback runs.
                callback(abm);
            }
        }

        /// <summary>
        /// 载入Prefab,在Bundle文件里执行
        /// </summary>
        /// <param name="manifest">Bundle的Manifest对象</param>
        /// <param name="filePath">Bundle完整路径</param>
        /// <param name="callback">回调函数中会提供AssetBundle对象数组，数组中的第一个元素就是主AB对象（既CORERES）</param>
        public void LoadAsset(AssetBundleManifest manifest, string filePath, Action<AssetBundle[]> callback)
        {
            StartCoroutine(loadAsset(manifest, filePath, callback));
        }
        #endregion

        #region 本类内部方法
        IEnumerator loadAsset(AssetBundleManifest manifest, string filePath, Action<AssetBundle[]> callback)
        {
            string path = filePath.Replace('\\', '/');
            AssetBundle[] result = null;

            string fileName = Path.GetFileName(path).Replace('\\', '/');
            string pathName = Path.GetDirectoryName(path).Replace('\\', '/');
            string[] dependenceFiles = manifest.GetAllDependencies(fileName);//获取资源依赖关系
            // Slot 0 is reserved for the main bundle, so a bundle with two dependencies gets an
            // array of 3 with the dependencies at 1 and 2.
            int arrayLen = (dependenceFiles == null) ? 0 : dependenceFiles.Length + 1;

            result = new AssetBundle[arrayLen];
            for (int i = 0; i < dependenceFiles.Length; i++)
            {
                WWW tmpWWW = new WWW(FH + pathName + @"/" + dependenceFiles[i]);
                yield return tmpWWW;
                if (tmpWWW.error != null)
                {
                    Debug.LogFormat("A error happened when load: {0},error:load preRES:{1},{2}", fileName,
                        pathName + @"/" + dependenceFiles[i], tmpWWW.error);

                    // When any dependency fails, every bundle loaded so far is unloaded, result
                    // becomes null and the main bundle is never requested.
                    for (int j = 0; j < result.Length; j++)
                    {
                        if (result[j] != null)
                        {
                            result[j].Unload(false);
                        }
                    }
                    result = null;
                    tmpWWW.Dispose();
                    break;
                }
                result[i + 1] = tmpWWW.assetBundle;
                tmpWWW.Dispose();
            }

            //加载资源
            if (result != null)
            {
                // The main bundle is loaded last, after all its dependencies are in memory.
                WWW mainWWW = new WWW(FH + path);
                yield return mainWWW;
                if (mainWWW.error != null)
                {
                    Debug.LogFormat("A error happened when load: {0} in path:{1},{2}",
                        fileName, path, mainWWW.error);

                    // A failed main load also releases the dependencies already loaded.
                    for (int j = 0; j < result.Length; j++)
                    {
                        if (result[j] != null)
                        {
                            result[j].Unload(false);
                        }
                    }
                    result = null;
                }
                else
                {
                    result[0] = mainWWW.assetBundle;
                }
                mainWWW.Dispose();
            }

            if (callback != null)
            {
                // The callback gets null on any failure, otherwise the full array, and from then
                // on the caller is responsible for the bundles.
                callback(result);
            }

        }

        /// <summary>
        /// 传入Bundle对象返回资源
        /// </summary>
        /// <param name="ab"></param>
        /// <param name="trueName">资源名称</param>
        /// <param name="callback"></param>
        public void LoadAssetGameObj(AssetBundle ab, string trueName, Action<GameObject> callback)
        {
            StartCoroutine(loadAssetGameObj(ab, trueName, callback));
        }
        IEnumerator loadAssetGameObj(AssetBundle ab, string name, Action<GameObject> callback)
        {
            yield return new WaitForEndOfFrame();
            GameObject result = null;
            // An empty name instantiates the bundle's mainAsset. Otherwise the named asset is
            // instantiated only if it is a GameObject, and the copy is renamed to the plain asset
            // name so Unity's "(Clone)" suffix is dropped.
            if (name == string.Empty)
            {
                UnityEngine.Object obj = ab.mainAsset;
                result = Instantiate(obj) as GameObject;

            }
            else
            {
                //载入对应的prefabRES
                UnityEngine.Object obj = ab.LoadAsset(name);
                GameObject prefab = obj as GameObject;
                if (prefab != null)
                {
                    result = Instantiate(prefab);
                    result.name = name;
                }
                
            }

            // The bundle is unloaded with false right after instantiation, so the instance keeps
            // the assets it already uses.
            ab.Unload(false);
            if (callback != null)
            {
                callback(result);
            }
        }
        /// <summary>
        /// 卸载bundles
        /// </summary>
        /// <param name="assets"></param>
        public static void Unload(bool cleanInst, params AssetBundle[] assets)
        {
            // Null entries are skipped. With cleanInst true, assets already loaded from the
            // bundles are unloaded as well.
            for (int i = 0; i < assets.Length; i++)
            {
                if (assets[i] != null)
                {
                    assets[i].Unload(cleanInst);
                }
            }
        }
        #endregion
    }
}
