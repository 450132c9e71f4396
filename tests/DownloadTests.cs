/*
 * Runs the first-run download as the start scene builds it. RalmeVanInit and Pro_xiazai fetch the
 * server Manifest and each file it lists, show progress and a countdown, and then quit. They ask
 * for a tap after a failure. Requests reaching the server are recorded under a lock, and Fetched
 * reduces them to file names to compare with the order in the Manifest. The remaining tests drive
 * ResMgr's manifest parsing, comparison, merging and grouping, and WWWHelper's error list and
 * SaveAll directly.
 */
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
    /// <summary>
    /// The server's asset folder for the platform. Its RES/Manifest and RES/t1 files are the
    /// expected download.
    /// </summary>
    static readonly string Sample = Path.Combine(StandInServer.DefaultResFolder, "mojing", "assets", "TTL_ANDROID");
    readonly List<string> requests = new List<string>();
    Text show, showTime, showMassage;

    /// <summary>
    /// The server logs from its own threads, so the list is locked. The second space-separated
    /// token of the request line is the request path.
    /// </summary>
    public DownloadTests() { Server.Log = r => { lock (requests) requests.Add(r.Split(' ')[1]); }; }
    /// <summary>
    /// Puts the server folder back, because some tests point it elsewhere.
    /// </summary>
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

    /// <summary>
    /// Keeps only the part after the last "/", so requests compare by file name in the order they
    /// were made.
    /// </summary>
    string[] Fetched() { lock (requests) return requests.Select(u => u.Substring(u.LastIndexOf('/') + 1)).ToArray(); }
    /// <summary>
    /// Each Manifest line starts with "path:/t1/", which is nine characters. For example,
    /// "path:/t1/new_eyu#size:…" becomes "new_eyu" after splitting on '#' and skipping those nine
    /// characters.
    /// </summary>
    static IEnumerable<string> Listed() => File.ReadAllLines(Path.Combine(Sample, "RES", "Manifest")).Select(l => l.Split('#')[0].Substring(9));
    /// <summary>
    /// Compares every file under the source's RES/t1 byte for byte with the file of the same name
    /// under the target.
    /// </summary>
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
        // Records each change of the progress text until the app quits, allowing up to 600 s.
        Assert.True(Host.RunUntil(() => { if (progress.LastOrDefault() != show.text) progress.Add(show.text); return Host.Quitted; }, 600));
        SameFiles(Sample, Persistent);
        // The Manifest is fetched first, then each listed file exactly once, in Manifest order.
        Assert.Equal(new[] { "Manifest" }.Concat(Listed()), Fetched());
        // The first entry, the initial text, and the last entry, the cleared text, are dropped.
        // The "正在下载中" ("downloading") prefix and the "%" sign are stripped before parsing.
        var pct = progress.Skip(1).SkipLast(1).Select(p => int.Parse(p.Replace("正在下载中", "").TrimEnd('%'))).ToArray();
        // The percentages must strictly rise, since the ordered distinct list equals the original,
        // and must stay below 98 before the text is cleared.
        Assert.True(pct.Length > 1 && pct.SequenceEqual(pct.Order().Distinct()) && pct[^1] < 98, string.Join(",", progress)); // rising
        Assert.Equal("", progress[^1]);
        // After the download, the countdown ends at "0 S", the exit button is active and
        // First_using is set to "first".
        Assert.Equal("0 S", showTime.text);
        Assert.True(exit.activeSelf);
        Assert.Equal("first", PlayerPrefs.GetString("First_using"));

        Host.Reset(); // the second start
        Scene();
        Host.Frame(2);
        // The second start goes straight to the shouYe level within two frames, with no download.
        Assert.Equal(new[] { "shouYe" }, Host.LoadedLevels);
    }

    [Fact]
    public void MissingFileAsksForATapWhichFetchesOnlyWhatIsMissing()
    {
        string res = Path.Combine(Persistent, "server"), t1 = Path.Combine(res, "mojing", "assets", "TTL_ANDROID", "RES", "t1");
        Server.ResFolder = res; // a fresh install and no Manifest on the server: a failure, not "up to date"
        Scene();
        // The message means "download failed, touch the screen to continue downloading resources".
        Assert.True(Host.RunUntil(() => showMassage.text == "下载失败，请触碰屏幕继续下载资源", 600));
        Host.Reset();
        // Builds the directory tree first, so the file copies below have somewhere to go.
        foreach (var f in Directory.GetFiles(Sample, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(Path.GetDirectoryName(f.Replace(Sample, Path.Combine(res, "mojing", "assets", "TTL_ANDROID"))));
        foreach (var f in Directory.GetFiles(Sample, "*", SearchOption.AllDirectories)) File.Copy(f, f.Replace(Sample, Path.Combine(res, "mojing", "assets", "TTL_ANDROID")));
        // The second listed file is moved off the server, so that one fetch fails.
        string missing = Listed().ElementAt(1);
        File.Move(Path.Combine(t1, missing), Path.Combine(res, missing));
        Server.ResFolder = res;
        Scene();
        Assert.True(Host.RunUntil(() => showMassage.text == "下载失败，请触碰屏幕继续下载资源", 600));
        // Every other listed file is still saved, and the missing one is not.
        Assert.False(File.Exists(Path.Combine(Persistent, "RES", "t1", missing)));
        Assert.Equal(Listed().Count() - 1, Directory.GetFiles(Path.Combine(Persistent, "RES", "t1")).Length);
        // A failed download waits for a tap and does not quit by itself.
        Host.Run(1);
        Assert.False(Host.Quitted);

        File.Move(Path.Combine(res, missing), Path.Combine(t1, missing));
        lock (requests) requests.Clear();
        // After the file is restored, a tap fetches only the Manifest and the one file that was
        // missing.
        Host.ClickMouse(new Vector3(640, 360, 0));
        Assert.True(Host.RunUntil(() => Host.Quitted, 600));
        Assert.Equal(new[] { "Manifest", missing }, Fetched());
        SameFiles(Sample, Persistent);
    }

    [Fact]
    public void AuthorsTestScenesResMgrAndWWWHelper()
    {
        // Test_ResMgr creates the RES folder under persistent storage within 1.1 s.
        Make("Test", null, typeof(Test_ResMgr));
        Host.Run(1.1f);
        Assert.True(Directory.Exists(Path.Combine(Persistent, "RES")));
        Assert.Empty(Host.Exceptions);

        Host.Reset();
        Server.ResFolder = Sample; // its WEBSITE is http://res.example: RES/ at the top
        Make("Test", null, typeof(Test_WWWHelper));
        // Test_WWWHelper downloads every file and logs "全部文件下载成功" ("all files downloaded
        // successfully"). The log goes into the failure message.
        Assert.True(Host.RunUntil(() => Host.Logs.Contains("全部文件下载成功"), 600), string.Join("\n", Host.Logs));
        SameFiles(Sample, Persistent);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Builds a manifest entry with a default size of 1 and hash "H", so that only the fields under
    /// test differ.
    /// </summary>
    static ResMgr.FInfo F(string p, float size = 1, string hash = "H") => new ResMgr.FInfo { InAppPath = p, Size = size, Hash = hash };

    [Fact]
    public void ManifestParsingComparisonAndLocalCheck()
    {
        var rm = Make("ResMgr").AddComponent<ResMgr>();
        (Table.GetInst("Main") ?? new Table("Main")).SetValue("ResRoot", "RES");
        Host.Frame(); // Start
        // GetSubPath strips RootPath and keeps the leading "/".
        Assert.Equal("/t1/RES_a", rm.GetSubPath(rm.RootPath + "/t1/RES_a"));
        Assert.Null(rm.ResolveMainfest(""));
        // Entries split on CRLF lines, and each line's "#"-separated fields give path, size and
        // hash.
        var l = rm.ResolveMainfest("path:/t1/a#size:12#hash:AB\r\npath:/t1/b#size:3#hash:CD\r\n");
        Assert.Equal(("/t1/b", 3f, "CD"), (l[1].InAppPath, l[1].Size, l[1].Hash));
        string root = rm.RootPath = Path.Combine(Persistent, "RES");
        Directory.CreateDirectory(root + "/t1");
        File.WriteAllText(root + "/Manifest", ""); // a fresh install: an empty local manifest
        // With an empty local manifest, SimpleCheckLocalRes reports nothing to fetch.
        Assert.Empty(rm.SimpleCheckLocalRes());
        File.WriteAllText(root + "/Manifest", "path:/t1/a#size:12#hash:AB\npath:/t1/b#size:3#hash:CD\npath:/t1/c#size:2#hash:EF\n");
        File.WriteAllText(root + "/Manifest_old", "path:/t1/a#size:12#hash:AB\npath:/t1/b#size:3#hash:XX\npath:/t1/c#size:1#hash:EF\n");
        // CompareMainfest returns new entries whose hash or size differs from Manifest_old: b by
        // hash and c by size, while a is unchanged.
        Assert.Equal(new[] { "/t1/b", "/t1/c" }, rm.CompareMainfest().Select(f => f.InAppPath));
        File.WriteAllText(root + "/Manifest_old", ""); // first run: everything is new
        // An empty Manifest_old makes all three entries new.
        Assert.Equal(3, rm.CompareMainfest().Count);
        File.WriteAllText(root + "/t1/a", new string('x', 12)); // right size, other content: not fetched again
        File.WriteAllText(root + "/t1/b", "xx");
        // Only size is checked locally. b has the wrong size and c is missing, so both are
        // returned.
        Assert.Equal(new[] { "/t1/b", "/t1/c" }, rm.SimpleCheckLocalRes().Select(f => f.InAppPath));
    }

    [Fact]
    public void CombineFilterAndSplitRules()
    {
        var rm = Make("ResMgr").AddComponent<ResMgr>();
        var main = new List<ResMgr.FInfo> { F("/t1/a") };
        // Entries merge into the first list, and the first entry for a path wins. a keeps size 1
        // over 9, and b keeps its first size of 1.
        rm.CombineLst(main, new List<ResMgr.FInfo> { F("/t1/a", 9), F("/t1/b", 1), F("/t1/b", 2) }, new List<ResMgr.FInfo> { F("/t2/c") });
        Assert.Equal(new[] { "/t1/a1", "/t1/b1", "/t2/c1" }, main.Select(f => f.InAppPath + f.Size));
        // Both separators split the path, and empty segments are dropped.
        Assert.Equal(new[] { "a", "b" }, rm.SplitPath("\\a\\b/"));
        var all = new List<ResMgr.FInfo> { F("/top"), F("/t1/a"), F("/t1/x/b"), F("/t2/c") };
        // FilterLstByLayer returns entries keyed by folder name, each holding a list of entries
        // whose Name is the file name.
        string Keys(int layer) => string.Join(" ", rm.FilterLstByLayer(all, layer).Cast<DictionaryEntry>().OrderBy(e => e.Key)
            .Select(e => e.Key + "=" + string.Join(",", ((List<ResMgr.FInfo>)e.Value).Select(f => f.Name))));
        // Layer 0 puts every entry under "__root".
        Assert.Equal("__root=top,a,b,c", Keys(0));
        // Layer 1 groups by the first folder. /top has no folder there and is left out, and
        // /t1/x/b falls under t1.
        Assert.Equal("t1=a,b t2=c", Keys(1));
        // Layer 2 groups by the second folder, so only x is left.
        Assert.Equal("x=b", Keys(2));
    }

    [Fact]
    public void WWWHelperErrorsAndSaveAllPaths()
    {
        string site = "http://res.example/mojing/assets/TTL_ANDROID", bad = site + "/RES/t1/nothing";
        // The four URLs are two files that exist, one missing file and one unknown host.
        var w = new WWWHelper(new[] { site + "/RES/t1/t1", bad, "http://nohost.example/x", site + "/RES/Manifest" });
        int over = 0;
        w.OnDownloadOver += _ => over++;
        w.Load();
        Assert.True(Host.RunUntil(() => over > 0, 600));
        Host.Frame();
        // Failures count toward progress. OnDownloadOver fires once, and CurIndex reaches Sum.
        Assert.Equal((1, 1f), (over, w.CurIndex / w.Sum));
        // allError lists the failed URLs in request order.
        Assert.Equal(new[] { bad, "http://nohost.example/x" }, w.allError);
        // SaveAll writes only the downloads that succeeded, each under the target path with the
        // site prefix removed.
        w.SaveAll(Persistent + "/", site);
        Assert.Equal(File.ReadAllBytes(Sample + "/RES/Manifest"), File.ReadAllBytes(Persistent + "/RES/Manifest"));
        Assert.Equal(File.ReadAllBytes(Sample + "/RES/t1/t1"), File.ReadAllBytes(Persistent + "/RES/t1/t1"));
        // Exactly two files are written, not counting PlayerPrefs.txt.
        Assert.Equal(2, Directory.GetFiles(Persistent, "*", SearchOption.AllDirectories).Count(f => !f.EndsWith("PlayerPrefs.txt")));
    }
}
