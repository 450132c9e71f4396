/*
 * Checks once whether this device is activated by querying a server with the device ID, shows the
 * result in the "Down_Text" label, and remembers success in PlayerPrefs under "device" so later
 * launches skip the request. Awake hides the "Wait" object at once when success is already stored.
 * Start waits 0.2 s, which is longer than the 0.1 s UI_shouYe.Start waits before it sets UniqueID,
 * and then calls ServerInteraction.GetJihuoList with KS_Server_Getcodes as the callback. The
 * callback parses the JSON reply and fills back_List.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ALDEDOR
{
    public class AR_Jihuo : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared across scenes; it gains the four "info" entries on each
        /// successful reply, and the shown code never clears it.
        /// </summary>
        public static List<string> back_List = new List<string>();
        GameObject wait_loading;
        /// <summary>
        /// Static label that UI_shouYe.To_ARShow also writes to, so it only works after this Start
        /// has run.
        /// </summary>
        public static GameObject show;
        void Awake()
        {
            wait_loading = GameObject.Find("Wait");
            if (PlayerPrefs.GetString("device") == "success")
            {
                wait_loading.SetActive(false);
            }
        }
        IEnumerator Start()
        {
            show = GameObject.Find("Down_Text");

            yield return new WaitForSeconds(0.2f);
            ThreadWrapper.Init();
            if (PlayerPrefs.GetString("device") != "success")
            {
                if (UI_shouYe.UniqueID != string.Empty)
                {
                    ServerInteraction.GetJihuoList("http://project.example/mojing/index.php", UI_shouYe.UniqueID, KS_Server_Getcodes);
                }
                else
                {
                    show.GetComponent<Text>().text = "唯一设备获取错误";
                }
            }
        }

        /// <summary>
        /// A null reply, an unparseable reply, code "0" and any other code all show the same
        /// network-error text and leave the wait object visible. With code "1", an "info" of
        /// "False" shows the not-activated text, while a table in "info" stores keys "1" to "4" and
        /// persists success. An "info" that is neither ends with the wait object hidden and no
        /// message.
        /// </summary>
        void KS_Server_Getcodes(string cb)
        {
            if (cb != null)
            {
                Debug.Log(cb);
                Hashtable ht = MiniJSON.jsonDecode(cb) as Hashtable;
                if (ht != null && ht.ContainsKey("code") && ht["code"].ToString() == "1")
                {
                    if (ht["info"].ToString() == "False")
                    {
                        wait_loading.SetActive(false);
                        show.GetComponent<Text>().text = "该设备未激活";
                    }
                    else if (ht.ContainsKey("info") && ht["info"].ToString() != "False")
                    {
                        wait_loading.SetActive(false);
                        // A non-table "info" gives null here, so nothing is stored.
                        Hashtable hts = ht["info"] as Hashtable;
                        if (hts != null)
                        {
                            back_List.Add(hts["1"].ToString());
                            back_List.Add(hts["2"].ToString());
                            back_List.Add(hts["3"].ToString());
                            back_List.Add(hts["4"].ToString());
                            show.GetComponent<Text>().text = "设备信息正确";
                            PlayerPrefs.SetString("device", "success");
                            Debug.Log(PlayerPrefs.GetString("device"));
                        }
                    }

                }
                else if (ht != null && ht.ContainsKey("code") && ht["code"].ToString() == "0")
                {
                    show.GetComponent<Text>().text = "网络异常";
                }
                else
                {
                    show.GetComponent<Text>().text = "网络异常";
                }
            }
            else
            {
                show.GetComponent<Text>().text = "网络异常";
            }
        }
    }
}
