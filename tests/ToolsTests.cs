using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolsTests : TestHost
{
    /// <summary>
    /// It has no behaviour of its own; it only gives the cache test a MonoBehaviour to start
    /// coroutines on.
    /// </summary>
    class Runner : MonoBehaviour { }
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    static CacheLoader FreshCache(int slots)
    {
        var c = CacheLoader.GetInstance();
        // Swaps the singleton's slot list for the given number of empty slots, so each test sets
        // the capacity and starts with no entries from earlier tests.
        c.ObjCacheArray = Enumerable.Repeat<CacheLoader.pair3<object, string, int>>(null, slots).ToList();
        return c;
    }

    /// <summary>
    /// Comma-joins the names of instantiated copies in the scene; the browser test expects exactly
    /// one at a time.
    /// </summary>
    static string Shown() => string.Join(",", Host.SceneObjects.Where(g => g.name.EndsWith("(Clone)")).Select(g => g.name));

    [Fact]
    public void ModelBrowserShowsXQShowModelsAndWraps()
    {
        FreshCache(15);
        typeof(Show).GetField("inst", Any).SetValue(null, null);
        var gui = Make("ShowGUI", null, typeof(ShowGUI)).GetComponent<ShowGUI>();
        var next = Make("Next_Button", null, typeof(Button)); next.GetComponent<Button>().onClick.AddListener(gui.Next_Button);
        var last = Make("Last_Button", null, typeof(Button)); last.GetComponent<Button>().onClick.AddListener(gui.Last_Button);
        Host.Frame(2);
        var seen = new List<string> { Shown() };
        foreach (var b in new[] { next, next, last, last, last })
        {
            Host.Click(b); Host.Frame(2); seen.Add(Shown());
        }
        // It starts on laohu, two Nexts reach daxiang and then hema, and three Lasts step back to
        // daxiang, then laohu, then wrap round to hema.
        Assert.Equal(new[] { "new_laohu(Clone)", "new_daxiang(Clone)", "new_hema(Clone)", "new_daxiang(Clone)", "new_laohu(Clone)", "new_hema(Clone)" }, seen);
        Assert.Contains("find cache :XQ_Show/new_laohu", Host.Logs);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CacheLoaderHitMissAndEviction()
    {
        var c = FreshCache(2);
        var run = Make("Runner", null, typeof(Runner)).GetComponent<Runner>();
        string file = Path.Combine(Persistent, "b.bytes");
        File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        object got = null;
        object Load(string path, CacheLoader.LoadType t)
        {
            // The sentinel shows whether the callback ran within the two frames; a load that has
            // not finished returns "none".
            got = "none";
            run.StartCoroutine(c.Load(path, t, o => got = o));
            Host.Frame(2);
            return got;
        }
        var a = Load("XQ_Show/new_hema", CacheLoader.LoadType.Resources);
        Assert.Equal("new_hema", ((GameObject)a).name);
        Assert.Same(a, Load("XQ_Show/new_hema", CacheLoader.LoadType.Resources));   // hit: same object, score up
        Assert.Equal(new byte[] { 1, 2, 3 }, Load(file, CacheLoader.LoadType.IO));  // miss fills the other slot
        Assert.Same(a, Load("XQ_Show/new_hema", CacheLoader.LoadType.Resources));
        // Both slots are now taken, hema with two hits and the file with none, so the WWW load
        // replaces the file's entry.
        var w = (WWW)Load("file://" + file, CacheLoader.LoadType.WWW);              // full: lowest score (the file) goes
        Assert.Equal(3, w.bytes.Length);
        // p2 holds each slot's path, and the new URL took the slot the file was evicted from.
        Assert.Equal(new[] { "file://" + file, "XQ_Show/new_hema" }, c.ObjCacheArray.Select(p => p.p2));
        Load(file, CacheLoader.LoadType.IO);                                          // evicted: a miss again
        Assert.Equal("no cache :" + file, Host.Logs.Last(l => l.Contains("cache :")));
    }

    [Fact]
    public void OnScreenLogTabsButtonsVarDebugAndLogVar()
    {
        var t = typeof(VisualLog4U3D);
        IList Tab(string n) => (IList)t.GetField(n, Any).GetValue(null);
        string Text(object e) => (string)e.GetType().GetField("Str1").GetValue(e);
        foreach (var n in new[] { "lst_log", "lst_warming", "lst_error" }) Tab(n).Clear();
        var log = Make("VisualLog4U3D", null, typeof(VisualLog4U3D)).GetComponent<VisualLog4U3D>();
        for (int i = 0; i < 105; i++) Debug.Log("n" + i);
        Debug.LogWarning("w"); Debug.LogError("e");
        // Logging 105 messages into a tab that holds 100 drops the five oldest, so the first one
        // kept is n5.
        Assert.Equal(100, Tab("lst_log").Count);
        Assert.Equal("n5", Text(Tab("lst_log")[0]));
        Assert.Equal("w", Text(Tab("lst_warming")[0]));
        Host.PressGUIButton("error_1"); Host.Frame();
        Host.PressGUIButton("C"); Host.Frame();
        // C clears the error tab chosen by error_1 and leaves the log tab untouched.
        Assert.Empty(Tab("lst_error"));
        Assert.Equal(100, Tab("lst_log").Count);
        bool Showing() => (bool)t.GetField("show", Any).GetValue(log);
        Host.PressGUIButton("X"); Host.Frame(); Assert.False(Showing());
        Host.PressGUIButton("show"); Host.Frame(); Assert.True(Showing());

        VarDebug.Inst.Show((object)42);
        Assert.Same(VarDebug.Inst, GameObject.Find("VarDebug").GetComponent<VarDebug>());
        Assert.Equal(42, VarDebug.Inst.obVar);
        VarDebug.Inst.Show(log.gameObject);
        Assert.Same(log.gameObject, VarDebug.Inst.OBVar);

        Make("LogVar", null, typeof(LogVar));
        LogVar.inst.ShowArray(new[] { "a", "b", "c" });
        // ShowArray logs the first element at once and then one more element per frame.
        Assert.Equal("[0] a", Host.Logs.Last());
        Host.Frame(); Assert.Equal("[1] b", Host.Logs.Last());
        Host.Frame(2);
        // The tab keeps the last 100 entries, so skipping 95 leaves the five written last,
        // including the values logged by the VarDebug.Show calls.
        Assert.Equal(new[] { "42", "VisualLog4U3D (UnityEngine.GameObject)", "[0] a", "[1] b", "[2] c" }, Tab("lst_log").Cast<object>().Skip(95).Select(Text));
    }
}
