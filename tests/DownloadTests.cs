using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalmeVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J01 the first-run download (RalmeVanInit, Pro_xiazai, ResMgr, WWWHelper), J58 the author's test scenes.</summary>
public class DownloadTests : TestHost
{
    static readonly string Sample = Path.Combine(StandInServer.DefaultResFolder, "mojing", "assets", "TTL_ANDROID");
    readonly List<string> requests = new List<string>();
    Text show, showTime, showMassage;

    public DownloadTests() { Server.Log = r => { lock (requests) requests.Add(r.Split(' ')[1]); }; }
    public override void Dispose() { Server.Log = null; Server.ResFolder = StandInServer.DefaultResFolder; base.Dispose(); }

    // The first scene as the start builds it.
    GameObject Scene()
    {
        var canvas = Make("Canvas").transform;
        var slider = Make("Slider", canvas, typeof(Slider)).GetComponent<Slider>();
        Make("Handle_wugui", slider.transform, typeof(Image));
        show = Make("show", canvas, typeof(Text)).GetComponent<Text>();
        showTime = Make("show_time", canvas, typeof(Text)).GetComponent<Text>();
        showMassage = Make("show_massage", canvas, typeof(Text)).GetComponent<Text>();
        var exit = Make("To_Exit", canvas, typeof(Button));
        var init = Make("Main").AddComponent<RalmeVanInit>();
        init.show_time = showTime; init.show_massage = showMassage;
        var pro = init.gameObject.AddComponent<Pro_xiazai>();
        pro.progress_load = slider; pro.show = show;
        return exit;
    }

    string[] Fetched() { lock (requests) return requests.Select(u => u.Substring(u.LastIndexOf('/') + 1)).ToArray(); }
    static IEnumerable<string> Listed() => File.ReadAllLines(Path.Combine(Sample, "RES", "Manifest")).Select(l => l.Split('#')[0].Substring(9));
    static void SameFiles(string from, string to)
    {
        foreach (var f in Directory.GetFiles(Path.Combine(from, "RES", "t1")))
            Assert.Equal(File.ReadAllBytes(f), File.ReadAllBytes(Path.Combine(to, "RES", "t1", Path.GetFileName(f))));
    }

    [Fact]
    public void FirstRunDownloadsCountsDownAndQuitsThenSecondStartLoadsShouYe()
    {
        var exit = Scene();
        var progress = new List<string>();
        Assert.True(Host.RunUntil(() => { if (progress.LastOrDefault() != show.text) progress.Add(show.text); return Host.Quitted; }, 60));
        SameFiles(Sample, Persistent);
        Assert.Equal(new[] { "Manifest" }.Concat(Listed()), Fetched());
        var pct = progress.Skip(1).SkipLast(1).Select(p => int.Parse(p.Replace("正在下载中", "").TrimEnd('%'))).ToArray();
        Assert.True(pct.Length > 1 && pct.SequenceEqual(pct.Order().Distinct()) && pct[^1] < 98, string.Join(",", progress)); // rising
        Assert.Equal("", progress[^1]);
        Assert.Equal("0 S", showTime.text);
        Assert.True(exit.activeSelf);
        Assert.Equal("first", PlayerPrefs.GetString("First_using"));

        Host.Reset(); // the second start
        Scene();
        Host.Frame(2);
        Assert.Equal(new[] { "shouYe" }, Host.LoadedLevels);
    }

    [Fact]
    public void MissingFileAsksForATapWhichFetchesOnlyWhatIsMissing()
    {
        string res = Path.Combine(Persistent, "server"), t1 = Path.Combine(res, "mojing", "assets", "TTL_ANDROID", "RES", "t1");
        foreach (var f in Directory.GetFiles(Sample, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(Path.GetDirectoryName(f.Replace(Sample, Path.Combine(res, "mojing", "assets", "TTL_ANDROID"))));
        foreach (var f in Directory.GetFiles(Sample, "*", SearchOption.AllDirectories)) File.Copy(f, f.Replace(Sample, Path.Combine(res, "mojing", "assets", "TTL_ANDROID")));
        string missing = Listed().ElementAt(1).Substring(4);
        File.Move(Path.Combine(t1, missing), Path.Combine(res, missing));
        Server.ResFolder = res;
        Scene();
        Assert.True(Host.RunUntil(() => showMassage.text == "下载失败，请触碰屏幕继续下载资源", 60));
        Assert.False(File.Exists(Path.Combine(Persistent, "RES", "t1", missing)));
        Assert.Equal(Listed().Count() - 1, Directory.GetFiles(Path.Combine(Persistent, "RES", "t1")).Length);
        Host.Run(1);
        Assert.False(Host.Quitted);

        File.Move(Path.Combine(res, missing), Path.Combine(t1, missing));
        lock (requests) requests.Clear();
        Host.ClickMouse(new Vector3(640, 360, 0));
        Assert.True(Host.RunUntil(() => Host.Quitted, 60));
        Assert.Equal(new[] { "Manifest", missing }, Fetched());
        SameFiles(Sample, Persistent);
    }

    [Fact]
    public void AuthorsTestScenesResMgrAndWWWHelper()
    {
        Make("Test", null, typeof(Test_ResMgr));
        Host.Run(1.1f);
        Assert.True(Directory.Exists(Path.Combine(Persistent, "RES")));
        Assert.Empty(Host.Exceptions);

        Host.Reset();
        Server.ResFolder = Sample; // its WEBSITE is http://res.example: RES/ at the top
        Make("Test", null, typeof(Test_WWWHelper));
        Assert.True(Host.RunUntil(() => Host.Logs.Contains("全部文件下载成功"), 60));
        SameFiles(Sample, Persistent);
        Assert.Empty(Host.Exceptions);
    }
}
