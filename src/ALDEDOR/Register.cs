/*
 * Activation-code screen. Scanner callbacks and typing fill JH_Code_Input, and Update swaps the
 * scan and confirm buttons depending on whether that field is empty. The confirm button sends the
 * code with UI_shouYe.UniqueID through ServerInteraction.ActiveDevice. JH_Server_Back then parses
 * the JSON reply: it loads "shouYe" on code "1", or clears the field and shows a message chosen
 * from "info". Escape and the back button both load "shouye".
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ALDEDOR
{
    public class Register : MonoBehaviour
    {
        public InputField JH_Code_Input;//输入框组件
        public Text JH_Showmessage;//激活说明
        private string JH_date;//输入内容

        public GameObject JH_Shaomiao_Button;//扫描按钮
        public GameObject JH_Queding_Button;//确认按钮
        public static List<string> datestr = new List<string>();

        private static Dictionary<string, int> gj;

        // Use this for initialization
        void Start()
        {
            ThreadWrapper.Init();
            JH_Queding_Button.SetActive(false);//刚进来时确定按钮是不显示的
            EasyCodeScanner.Initialize();         //先调用init方法才可正常使用
            // The scanner events are static, so OnDestroy removes these same three handlers.
            // Otherwise the events would keep calling into this destroyed component and its
            // InputField.
            EasyCodeScanner.OnScannerMessage += onScannerMessage;
            EasyCodeScanner.OnScannerEvent += onScannerEvent;
            EasyCodeScanner.OnDecoderMessage += onDecoderMessage;

        }
        private void OnDestroy()
        {
            EasyCodeScanner.OnScannerMessage -= onScannerMessage;
            EasyCodeScanner.OnScannerEvent -= onScannerEvent;
            EasyCodeScanner.OnDecoderMessage -= onDecoderMessage;
        }
        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.LoadLevel("shouye");
            }
            // Runs every frame. An empty field shows the scan button, and any text shows confirm
            // and clears the status line. An error message set by JH_Server_Back therefore stays
            // visible until the user types or scans again.
            if (JH_Code_Input.text.ToString()==string.Empty)
            {
                JH_Queding_Button.SetActive(false);
                JH_Shaomiao_Button.SetActive(true);
            }
            else if (JH_Code_Input.text.ToString() != string.Empty)
            {
                JH_Queding_Button.SetActive(true);
                JH_Shaomiao_Button.SetActive(false);
                JH_Showmessage.text = string.Empty;
            }

        }

        //扫一扫按钮  
        public void JH_Saomiao_Button()
        {
            EasyCodeScanner.launchScanner(true,             //full screen, very important
                "神奇绘本正在扫描中...",                   //tips message
                -1,                                      //orientation
                false);                                     //Decode Only [for barcode and qrcode  reader]
        }

        //激活按钮
        public void JH_Jihuo_Button()
        {
            JH_date = JH_Code_Input.text;
            // The code is read from the field at click time. The reply arrives later through the
            // JH_Server_Back callback.
            ServerInteraction.ActiveDevice("http://api.example/mojing/index.php", JH_date, UI_shouYe.UniqueID, JH_Server_Back);
        }

        private void JH_Server_Back(string cb)
        {
            Debug.Log(cb);
            Hashtable tb_cb = MiniJSON.jsonDecode(cb) as Hashtable;
            // Success needs three things: the reply parses to a Hashtable, it has a "code" key,
            // and that value's string form is "1". Anything else falls to the two error branches.
            if (tb_cb != null && tb_cb.ContainsKey("code") && tb_cb["code"].ToString() == "1")
            {
                Application.LoadLevel("shouYe");
            }
            else if (tb_cb != null)
            {
                // Clearing the field makes Update switch back to the scan button while leaving the
                // message set below in place.
                JH_Code_Input.text = string.Empty;
                switch (tb_cb["info"].ToString())
                {
                    case "code is empty!":
                        JH_Showmessage.text = "激活码不能为空";
                        break;
                    case "code is not exist!":
                        JH_Showmessage.text = "激活码不存在";
                        break;
                    case "code is actived!":
                        JH_Showmessage.text = "激活码已使用";
                        break;
                    default:
                        JH_Showmessage.text = "服务器错误";
                        break;
                }
            }
            else
            {
                // A reply that does not parse to a Hashtable gets the same generic server-error
                // text as an unknown "info".
                JH_Code_Input.text = string.Empty;
                JH_Showmessage.text = "服务器错误";
            }

        }
        //返回按钮
        public void JH_Back_Button()
        {
            Application.LoadLevel("shouye");
        }

        private void onScannerEvent(string eventStr)
        {

        }

        /// <summary>
        /// Both scanner callbacks only copy the decoded text into the field. Update then shows the
        /// confirm button, and activation still needs a press.
        /// </summary>
        private void onDecoderMessage(string data)
        {
            JH_Code_Input.text = data;
        }

        private void onScannerMessage(string data)
        {
            JH_Code_Input.text = data;
        }

        
    }
}
