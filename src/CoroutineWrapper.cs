using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 协程辅助类：一个跨场景保留的单例，给非MonoBehaviour的代码提供协程和每帧事件
/// </summary>
public class CoroutineWrapper : MonoBehaviour
{
    static CoroutineWrapper inst = null;

    /// <summary>
    /// Kept in a static field, so the subscribers stay when the object is made again.
    /// </summary>
    static Action onPerFrame;

    /// <summary>
    /// The first access adds a "CoroutineWrapper" GameObject kept across level loads.
    /// </summary>
    public static CoroutineWrapper Inst
    {
        get
        {
            if (inst == null)
            {
                GameObject go = new GameObject("CoroutineWrapper");
                DontDestroyOnLoad(go);
                inst = go.AddComponent<CoroutineWrapper>();
            }
            return inst;
        }
    }

    /// <summary>
    /// 每帧调用一次（在Update中）
    /// </summary>
    public event Action OnPerFrame
    {
        add { onPerFrame += value; }
        remove { onPerFrame -= value; }
    }

    void Update()
    {
        if (onPerFrame != null) onPerFrame();
    }

    /// <summary>
    /// 延迟seconds秒（游戏时间）后在主线程执行act
    /// </summary>
    /// <param name="seconds"></param>
    /// <param name="act"></param>
    public static void EXES(float seconds, Action act)
    {
        Inst.StartCoroutine(_EXES(seconds, act));
    }

    /// <summary>
    /// 延迟frames帧后在主线程执行act
    /// </summary>
    /// <param name="frames"></param>
    /// <param name="act"></param>
    public static void EXEF(int frames, Action act)
    {
        Inst.StartCoroutine(_EXEF(frames, act));
    }

    static IEnumerator _EXES(float seconds, Action act)
    {
        yield return new WaitForSeconds(seconds);
        if (act != null) act();
    }

    static IEnumerator _EXEF(int frames, Action act)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        if (act != null) act();
    }
}
