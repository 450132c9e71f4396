/*
 * Queues actions from any thread and, once Init has subscribed Loop to
 * CoroutineWrapper.Inst.OnPerFrame, passes the oldest queued action to CoroutineWrapper.EXEF with
 * 1, one action per OnPerFrame call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多线程辅助类
/// </summary>
public class ThreadWrapper
{
    static List<System.Action> actLst = new List<System.Action>();
    static bool isInited = false;
    /// <summary>
    /// 为子线程传递Action
    /// </summary>
    /// <param name="act"></param>
    public static void Invoke(System.Action act)
    {
        // Before Init, actions are dropped with an error log.
        if(!isInited)
        {
            Debug.LogError("ThreadWrapper的Init()还没被调用过");
            return;
        }

        lock (actLst)
        {
            if (act != null)
                actLst.Add(act);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        if(!isInited)
        {
            // The isInited flag keeps repeated Init calls from subscribing Loop more than once.
            CoroutineWrapper.Inst.OnPerFrame += Loop;
            isInited = true;
        }
    }

    static void Loop()
    {
        if(actLst!=null && actLst.Count > 0)
        {

            lock (actLst)
            {
                CoroutineWrapper.EXEF(1, actLst[0]);
                actLst.RemoveAt(0);
            }


        }

    }


}
