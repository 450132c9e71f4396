/*
 * A countdown timer component placed under a shared myTimers object. After start, Update adds each
 * frame's deltaTime; when now reaches timeSpan seconds thenEvent fires, and a looping timer then
 * resets now while a one-shot timer stops. Otherwise tickEvent fires whenever about one second has
 * built up.
 */
using UnityEngine;
/// <summary>
/// 每秒定时器
/// </summary>
public class Timer_yang : MonoBehaviour
{
    public class timerEventArgs : System.EventArgs
    {
        private float _second;

        public timerEventArgs(float now)
        {
            this._second = now;
        }

        public float second
        {
            get { return _second; }
        }
    }

    public delegate void Tick(GameObject obj, timerEventArgs args);
    public Tick tickEvent;
    public Tick thenEvent;

    bool isLoop;//是否循环
    int timeSpan;//间隔多久 时间单位秒
    bool sw;//状态控制【是否?】
    float now;//现在
    float tick;//每次 1s

    public bool isRun;

    public float Now { get { return now; } }


    public static Timer_yang createTimer(bool loop = false, string name = "Timer", int span = 1)
    {
        // Reuses the first object named myTimers, creating it only when none exists.
        GameObject timers = GameObject.Find("myTimers");
        if (!timers)
        {
            timers = new GameObject("myTimers");
        }
        GameObject timer = new GameObject(name);
        timer.transform.parent = timers.transform;
        Timer_yang tt = timer.AddComponent<Timer_yang>();
        tt.isLoop = loop;
        tt.timeSpan = span;
        tt.now = 0;
        tt.tick = 0;

        return tt;
    }

    // Update is called once per frame
    void Update()
    {
        if (sw)
        {
            now += Time.deltaTime;
            tick += Time.deltaTime;

            // For span 3, ticks come near 1 s and 2 s, then thenEvent near 3 s; a frame that
            // reaches the span raises no tick and leaves tick unreset. Resetting tick to 0
            // discards overshoot, so ticks drift later.
            if (now >= timeSpan)
            {
                if (isLoop)
                {
                    if (thenEvent != null) thenEvent(gameObject, new timerEventArgs(now));
                    now = 0;
                }
                else
                {
                    if (thenEvent != null) thenEvent(gameObject, new timerEventArgs(now));
                    stop();
                }


            }
            else if (tick >= 1)
            {
                if (tickEvent != null) tickEvent(gameObject, new timerEventArgs(now));
                tick = 0;
            }
        }
    }

    public void start()
    {
        sw = true;
        isRun = true;
    }

    /// <summary>
    /// Clears now only; tick and running state are kept.
    /// </summary>
    public void reset()
    {
        now = 0;
    }

    public void stop()
    {
   
        Debug.Log("计时器" + gameObject.name + "停止！");
        sw = false;
        isRun = false;
    }


    public void changeSpan(int newSpan)
    {
        // If now already meets the new span, the next running Update raises thenEvent.
        timeSpan = newSpan;
    }

    public void destroy()
    {
        // Destroy removes the object at the end of the frame; thenEvent is left set.
        tickEvent = null;
        isRun = false;
        Destroy(gameObject);
    }

}
