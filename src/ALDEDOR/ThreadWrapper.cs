/*
 * Lets other threads queue actions for Unity's main thread. Invoke appends to a locked list; Loop,
 * hooked to CoroutineWrapper's per-frame event by Init, hands the oldest action to
 * CoroutineWrapper.EXEF each frame. Init must run before any Invoke. Server_Loading makes an Image
 * fill loop from 0 to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace ALDEDOR
{
    /// <summary>
    /// 让另外的线程可以执行RunOnMainThread()该类里的方法
    /// </summary>
    public class ThreadWrapper
    {
        static List<Action> actLst=new List<Action>();
        static bool isInited = false;
        /// <summary>
        /// 挂载方法，会投递到主线程帧执行
        /// </summary>
        /// <param name="act"></param>
        public static void Invoke(Action act)
        {
            // Before Init, the action is dropped after the error is logged, not kept for later.
            if (!isInited)
            {
                Debug.LogError("ThreadWrapper的Init()还没被调用过");
                return; 
            }
            lock (actLst)
            {
                if (act != null)
                {
                    actLst.Add(act);
                }
            }
        }

        public static void Init()
        {
            if (!isInited)
            {
                CoroutineWrapper.Inst.OnPerFrame += Loop;
                isInited = true;
            }
        }
        static void Loop()
        {
            if (actLst != null && actLst.Count> 0)
            {
                lock (actLst)
                {
                    // Only one action leaves the list per frame, oldest first, so three queued
                    // actions take three frames.
                    CoroutineWrapper.EXEF(1,actLst[0]);
                    actLst.RemoveAt(0);


                }
            }
        }
    }
}

public class Server_Loading : MonoBehaviour
{
    public Image test;
    private float progress;

    // Update is called once per frame
    void Update()
    {
        // Steps 0.01 per frame and wraps to 0 at 1, so one cycle lasts about 100 frames whatever
        // the frame time.
        progress += 0.01f;
        if (progress >= 1.0f)
            progress = 0;
        this.test.fillAmount = progress;
    }
}
