using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 给任意物体挂上点击回调，回调参数为被点击的物体
/// </summary>
public class EventTriggerListener : EventTrigger
{
    /// <summary>
    /// 点击时调用
    /// </summary>
    public Action<GameObject> onClick;

    /// <summary>
    /// 取物体上的监听器，没有就加一个
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }
}
