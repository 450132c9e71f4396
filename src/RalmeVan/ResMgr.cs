/*
 * Keeps a resource folder under Application.persistentDataPath in line with a web copy, using the
 * ResRoot and WEBSITE settings of the Table named Main. CheckResUpdate rebuilds the local Manifest
 * on a worker thread, polls every 0.1 s until genLocalMainfestOver is set, then downloads the web
 * Manifest after copying the local one to Manifest_old. Files to fetch are web entries that differ
 * from Manifest_old, merged by path with entries whose local file is missing or has another size;
 * without a download only the size check counts. The list lands in WaitForDownLst, then CheckOver
 * is set and OnCheckOver fires.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

namespace RalmeVan
{
    /// <summary>
    /// res管理器，当前写入的比较死,以后可接入其他的游戏库
    /// </summary>
    public class ResMgr : MonoBehaviour
    {
        private static ResMgr inst = null;

        /// <summary>
        /// 配置文件
        /// </summary>
        private Table config = null;

        /// <summary>
        /// 资源根目录
        /// </summary>
        public string RootPath;

        /// <summary>
        /// Created in Start, so CheckResUpdate and GenResManifest need Start to have run first; its
        /// flags are written by both the worker thread and coroutines.
        /// </summary>
        public ResMgrState stateInfo = null;

        /// <summary>
        /// 需要等待异步下载的列表
        /// </summary>
        public List<FInfo> WaitForDownLst = null;

        Thread th = null;
        object mutex_genManifest = new object();

        private static readonly object mutex = new object();

        public event System.Action OnCheckOver;


        /// <summary>
        /// Creates a host object on first access; inst is only set here, so a ResMgr added any
        /// other way is not what Inst returns.
        /// </summary>
        public static ResMgr Inst
        {
            get
            {
                if (inst == null)
                {
                    GameObject go = new GameObject("ResMgr");
                    inst = go.AddComponent<ResMgr>();
                }
                return inst;
            }
        }

        /// <summary>
        /// The Table named Main must exist before Start runs, since config is read here and later
        /// by GetSubPath and GetWebManifest.
        /// </summary>
        public void Start()
        {
            config = Table.GetInst("Main");
            RootPath = Application.persistentDataPath + "/" + config.GetValue("ResRoot").ToString();
            stateInfo = new ResMgrState();
            //初始化存放资源的目录
            if (!Directory.Exists(Application.persistentDataPath + "/" + config.GetValue("ResRoot").ToString()))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + config.GetValue("ResRoot").ToString());
            }
            
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <returns></returns>
        public IEnumerator CheckResUpdate()
        {
             // Cleared first so pollers see the check as running until the final step.
             stateInfo.CheckOver = false;
            GenResManifest();

            // genLocalMainfestOver was set false synchronously inside GenResManifest, so this loop
            // cannot see a stale true from an earlier scan.
            do
            {
                yield return new WaitForSeconds(0.1f);
            } while (!stateInfo.genLocalMainfestOver);

            yield return StartCoroutine(GetWebManifest());

            // This reads whichever Manifest is on disk: the web copy after a successful download,
            // otherwise the scan just written.
            List<FInfo> lstLocalDiff = SimpleCheckLocalRes();

            if (stateInfo.getWebMainfest)
            {
                List<FInfo> lstWebDiff = CompareMainfest();
                // lstWebDiff keeps its own entries first and gains only local entries with a path
                // it lacks.
                CombineLst(lstWebDiff, lstLocalDiff);
                WaitForDownLst = lstWebDiff;

            }
            else
            {
                WaitForDownLst = lstLocalDiff;
            }
            stateInfo.CheckOver = true;
            if (OnCheckOver != null) OnCheckOver();
        }

        public IEnumerator GetWebManifest()
        {
            stateInfo.getWebMainfest = false;
            WWW www = new WWW(config.GetValue("WEBSITE").ToString() + "/" + config.GetValue("ResRoot").ToString() + "/" + "Manifest");
            Debug.LogFormat("下载manifest的url：{0}", (config.GetValue("WEBSITE").ToString() + "/" + config.GetValue("ResRoot").ToString() + "/" + "Manifest"));
            yield return www;
            if (www.error != null)
            {
                Debug.LogFormat("下载Manifest失败");
            }
            else
            {
                // The current Manifest, normally the local scan, is kept as Manifest_old before
                // the download overwrites it; CompareMainfest diffs the two.
                string fp = Path.Combine(RootPath, "Manifest");
                if (File.Exists(fp))
                {
                    File.Copy(fp, fp + "_old", true);
                }
                myTools.SaveBytesToFile(Path.Combine(RootPath, "Manifest"), www.bytes);
                stateInfo.getWebMainfest = true;
            }
        }

        /// <summary>
        /// 生产版本描述
        /// </summary>
        public void GenResManifest(string rootDir=null)
        {
            stateInfo.genLocalMainfestOver = false;

            // A non-null rootDir replaces RootPath as both the scanned directory and the place
            // Manifest is written.
            DirectoryInfo di = new DirectoryInfo(rootDir==null?RootPath: rootDir);

            // append false truncates Manifest here on the calling thread, before the scan starts.
            StreamWriter sw = new StreamWriter((rootDir == null ? Path.Combine(RootPath, "Manifest").Replace('\\', '/') : Path.Combine(rootDir, "Manifest").Replace('\\', '/')), false);

            ThreadStart ts = delegate ()
            {
                // The lock makes overlapping calls scan one at a time.
                lock (mutex_genManifest)
                {
                    Debug.Log("GenResManifest START");
                    try
                    {
                        GetInfo(di, sw);
                        sw.Flush();
                    }
                    finally
                    {
                        // Runs even when the scan throws, so the writer is closed and the wait
                        // loop in CheckResUpdate still ends.
                        sw.Close();
                        stateInfo.genLocalMainfestOver = true;
                    }
                    Debug.Log("GenResManifest OVER");
                }
            };

            // th keeps only the latest thread, which is the one OnDestroy can abort.
            th = new Thread(ts);
            th.Start();
        }

        /// <summary>
        /// 一个递归的方法
        /// </summary>
        /// <param name="di"></param>
        /// <param name="sw"></param>
        void GetInfo(DirectoryInfo di, StreamWriter sw)
        {
            // Depth-first: subdirectories are written before the files of the current directory.
            DirectoryInfo[] dis = di.GetDirectories();
            FileInfo[] fis = di.GetFiles();
            if (dis != null && dis.Length >= 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    GetInfo(dis[i], sw);
                }
            }
            if (fis != null && fis.Length >= 0)
            {
                for (int i = 0; i < fis.Length; i++)
                {
                    FileInfo fi = fis[i];
                    // Skips the manifests themselves and .meta files. A line looks like
                    // path:/a/b.png#size:1024#hash: followed by 32 uppercase hex digits.
                    if (fi.Name != "Manifest" && fi.Name != "Manifest_old" && (!fi.Name.EndsWith(".meta")))
                        sw.WriteLine(string.Format("path:{0}#size:{1}#hash:{2}", GetSubPath(fi.FullName), fi.Length, GetHash(fi.FullName)).Replace('\\', '/'));

                }
            }
        }


        /// <summary>
        /// 解析Mainfest文件
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public List<FInfo> ResolveMainfest(string content)
        {
            // Returns null rather than an empty list for null or empty content.
            if(content==null|| content == string.Empty)
            {
                return null;
            }

            List<FInfo> res = new List<FInfo>();
            // Splitting on '\n' and then trimming each line drops a trailing '\r', so CRLF files
            // parse too. Every line needs the fields "path:", "#size:" and "#hash:" (a path may hold
            // '#'), and the value after the last ':' of each field is used.
            string[] lines = content.Trim().Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // 解析一行
                string line = lines[i].Trim();
                // For path:/x#y.png#size:12#hash:AB the split yields path:/x#y.png, 12 and AB, so
                // InAppPath is /x#y.png, Size 12 and Hash AB.
                string[] finfo = line.Split(new string[] { "#size:", "#hash:" }, System.StringSplitOptions.None);
                FInfo oFInfo = new FInfo();
                oFInfo.InAppPath = finfo[0].Substring(finfo[0].LastIndexOf(":") + 1);
                oFInfo.Size = float.Parse(finfo[1].Substring(finfo[1].LastIndexOf(":") + 1));
                oFInfo.Hash = finfo[2].Substring(finfo[2].LastIndexOf(":") + 1);
                res.Add(oFInfo);
            }
            return res;
        }

        /// <summary>
        /// 比较新版的Mainfest和旧版的
        /// </summary>
        /// <returns></returns>
        public List<FInfo> CompareMainfest()
        {
            //当前最新的Mainfest
            List<ResMgr.FInfo> lst_new = ResolveMainfest(File.ReadAllText(RootPath + "/Manifest"));
            //上一版本的Mainfest(可能不存在，不是每一次更新程序都进行更新了，首次安装也没有)
            List<ResMgr.FInfo> lst_old = ResolveMainfest(File.ReadAllText(RootPath + "/Manifest_old"));
            // lst_old is null only when Manifest_old is empty; then every new entry counts as
            // changed.
            if (lst_old == null)
            {
                return lst_new;
            }
            else
            {
                //存放差异化的数据
                List<ResMgr.FInfo> lst_dif = new List<ResMgr.FInfo>();
                for (int i = 0; i < lst_new.Count; i++)
                {
                    FInfo res = lst_old.Find(n =>
                    {
                        // An entry counts as unchanged only if path, size and hash all match;
                        // /a.png with a new hash is listed, and an entry only in the old file is
                        // ignored.
                        if (n.InAppPath == lst_new[i].InAppPath && n.Size == lst_new[i].Size && n.Hash == lst_new[i].Hash)
                        { return true; }
                        else
                        { return false; }
                    });
                    if (res == null)
                    {
                        lst_dif.Add(lst_new[i]);
                    }
                }
        
                return lst_dif;
            }

        }

        /// <summary>
        ///简单的对比一下本地存储的信息和mainfest指定的文件是否一致
        /// </summary>
        /// <returns></returns>
        public List<FInfo> SimpleCheckLocalRes()
        {
            List<FInfo> lst = ResolveMainfest(File.ReadAllText(RootPath + "/Manifest")) ?? new List<FInfo>();
            // Walking backwards keeps indices valid as matched entries are removed.
            for (int i = lst.Count - 1; i >= 0; i--)
            {
                // InAppPath begins with '/', so plain concatenation forms the full path.
                FileInfo fi=new FileInfo(RootPath + lst[i].InAppPath);
                // A missing file stays listed; an existing one is dropped when its length equals
                // Size, and its hash is not checked.
                if (!File.Exists(RootPath + lst[i].InAppPath)) continue;
                if (fi != null && fi.Length == lst[i].Size)
                {
                    lst.Remove(lst[i]);
                }
            }
            return lst;
        }

        /// <summary>
        /// 获取部分路径 ；含“/”
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public string GetSubPath(string fullPath)
        {
            // Everything up to the first folder named ResRoot is cut. For example, with ResRoot
            // "Res", ".../Res/a/Res_b.png" becomes "/a/Res_b.png".
            string root = "/" + config.GetValue("ResRoot").ToString() + "/";
            string res = fullPath.Replace('\\', '/');
            // IndexOf finds the first match, and the - 1 keeps the leading '/' of the result.
            return res.Substring(res.IndexOf(root) + root.Length - 1);
        }

        /// <summary>
        /// 计算文件的hash
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public string GetHash(string fullPath)
        {
            // A missing file yields an empty hash.
            if (!File.Exists(fullPath)) return string.Empty ;

            FileStream fs = new FileStream(fullPath, FileMode.Open,FileAccess.Read,FileShare.Read);

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] r = md5.ComputeHash(fs);

            // BitConverter gives pairs like 0A-FF; removing dashes leaves 32 uppercase hex digits
            // for the 16 MD5 bytes.
            string res = System.BitConverter.ToString(r);

            res = res.Replace("-", "");

            md5.Clear();
            fs.Close();

            return res;

        }

        /// <summary>
        /// 合并下列表
        /// </summary>
        /// <param name="main"></param>
        /// <param name="other"></param>
        public void CombineLst(List<FInfo> main, params List<FInfo>[] other)
        {
            // main is changed in place; for each path already present, its first entry wins.
            if (other == null)
            {
                return;
            }


            for (int t = 0; t < other.Length; ++t)
            {
                for (int i = 0; i < other[t].Count; i++)
                {
                    FInfo node = other[t][i];
                    if (main.Find(n => { return n.InAppPath == node.InAppPath; }) == null)
                    {
                        main.Add(node);
                    }
                }
            }
        }

        public Hashtable FilterLstByLayer(List<FInfo> lst, int layer)
        {
            // Groups entries by path segment layer - 1. For /a/b/c.png, layer 1 gives key a, layer
            // 2 gives b, and layer 3 skips it since c.png is the file itself; layer 0 puts every
            // entry under __root.
            Hashtable res = new Hashtable();
            for (int i = 0; i < lst.Count; ++i)
            {
                FInfo node = lst[i];
                string[] paths = SplitPath(node.InAppPath);
                if (paths.Length <= layer)//跳过没有第三层文件-夹的文件/资源
                {
                    continue;
                }

                string key;
                //自己算的，第一层索引可能在ab映射上没有
                if (layer <= 0)
                {
                    key = "__root";//包体中的根目录，为了打包弄在res中的第一层目录映射ab资源
                }
                else
                {
                    key = paths[layer-1];
                }

                //按第一层目录打包处理备用
                if (res.ContainsKey(key))
                {
                    (res[key] as List<FInfo>).Add(node);
                }
                else
                {
                    List<FInfo> v = new List<FInfo>();
                    v.Add(node);
                    res.Add(key, v);
                }
            }

            return res;
        }

        public string[] SplitPath(string path)
        {
            path = path.Replace('\\', '/');
            // Trimming '/' first drops the empty segments a leading or trailing slash would give.
            return path.Trim('/').Split('/');
        }

        /// <summary>
        /// A scan that fails or is aborted still closes Manifest and sets genLocalMainfestOver.
        /// </summary>
        private void OnDestroy()
        {
            // Aborts only the thread of the latest GenResManifest call.
            if(th!=null && th.IsAlive)
            {
                th.Abort();
            }
        }
        

        /// <summary>
        /// 文件相关信息
        /// </summary>
        public class FInfo
        {
            public string InAppPath;
            public string Hash;
            /// <summary>
            /// Bytes, as parsed from the manifest or compared with FileInfo.Length.
            /// </summary>
            public float Size;


            /// <summary>
            /// 文件名（带拓展名）
            /// </summary>
            public string Name
            {
                get { return Path.GetFileName(InAppPath); }
            }

            /// <summary>
            /// 文件名（不带拓展名）
            /// </summary>
            public string NoExName
            {
                get { return Path.GetFileNameWithoutExtension(InAppPath); }
            }
        }

        /// <summary>
        /// ResMgr运行中的状态数据
        /// </summary>
        public class ResMgrState
        {
            /// <summary>
            /// 标记是否已经从网站获取了最新的Manifest
            /// </summary>
            public bool getWebMainfest;

            /// <summary>
            /// 确保是最新的
            /// </summary>
            public bool ensureIsNew;

            /// <summary>
            /// Set false on the calling thread by GenResManifest and true by its worker thread when
            /// the scan ends.
            /// </summary>
            public bool genLocalMainfestOver;


            /// <summary>
            /// 表示检查是否完成
            /// </summary>
            public bool CheckOver;
        }

    }
}
