/*
 * Boot-scene controller for the first launch, marked by an empty "First_using" preference. Awake
 * sets up shared tools and the "Main" and "ARConfig" tables, and replaces ARLabel's name and
 * instantiation hooks. On first launch Start runs _wait_load, which checks for resource updates
 * and downloads the layer-one "t1" files; on later launches it loads "shouYe". After loading
 * finishes, Update counts down, quits and sets the preference so the next launch goes straight to
 * the main scene. A failed check or download clears load_is_start so that a screen tap retries.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Vuforia;

namespace RalmeVan
{
    public class RalmeVanInit : MonoBehaviour
    {
        /// <summary>
        /// Field initializer runs when the component is created; if no "Main" table exists yet,
        /// Awake creates one.
        /// </summary>
        Table mainTable = Table.GetInst("Main");
        public Text show_time; //显示秒数
        public Text show_massage; //显示扫描物体得捷径
        public GameObject Exit;//退出游戏按钮
        /// <summary>
        /// Countdown in seconds that starts once loading is over. The app quits when it reaches 1
        /// or less, so about 14 seconds pass.
        /// </summary>
        float time_num = 15;//存储15s 后出发倒计时

        /// <summary>
        /// load_is_start stops _wait_load from running twice and is cleared on failure to allow a
        /// retry; load_is_over starts the exit countdown.
        /// </summary>
        bool load_is_start;//开始加载；
        bool load_is_over;//结束加载；
        void Awake()
        {
            CoroutineWrapper cw = CoroutineWrapper.Inst;
            ThreadWrapper.Init();//初始化多线程工具
            AudioMgr am = AudioMgr.Inst;

            if (mainTable == null)
            {
                mainTable = new Table("Main");
            }
            mainTable.SetValue("ResRoot", "RES");

            mainTable.SetValue("WEBSITE", "http://res.example/mojing/assets/TTL_ANDROID");

            ResMgr rmInst = ResMgr.Inst;//初始化资源管理工具(单例)

            Table ARsTable = Table.GetInst("ARConfig");
            if (ARsTable == null)
            {
                ARsTable = new Table("ARConfig");
            }

            // The target name is the first GOInfo record's name with "_1" removed; for example,
            // "lion_1" gives "lion". childrenObj needs at least one record.
            ARLabel.pGetTarNameFunc = (inst) =>
            {
                //AR图对象得名称和其图片名称一样，在实例化对象时 调用GetName()方法会附加一个Clone，去掉即得视频名称
                return inst.childrenObj[0].name.Replace("_1", string.Empty);
            };

            // Replaces the default handler. The object goes under the label's first child instead
            // of through AddChild, so recorded GOInfo transforms are not applied. It also gets a
            // disabled Move1 component and is counted in AR_Show.load_num.
            ARLabel.OnTarGameObjInst = (ar, obj) =>
            {

                //实例化得物体插到ImageTarget下
                obj.transform.SetParent(ar.transform.GetChild(0));
                //实例化得物体名字后追加“(Clone)”
                obj.name += "(Clone)";
                obj.AddComponent<Move1>().enabled = false;

                AR_Show.load_num++;
                ar.SetEXDate("tar", obj);
                //关闭跟踪出的物体
                DIYTrackerHandle.SetChildrenVisiable(obj, false);
            };

            _ = AudioMgr.Inst;
        }

        void Start()
        {
            Exit = GameObject.Find("To_Exit");
            Exit.SetActive(false);
            //判断是否为首次进入程序，PlayerPrefs 会在离线环境下存储键值对
            if (PlayerPrefs.GetString("First_using") == string.Empty)
            {
                if (!load_is_start)
                {
                    StartCoroutine(_wait_load());
                    load_is_start = true;
                }
            }
            else
            {
                //进入主页
                Application.LoadLevel("shouYe");
            }
        }

        void Update()
        {
            // Runs only while the first-launch preference is still empty.
            if (PlayerPrefs.GetString("First_using") == string.Empty)
            {
                // A tap starts a new load only after a failure has cleared load_is_start.
                if (!load_is_start && (Input.GetMouseButtonDown(0))) //加载失败后再次点击后继续加载
                {
                    StartCoroutine(_wait_load());
                    load_is_start = true;
                }

                if (load_is_over)
                {
                    time_num -= Time.deltaTime;
                    Exit.SetActive(true);
                    if (time_num <= 1)
                    {
                        time_num = 0;
                        Application.Quit();
                        PlayerPrefs.SetString("First_using", "first");//加载完所有资源后更改键值对
                    }
                    show_time.text = ((int)time_num).ToString() + " S";
                }
            }
        }

        /// <summary>
        /// Coroutine for the update check and download. Each failure path clears load_is_start,
        /// because Update relies on that to allow a retry.
        /// </summary>
        public IEnumerator _wait_load()
        {
            //等待0.1秒
            yield return new WaitForSeconds(0.1f);

            //等待更新完成
            yield return StartCoroutine(ResMgr.Inst.CheckResUpdate());

            //没有取到网上的Manifest时按下载失败处理，触碰屏幕后重试
            if (!ResMgr.Inst.stateInfo.getWebMainfest)
            {
                show_massage.GetComponent<Text>().text = "下载失败，请触碰屏幕继续下载资源";
                load_is_start = false;
                yield break;
            }

            //过滤分类为第一层的待下载资源
            Hashtable tfinfo = ResMgr.Inst.FilterLstByLayer(ResMgr.Inst.WaitForDownLst, 1);
            //提取键名为t1的待下载列表
            List<ResMgr.FInfo> key_t1 = tfinfo["t1"] as List<ResMgr.FInfo>;

            //当文件列表为空或文档中并没有键名为t1的文档
            if (key_t1 == null || key_t1.Count <= 0)
            {
                // An empty or missing t1 list counts as done and starts the exit countdown.
                Debug.Log("t1目录的文件已经是最新了");
                load_is_over = true;
                yield break;
            }

            //资源url地址
            string[] urls = new string[key_t1.Count];
            for (int i = 0; i < urls.Length; i++)
            {
                // Each URL is WEBSITE plus "/" plus ResRoot plus the file's InAppPath. For
                // example, InAppPath "\t1\a.png" gives WEBSITE/RES/t1/a.png after slashes are
                // normalized.
                urls[i] = mainTable.GetValue("WEBSITE").ToString() + @"/" + mainTable.GetValue("ResRoot") + key_t1[i].InAppPath;
                urls[i] = urls[i].Replace('\\', '/');
            }

            WWWHelper loader = new WWWHelper(urls);
            // Runs once all downloads end: files are saved first, then any error brings back the
            // retry message. Both branches clear load_is_start, and only success sets
            // load_is_over.
            loader.OnDownloadOver += (inst) =>
            {
                //拼接文件路径进行保存
                inst.SaveAll(Application.persistentDataPath + "/", mainTable.GetValue("WEBSITE").ToString());
                if (inst.allError.Count > 0)
                {
                    Debug.Log("有部分文件下载失败了");
                    show_massage.GetComponent<Text>().text = "下载失败，请触碰屏幕继续下载资源";
                    load_is_start = false;
                }
                else
                {
                    Debug.Log("全部文件下载成功");
                    load_is_start = false;
                    load_is_over = true;
                }
            };
            loader.Load();
            // The scene must contain a Pro_xiazai. It receives the loader after Load has started
            // and reads progress from it.
            Pro_xiazai progressBar = FindObjectOfType<Pro_xiazai>();
            //进度条在下载一个以后，get方法引用此类，设置进度条的值
            progressBar.WWW_value = loader;
        }

        public void To_Exit()
        {
            // Exit button handler; it writes the same preference as the countdown does, so the
            // next launch skips the download.
            Application.Quit();
            PlayerPrefs.SetString("First_using", "first");
        }
    }
}
