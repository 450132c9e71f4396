/*
 * Drives a download progress bar from a WWWHelper set through WWW_value. Every frame Update
 * advances a timer, starts one wait coroutine and keeps the screen awake. The coroutine picks a
 * random turtle sprite for the slider handle, then writes CurIndex / Sum to the slider and a
 * percentage label, clearing the label from 98% on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Pro_xiazai : MonoBehaviour
{
    RalmeVan.WWWHelper www_load;
    public Slider progress_load;
    float progress;
    public Text show;
    private GameObject hander_haigui;
    public Sprite[] haigui = new Sprite[5];
    private float wugui_time;
    int spriteIndex;

    public RalmeVan.WWWHelper WWW_value
    {
        set
        {
            www_load = value;
        }
    }
    void Start()
    {
        hander_haigui = GameObject.Find("Handle_wugui");
        // Keeps the download updating while the app is not focused.
        Application.runInBackground = true;
    }
    void Update()
    {

        wugui_time += Time.deltaTime;
        StartCoroutine(wait());
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    IEnumerator wait()
    {
        if (www_load != null)
        {
            // Any integer modulo 1 is 0, so a new random index in 0–4 is drawn on every call.
            if ((int)wugui_time % 1 == 0)
            {
                spriteIndex = Random.Range(0, 5);
            }

            if (hander_haigui != null)
            {
                // Below 98%, the sprite swap waits one fixed update; from 98% on the handle sprite
                // stops changing.
                if ((int)(progress * 100) < 98)
                {
                    yield return new WaitForFixedUpdate();
                    hander_haigui.GetComponent<Image>().sprite = haigui[spriteIndex];
                }

            }
            progress = www_load.CurIndex / www_load.Sum;
            progress_load.value = progress;
            show.text = "正在下载中" + (int)(progress * 100) + "%";

            if((int)(progress * 100) >= 98)
            {
                show.text =	string.Empty;
            }
        }
    }
}
