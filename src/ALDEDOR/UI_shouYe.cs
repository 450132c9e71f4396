/*
 * Main-menu controller that reads the device ID at start, keeps AR entry behind the stored
 * activation flag, routes buttons to scenes and shows an exit prompt on Escape. To_ARShow and
 * To_Enjoy first run ARFuncSet.UpdateARConfig for part "t1". They switch to the "Load" scene only
 * once its manifest has loaded, telling Loading which scene comes next.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalmeVan;
using Object = System.Object;

namespace ALDEDOR
{
    public class UI_shouYe : MonoBehaviour
    {
        GameObject Exit_show;
        /// <summary>
        /// Static so that AR_Jihuo can read it for its activation request.
        /// </summary>
        public static string UniqueID;

        void Awake()
        {
            Exit_show = GameObject.Find("To_Exit");
            // The prompt is found while it is still active, because GameObject.Find skips inactive
            // objects, and only then hidden.
            Exit_show.SetActive(false);
        }

        IEnumerator Start()
        {
            yield return new WaitForSeconds(0.1f);
            UniqueID = RalmeVan.DeviceID.Get();
            Debug.Log(UniqueID + "       UniqueID");
            // GetInt returns 0 for a missing key, so on first run the lock gets 1000000000; a
            // stored 0 is reset the same way.
            if (PlayerPrefs.GetInt("Parent_lock") == 0)
            {
                PlayerPrefs.SetInt("Parent_lock", 1000000000);
            }
            Debug.Log(PlayerPrefs.GetString("device"));
            PlayerPrefs.SetString("First_using", "first");

        }

        public void To_ARShow()
        {
            if (PlayerPrefs.GetString("device") == "success")
            {
                ARFuncSet.UpdateARConfig("t1", () =>
                {
                    Application.LoadLevel("Load");
                    Loading.load_screen_name = "AR_Show";
                });
            }
            else
            {
                // Writes through AR_Jihuo's static label, which exists only once AR_Jihuo.Start
                // has run in this scene.
                ALDEDOR.AR_Jihuo.show.GetComponent<Text>().text = "设备未激活";
            }
        }

        public void To_Enjoy()
        {
            ARFuncSet.UpdateARConfig("t1", () =>
            {
                Application.LoadLevel("Load");
                Loading.load_screen_name = "Enjoy";
            });
        }

        public void To_Reigster_Button()
        {
            Application.LoadLevel("UI_Jihuo");
        }

        public void To_Setting_Button()
        {
            Application.LoadLevel("UI_sheZhi");

        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Exit_show.SetActive(true);
            }
        }

        public void Exit_Button()
        {
            Application.Quit();
        }

        public void Cancle_Button()
        {
            Exit_show.SetActive(false);
        }
    }
}
