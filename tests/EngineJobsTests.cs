/*
 * Exercises smaller engine behaviours through the host. It covers the loading screen's progress
 * and level load, Move1's scale bounds and drag turning, Timer_yang's ticks, loops and reset, and
 * the two ThreadWrapper hand-offs with the Server_Loading spinner. BTFind's name search and
 * Table's registry of named instances close it. Several of these keep static state: Loading's
 * target level, AR_Show's buttons, and the wrappers' queues and init flags. Tests set or clear
 * that state before they run. Timer tests run with quarter-second frames so that elapsed time sums
 * exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J07 loading screen, J12 model scale and turn, J53 timer, J57 thread hand-off and spinner, J60 tree search and Table.</summary>
public class EngineJobsTests : TestHost
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)] // a loading scene without the Handle object
    public void J07_Loading_ClimbsToHundredThenLoadsTheLevel(bool handle)
    {
        // The static target level must be set before Loading runs.
        Loading.load_screen_name = "AR_Show";
        var c = Make("Canvas"); var ld = c.AddComponent<Loading>();
        if (handle) Make("Handle", c.transform, typeof(Image));
        var text = ld.L_show = Make("L_show", c.transform, typeof(Text)).GetComponent<Text>();
        var bar = ld.progress_Test = Make("Slider", c.transform, typeof(Slider)).GetComponent<Slider>();
        var seen = new List<string>();
        // Records each new non-empty progress text until a level load is requested.
        Assert.True(Host.RunUntil(() =>
        {
            if (text.text != "" && text.text != seen.LastOrDefault()) seen.Add(text.text);
            return Host.LoadedLevels.Count > 0;
        }));
        // Every integer from 1 to 100 is shown in order, with or without the Handle object.
        Assert.Equal(Enumerable.Range(1, 100).Select(i => "正在加载 " + i + "%"), seen);
        Assert.Equal(1f, bar.value);
        Assert.Equal(new[] { "AR_Show" }, Host.LoadedLevels);
        // Unity's overloaded equality makes a destroyed component equal null, so this shows
        // Loading destroyed itself.
        Assert.True(ld == null);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void J12_ScaleButtonsKeysBoundsAndDrag()
    {
        // The static buttons are set before the model exists, so Move1 can hook them on its first
        // frame.
        AR_Show.add_button = Make("Scale_add"); AR_Show.decrease_button = Make("Scale_decrease");
        var model = Make("daxiang", null, typeof(Move1)).transform;
        model.localScale = Vector3.one * 0.1f;
        Host.Frame();
        Host.Click(AR_Show.add_button);
        // One click multiplies the scale by 1.05, so 0.1 becomes 0.105, and the static model_size
        // follows it.
        Assert.Equal(0.105f, model.localScale.x, 5);
        Assert.Equal(model.localScale.x, Move1.model_size);
        Host.PressKey(KeyCode.D); Host.Frame();
        // D multiplies by 0.95, so 0.105 becomes 0.09975.
        Assert.Equal(0.09975f, model.localScale.x, 5);
        for (int i = 0; i < 20; i++) { Host.PressKey(KeyCode.A); Host.Frame(2); }
        // The scale is pushed up against its upper bound, which stops further growth.
        Assert.InRange(model.localScale.x, 0.2f, 0.21f);                    // the last step starts below 0.2
        Host.Click(AR_Show.add_button);
        Assert.InRange(model.localScale.x, 0.2f, 0.21f);
        for (int i = 0; i < 40; i++) { Host.Click(AR_Show.decrease_button); Host.Frame(); }
        // Forty clicks reach the lower bound of 0.05. The last step can start just at 0.05 and
        // land at 0.05 × 0.95 = 0.0475.
        Assert.InRange(model.localScale.x, 0.0475f, 0.05f);
        Host.ClearSelection();                                             // the finger lands on the model, not the UI
        // Fifteen frames of touch movement with Mouse X at -0.5 turn the model about the y axis.
        for (int i = 0; i < 15; i++) { Host.SetTouches(new Touch { phase = TouchPhase.Moved }); Host.SetAxis("Mouse X", -0.5f); Host.Frame(); }
        Assert.Equal(30f, model.eulerAngles.y, 2);                         // 60 degrees a second
        UnityEngine.Object.Destroy(model.gameObject); Host.Frame();
        // Destroying the model removes its click handler from the button's listener.
        Assert.Null(AR_Show.add_button.GetComponent<EventTriggerListener>().onClick);
        Assert.Empty(Host.Exceptions);
    }

    static List<string> Events(Timer_yang t)
    {
        var log = new List<string>();
        // Each handler logs the event kind and the timer's second count, so the order and timing
        // show in one list.
        t.tickEvent = (g, a) => log.Add("tick " + a.second);
        t.thenEvent = (g, a) => log.Add("then " + a.second);
        return log;
    }
    // A quarter-second frame adds up exactly, so the timer's own sum lands on whole seconds.
    static void QuarterSecondFrames(Action run)
    {
        // A quarter second is exact in binary, so four frames add up to exactly one second.
        float dt = Host.DeltaTime; Host.DeltaTime = 0.25f;
        try { run(); } finally { Host.DeltaTime = dt; }
    }

    [Fact]
    public void J53_Timer_TicksEachSecondThenAtTheSpan() => QuarterSecondFrames(() =>
    {
        // The arguments are no loop, name "T" and a span of 3 s. A new timer is stopped until
        // start is called.
        var t = Timer_yang.createTimer(false, "T", 3);
        var log = Events(t);
        Host.Run(2f);
        Assert.Empty(log);                                                 // made stopped
        t.start(); Host.Run(5f);
        // Whole seconds before the span tick, and the span itself raises "then" instead of a tick.
        Assert.Equal(new[] { "tick 1", "tick 2", "then 3" }, log);
        Assert.False(t.isRun);
        Assert.Contains("计时器T停止！", Host.Logs);
        // Timers are parented under a "myTimers" object.
        Assert.Equal("myTimers", t.transform.parent.name);
    });

    [Fact]
    public void J53_Timer_LoopResetStop() => QuarterSecondFrames(() =>
    {
        var t = Timer_yang.createTimer(true, "L", 2);
        var log = Events(t);
        t.start(); Host.Run(6f);
        // A looping two-second timer over 6 s completes three spans.
        Assert.Equal(3, log.Count(e => e == "then 2"));
        // Reset, one second into the fourth span, puts the count back to 0. The next 1.5 s stays
        // short of a span, and the further 0.5 s makes 2 s since the reset.
        Host.Run(1f); t.reset(); Host.Run(1.5f);
        Assert.Equal(3, log.Count(e => e.StartsWith("then")));              // reset put the span back to 0
        Host.Run(0.5f);
        Assert.Equal("then 2", log.Last());
        // After stop, five seconds produce no events.
        t.stop(); int n = log.Count; Host.Run(5f);
        Assert.Equal(n, log.Count);
    });

    // Both ThreadWrapper classes keep their state in statics: start them as a fresh program would.
    static void FreshThreadWrappers()
    {
        const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
        foreach (Type t in new[] { typeof(ThreadWrapper), typeof(ALDEDOR.ThreadWrapper) })
        {
            // Reflection clears each wrapper's init flag and action list.
            t.GetField("isInited", S).SetValue(null, false);
            ((List<Action>)t.GetField("actLst", S).GetValue(null)).Clear();
        }
        typeof(CoroutineWrapper).GetField("onPerFrame", S).SetValue(null, null);
    }

    [Fact]
    public void J57_WorkerPostsRunOnMainThreadOnePerFrame_SpinnerWraps()
    {
        FreshThreadWrappers();
        // Init is called twice on one wrapper, and each post still runs exactly once.
        ThreadWrapper.Init(); ALDEDOR.ThreadWrapper.Init(); ThreadWrapper.Init();
        var ran = new List<string>();
        var worker = new Thread(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                // The copy keeps each closure on its own index, not the loop variable.
                int j = i;
                ThreadWrapper.Invoke(() => ran.Add("r" + j + "@" + Time.frameCount + Host.IsMainThread));
                ALDEDOR.ThreadWrapper.Invoke(() => ran.Add("a" + j + "@" + Time.frameCount + Host.IsMainThread));
            }
        });
        worker.Start(); worker.Join();
        Host.Frame(6);
        // Each wrapper runs one posted action per frame, on the main thread and in posting order.
        // The two wrappers interleave, starting on frame 2.
        Assert.Equal(new[] { "r0@2True", "a0@2True", "r1@3True", "a1@3True", "r2@4True", "a2@4True" }, ran);

        var fill = Make("Server_Loading", null, typeof(Server_Loading)).GetComponent<Server_Loading>().test = Make("Image", null, typeof(Image)).GetComponent<Image>();
        var seen = new List<float>();
        for (int i = 0; i < 202; i++) { Host.Frame(); seen.Add(fill.fillAmount); }
        // The fill grows by 0.01 a frame, reaches 1 on frame 100, drops to 0 and repeats. So 202
        // frames hold two identical 101-frame cycles.
        Assert.Equal(0.01f, seen[0], 4);
        Assert.Equal(1f, seen[99], 4);
        Assert.Equal(0f, seen[100]);                                       // back to empty, and round again
        Assert.Equal(seen.Take(101), seen.Skip(101));
    }

    [Fact]
    public void J57_PostedBeforeInitIsDroppedWithItsError()
    {
        FreshThreadWrappers();
        bool ran = false;
        ThreadWrapper.Invoke(() => ran = true);
        ALDEDOR.ThreadWrapper.Invoke(() => ran = true);
        // Before Init, each Invoke logs "ThreadWrapper的Init()还没被调用过" ("ThreadWrapper's Init() has
        // not been called yet") and drops its action. Init called later does not run it.
        Assert.Equal(2, Host.Logs.Count(l => l == "ThreadWrapper的Init()还没被调用过"));
        ThreadWrapper.Init(); ALDEDOR.ThreadWrapper.Init();
        Host.Frame(5);
        Assert.False(ran);
    }

    [Fact]
    public void J60_BTFind_EveryForm_AndTable()
    {
        var root = Make("root").transform;
        var hand = Make("hand_L", Make("arm", root).transform); Make("hand_R", Make("body", root).transform);
        // hand_L is inactive, yet exact-name search still finds it.
        hand.SetActive(false);
        var f = new BTFind(root);
        string N(Transform t) => t == null ? "-" : t.name;
        // An exact name finds the node, including the root itself and inactive ones. A partial
        // name such as "hand" finds nothing.
        Assert.Equal("root hand_L hand_R -", string.Join(" ", N(f.FindByName("root")), N(f.FindByName("hand_L")), N(f.FindByName("hand_R")), N(f.FindByName("hand"))));
        // Each overload's result on this tree: "hand" with 1 and "and" with true find hand_L, and
        // "d_R" with Contains finds hand_R. "hand" with false, with 7, and "zz" with 1 find
        // nothing.
        Assert.Equal("hand_L hand_R hand_L - body - -", string.Join(" ", N(f.FindByName("hand", 1)), N(f.FindByName("d_R", MatchCondition.Contains)),
            N(f.FindByName("and", true)), N(f.FindByName("hand", false)), N(f.FindByName("body", MatchCondition.Equals)), N(f.FindByName("hand", 7)), N(f.FindByName("zz", 1))));
        // A search from hand covers only its own subtree.
        Assert.Null(new BTFind(hand.transform).FindByName("x"));

        var t = new RalmeVan.Table("J60cfg");
        // A second SetValue on the same key replaces the first.
        t.SetValue("k", 1); t.SetValue("k", 2);
        // A duplicate name logs that the table already exists. The first instance stays
        // registered, and the duplicate gets no Name.
        var dup = new RalmeVan.Table("J60cfg");
        Assert.Contains("已经存在名为J60cfg的Table实例", Host.Logs);
        Assert.Same(t, RalmeVan.Table.GetInst("J60cfg"));
        Assert.Null(dup.Name);
        Assert.Equal(2, t.GetValue("k"));
        // A missing key and a null key both give null.
        Assert.Null(t.GetValue("none")); Assert.Null(t.GetValue(null));
        // UnReg returns false for the unregistered duplicate and true for the registered table,
        // which GetInst then no longer finds.
        Assert.False(RalmeVan.Table.UnReg(dup));
        Assert.True(RalmeVan.Table.UnReg(t));
        Assert.Null(RalmeVan.Table.GetInst("J60cfg"));
    }
}
