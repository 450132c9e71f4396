/*
 * Shows a progress bar while the scene named by load_screen_name loads in the background. Start
 * looks up the optional Handle and Handle_wugui images and starts StartLoading_4. That coroutine
 * holds back activation and raises the shown percentage by one step per frame toward the real
 * progress, swapping in random sprites as it goes. It then runs the display to 100% and only after
 * that lets the scene activate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using  UnityEngine.UI;
using RalmeVan;

public class Loading : MonoBehaviour {
    private float progress = 0;
    public Text L_show;
    public Slider progress_Test;
    /// <summary>
    /// Not read anywhere. Start reads load_screen_name once, so the caller must set that before this
    /// scene starts.
    /// </summary>
    public static string LoadName;
    private GameObject hander;
    private GameObject hander_haigui;
    public Sprite[] sprites = new Sprite[7];
    public Sprite[] haigui = new Sprite[5];
    public static string load_screen_name = string.Empty;
    // Use this for initialization
    void Start () {

        hander = GameObject.Find("Handle");
        hander_haigui = GameObject.Find("Handle_wugui");

        StartCoroutine(StartLoading_4(load_screen_name));
    }
	//异步加载进度条处理
    private IEnumerator StartLoading_4(string screen)
    {
        float displayProgress = 0;
        float toProgress = 0;
        AsyncOperation op = Application.LoadLevelAsync(screen);
        // With activation disabled, Unity holds op.progress at 0.9, so the first loop ends there
        // and the second loop fills the remaining display.
        op.allowSceneActivation = false;
        while (op.progress < 0.9f)
        {
            // The integer Range excludes 5, so spriteIndex is 0 to 4. Both arrays are indexed by it
            // and need at least five entries.
            int spriteIndex = UnityEngine.Random.Range(0, 5);
            if (hander != null)
            { 
               hander.GetComponent<Image>().sprite = sprites[spriteIndex];
            }
            if(hander_haigui!= null)
            {
                hander_haigui.GetComponent<Image>().sprite = haigui[spriteIndex];
            }
            // Truncated to a whole percent. For progress 0.457 the target is 45, and the inner
            // loop then lifts the display to 45 at one percent per frame.
            toProgress = (int)(op.progress * 100);
            while (displayProgress < toProgress)
            {
                ++displayProgress;
                progress_Test.value = (displayProgress / 100);
                print(displayProgress / 100 + "   " + progress_Test.value);
                L_show.text = "正在加载 " + displayProgress + "%";
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
        }

        // The bar always runs on to 100 from here. Because every one-percent step yields a frame,
        // the load takes at least about a hundred frames before the scene switches.
        toProgress = 100;
        while (displayProgress < toProgress)
        {
            int spriteIndex = UnityEngine.Random.Range(0, 5);
            if (hander != null)
            {
                hander.GetComponent<Image>().sprite = sprites[spriteIndex];
            }
            ++displayProgress;
            if (hander_haigui != null)
            {
                hander_haigui.GetComponent<Image>().sprite = haigui[spriteIndex];
            }
            progress_Test.value = (displayProgress / 100);
            L_show.text = "正在加载 " + displayProgress + "%";
            yield return new WaitForEndOfFrame();
        }
        op.allowSceneActivation = true;
    }
}
