/*
 * Download test for part "t1". It sets up the "Main" table and singletons, then waits for
 * ResMgr.CheckResUpdate to finish. It groups the pending list by layer 1 and takes the "t1" group,
 * stopping early when that group is missing or empty. It then logs each pending file, builds one
 * URL per file and downloads them with WWWHelper. When the download ends, it saves the files under
 * persistentDataPath and reports whether any failed.
 */
using System.Collections;
using RalmeVan;
using RalmeVan.Log;
using UnityEngine;

public class Test_WWWHelper : MonoBehaviour
{
    IEnumerator Start()
    {
        // 其他脚本的 Awake 方法可能在这个之前调用,所以配置文件应该放在最前面初始化
        Table table = Table.GetInst("Main");
        if (table == null)
        {
            table = new Table("Main");
        }
        table.SetValue("ResRoot", "RES");
        table.SetValue("WEBSITE", "http://res.example");

        // 100% ensure the CoroutineWrapper and ThreadWrapper can be call.
        CoroutineWrapper t2 = CoroutineWrapper.Inst;
        ThreadWrapper.Init();

        ResMgr t3 = ResMgr.Inst;
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(ResMgr.Inst.CheckResUpdate());
        Hashtable tfinfo = ResMgr.Inst.FilterLstByLayer(ResMgr.Inst.WaitForDownLst, 1);
        // The "as" cast gives null for a missing key or another type, which the next check treats
        // as nothing to download.
        var key_t1 = tfinfo["t1"] as System.Collections.Generic.List<ResMgr.FInfo>;
        if (key_t1 == null || key_t1.Count <= 0)
        {
            Debug.Log(Application.persistentDataPath + "/");
            Debug.Log("t1目录的文件已经是最新了");          
            yield break;
        }
        Debug.LogFormat("t1 文件夹下待下载文件个数:{0}", key_t1.Count);
        for (int i = 0; i < key_t1.Count; i++)
        {
            Debug.LogFormat("名字 {0},大小 {1}", key_t1[i].Name, key_t1[i].Size, key_t1[i]);
        }
        Debug.Log(WWWHelper._allLen + "                          fffffffff" + WWWHelper._curLen);
        string[] urls = new string[key_t1.Count];
        for (int i = 0; i < urls.Length; i++)
        {
           urls[i] = table.GetValue("WEBSITE").ToString() + "/" + table.GetValue("ResRoot") + "/t1/" + key_t1[i].Name;
        }
        WWWHelper loader = new WWWHelper(urls);
        // The handler is attached before Load so that it cannot miss the end of the download.
        loader.OnDownloadOver += (inst) =>
        {
            Debug.Log("开始保存");

            inst.SaveAll(Application.persistentDataPath + "/", table.GetValue("WEBSITE").ToString());
            // Files that did download are saved even when some failed.
            if (inst.allError.Count > 0)
            {
                Debug.Log("有部分文件下载失败了");
            }
            else
            {
                Debug.Log("全部文件下载成功");
            }
        };
        loader.Load();
    }
}
