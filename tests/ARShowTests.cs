/*
 * Drives the AR screen, its screenshot and share flow, the per-page music scripts and AudioMgr's
 * layers through the test host, one fact per behaviour. Scene builds the AR_Show level from
 * PageHost's AR camera, a live peacock page under YinYueHui and named buttons wired to AR_Show's
 * handlers, then waits for the peacock model to load. Show marks a target as tracked and waits for
 * DrawBehaviour's show event. The tests then advance simulated time with Host.Frame, Run and
 * RunUntil, and assert on scene objects found by name, on static fields such as AR_Show.load_num,
 * and on the clip each audio layer plays.
 */
using System.IO;
using ALDEDOR;
using RalmeVan;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;
using cn.sharesdk.unity3d;
using L = AudioMgr.MusicLayer;

/// <summary>The AR screen (J10), screenshot and share (J11), page music (J13) and AudioMgr.</summary>
public class ARShowTests : TestHost
{
    /// <summary>
    /// Set by Scene; ScreenshotAndShare reads its error_Text to check the share results.
    /// </summary>
    AR_Show show;
    static GameObject O(string n) => GameObject.Find(n);
    /// <summary>
    /// Indexes the manager's AudioSources by the layer's enum value, so this relies on AudioMgr
    /// holding one source per layer in enum order.
    /// </summary>
    static AudioSource Src(L l) => AudioMgr.Inst.GetComponents<AudioSource>()[(int)l];
    /// <summary>
    /// Gives null for a silent layer, which lets the array asserts below compare silent layers with
    /// null.
    /// </summary>
    static string Clip(L l) => AudioMgr.Inst.IsPlaying(l) ? Src(l).clip.name : null;
    static bool AnyPlaying() { for (int i = 0; i < 5; i++) if (AudioMgr.Inst.IsPlaying((L)i)) return true; return false; }

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test and empties layers
    /// 0 to 4.
    /// </summary>
    public ARShowTests() { for (int i = 0; i < 5; i++) AudioMgr.Inst.ClearLayer((L)i); } // AudioMgr's queue is static

    // A page from a simple bundle that this writes in the download's place (Persistent/RES/t1), instead of the sample t1's.
    GameObject Page(string page, Transform parent = null)
    {
        // The manifest gives the page a root with an Animator and a "body" child with a
        // SkinnedMeshRenderer and a BoxCollider. The file is overwritten on each call, so
        // Page("new_maolv") writes Persistent/RES/t1/new_maolv.
        File.WriteAllText(Path.Combine(Persistent, "RES/t1", page), $"[asset {page}]\n{page}: Animator\n{page}/body: SkinnedMeshRenderer BoxCollider\n");
        var t = PageHost.Build(page);
        // Passing false keeps the page's local position, rotation and scale under the new parent;
        // a null parent leaves it at the scene root.
        t.transform.SetParent(parent, false);
        return t;
    }

    // The AR_Show level: PageHost's ARCamera (its camera with the screenshot script), AR_Show's UI with the
    // buttons wired as the scene wires them, music_load, and "YinYueHui" holding the 11 concert targets
    // (the peacock a live page with music_manager on its "_1" child).
    GameObject Scene()
    {
        PageHost.StartAR();
        PageHost.Cam.gameObject.AddComponent<screenshot>();
        new GameObject("music", typeof(music_load));
        var yy = new GameObject("YinYueHui");
        var peacock = Page("new_kongque", yy.transform);
        peacock.transform.GetChild(0).gameObject.AddComponent<music_manager>();
        // Together with the peacock these ten names make the 11 targets, but only the peacock is a
        // loadable page; the rest are bare objects.
        foreach (var n in "huli maotouying konglong banma laohu shizi xingxing xiniu xiongmao changjinglu".Split(' ')) Make("new_" + n, yy.transform);
        Make("Exit_show_Text", null, typeof(Text)); Make("To_Exit"); Make("haozhu_Image"); Make("DZ_Canvas");
        Make("Shot_RawImage", null, typeof(RawImage)); Make("Share_Back"); Make("load_image"); Make("lingyang_Texture");
        show = Make("script", null, typeof(AR_Show), typeof(Glob_Showed)).GetComponent<AR_Show>();
        show.error_Text = Make("error_Text", null, typeof(Text)).GetComponent<Text>();
        // Each entry pairs a button name with its AR_Show handler. The scale buttons get null,
        // which the ?? below turns into an empty listener so AddListener never receives null.
        foreach (var (n, f) in new (string, UnityEngine.Events.UnityAction)[] { ("Music_Button", show.AR_one_music_Button),
            ("Music_Down_Button", show.AR_one_music_down_Button), ("Front_Camera_Button", show.Front_Camera_Button),
            ("Back_Camera_Button", show.Back_Camera_Button), ("VR_Button", show.VR_On_Button), ("VR_Down_Button", show.VR_Off_Button),
            ("Share_Button", show.AR_one_share_Button), ("Cancel_Button", show.Cancle), ("CN_Button", show.AR_one_CN_Button),
            ("EN_Button", show.AR_one_EN_Button), ("Scale_add", null), ("Scale_decrease", null), ("Camera_Button", show.AR_one_Camera_Button),
            ("Cancel_Exit", show.Cancel_Exit_Button), ("Exit_Button", show.Eixt_button) })
            Make(n, null, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick.AddListener(f ?? (() => { }));
        // Waits at most 5 s for the peacock model; the result is not checked here, so a load that
        // never finishes shows up only in later asserts.
        Host.RunUntil(() => PageHost.Model(peacock) != null, 5f);
        return peacock;
    }

    static void Show(GameObject t)
    {
        bool shown = false;
        // G_OnTarShow is static and this handler stays subscribed, so any later target show also
        // sets its own local flag.
        DrawBehaviour.G_OnTarShow += (d, g) => shown = true;
        t.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(Host.RunUntil(() => shown, 3f));
    }

    [Fact]
    public void ScreenControls()
    {
        PlayerPrefs.SetInt("Parent_lock", 2);
        AR_Show.load_num = 24;                       // the other 24 pages already loaded
        var t = Scene();
        var exitText = O("Exit_show_Text").GetComponent<Text>();
        Host.Frame(); Assert.Null(O("load_image"));  // 25th model loaded: load screen gone
        Assert.Null(O("To_Exit"));
        // With Parent_lock at 2, the time-up prompt is expected once 2.1 s have run.
        Host.Run(2.1f);
        Assert.Equal("时间到了，是否退出程序", exitText.text);
        Host.Click(O("Cancel_Exit")); Host.Run(1f);
        Assert.Null(O("To_Exit"));                   // the clock restarted
        // A second exit path: Escape brings up the prompt with the return-home text instead of the
        // time-up one.
        Host.PressKey(KeyCode.Escape); Host.Frame();
        Assert.Equal("是否返回首页", exitText.text);
        Host.Click(O("Cancel_Exit"));

        Host.Click(O("Music_Button"));
        // Muting sets the listener volume to 0 and swaps Music_Button for Music_Down_Button; the
        // unmute click below reverses both.
        Assert.Equal(0, AudioListener.volume); Assert.NotNull(O("Music_Down_Button")); Assert.Null(O("Music_Button"));
        Host.Click(O("Music_Down_Button"));
        Assert.Equal(1, AudioListener.volume); Assert.NotNull(O("Music_Button"));
        // The camera switch is checked only after 0.5 s, so the direction is not expected to
        // change within the click itself.
        Host.Click(O("Front_Camera_Button")); Host.Run(0.5f);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        Host.Click(O("Back_Camera_Button")); Host.Run(0.5f);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Host.Click(O("EN_Button")); Assert.Equal("_EN", music_manager_elledor_new.EL_or_CL);
        Host.Click(O("CN_Button")); Assert.Equal("", music_manager_elledor_new.EL_or_CL);

        Assert.Null(O("Scale_add"));
        Show(t); Host.Run(0.7f);
        Assert.NotNull(O("Scale_add")); Assert.NotNull(O("Scale_decrease"));
        Assert.True(AudioMgr.Inst.IsPlaying(L.BG));
        Host.Click(O("VR_Button")); Host.Frame();
        var clone = O("new_kongque_1(Clone)");
        Assert.Same(O("ARCamera").transform, clone.transform.parent);
        // In VR the "_1" child is cloned under ARCamera at ten times unit scale, and tracking is
        // turned off.
        Assert.Equal(new Vector3(10, 10, 10), clone.transform.localScale);
        Assert.False(DIYTrackerHandle.CanTrack);
        Assert.NotNull(O("Scale_add"));              // VR keeps the scale buttons
        Host.Run(1.5f); PageHost.TapModel(t, clone); Host.Run(0.3f);
        Assert.StartsWith("new_kongque_peiyue_", Clip(L.BG)); // taps on the clone play in VR
        Assert.NotNull(music_manager.TeXiao);
        Host.Click(O("VR_Down_Button")); Host.Frame();
        Assert.Null(O("new_kongque_1(Clone)")); Assert.True(DIYTrackerHandle.CanTrack);
        // Leaving VR removes the clone, turns tracking back on and silences every layer, as well
        // as removing the tap effect.
        Assert.False(AnyPlaying()); Assert.True(music_manager.TeXiao == null);
        Assert.Null(O("Scale_add"));                 // no page in view

        Host.Click(O("Exit_Button")); Host.Frame();
        // ^1 takes the most recently loaded level.
        Assert.Equal("shouYe", Host.LoadedLevels[^1], ignoreCase: true); // Unity level names ignore case
        Assert.Equal(0, AR_Show.load_num);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ScreenshotAndShare()
    {
        PlayerPrefs.SetInt("Parent_lock", 600);
        var t = Scene();
        string png = Path.Combine(Persistent, "screen.png");
        Host.Click(O("Camera_Button"));
        // The click only sets camera_Click to 1; the file is written and the flag becomes -1 after
        // one more frame.
        Assert.Equal(1, AR_Show.camera_Click);
        Host.Frame();
        Assert.True(File.Exists(png)); Assert.Equal(-1, AR_Show.camera_Click);
        Host.Run(0.7f);
        var raw = O("Shot_RawImage").GetComponent<RawImage>();
        Assert.True(raw.enabled); Assert.Same(screenshot.Screen_Texture, raw.texture);
        Assert.True(File.Exists(ScreenshotManager.LastSavedPath));
        Assert.False(DIYTrackerHandle.CanTrack);
        // While the preview is up, a found target leaves CurrentFound null.
        PageHost.Found(t); Assert.Null(DIYTrackerHandle.CurrentFound);   // tracking paused under the preview

        Host.Click(O("Share_Button"));
        // A successful share sends the saved png path as "image"; the two clicks after it check
        // the fail message format and the cancel log line.
        Assert.Equal(png, ShareSDK.LastContent["image"]);
        Assert.Contains("\"content\":\"魔睛分享\"", show.error_Text.text);
        ShareSDK.HostResult = ResponseState.Fail;
        ShareSDK.HostError = new System.Collections.Hashtable { { "error_code", 20019 }, { "error_msg", "repeat" } };
        Host.Click(O("Share_Button"));
        Assert.Equal("fail! error code = 20019; error msg = repeat", show.error_Text.text);
        ShareSDK.HostResult = ResponseState.Cancel;
        Host.Click(O("Share_Button"));
        Assert.Equal("cancel !", Host.Logs[^1]);
        Host.Click(O("Cancel_Button"));
        Assert.Null(O("Shot_RawImage")); Assert.Null(O("Share_Back")); Assert.Null(O("Share_Button"));
        Assert.True(DIYTrackerHandle.CanTrack);
        File.Delete(png);                            // no file: the share goes without an image
        Host.Click(O("Camera_Button")); Host.Run(0.7f);
        // The Camera_Button click writes the png again, so it has to be deleted a second time
        // before sharing.
        File.Delete(png); Host.Click(O("Share_Button"));
        Assert.False(ShareSDK.LastContent.ContainsKey("image"));
    }

    [Fact]
    public void PageMusicShowTapLost()
    {
        PlayerPrefs.SetInt("Parent_lock", 600);
        var t = Scene();
        var model = PageHost.Model(t);
        Show(t); Host.Run(0.4f);
        // Music is expected to start between 0.4 s and 0.7 s after the show, as peiyue_0 on BG.
        Assert.False(AudioMgr.Inst.IsPlaying(L.BG));
        Host.Run(0.3f);
        Assert.Equal("new_kongque_peiyue_0", Clip(L.BG));
        Assert.Equal("new_kongque_texiao(Clone)", Glob_Showed.music_texiao.name);
        Host.Run(1f); PageHost.TapModel(t); Host.Frame();
        Assert.True(music_manager.TeXiao == null);  // no tap while the music plays
        Host.Run(3.5f); PageHost.TapModel(t); Host.Run(0.2f);
        Assert.StartsWith("new_kongque_peiyue_", Clip(L.BG));
        var fx = music_manager.TeXiao;
        Assert.Same(t.transform.GetChild(0), fx.transform.parent);
        // A loop on the Name layer makes sure that Lost stops layers other than BG too.
        AudioMgr.Inst.PlayClip(Resources.Load<AudioClip>("Music/Win_or_Lost/Success"), L.Name, AudioMgr.MusicPlayType.Loop);
        // The model is set to unit scale so that Lost can be seen putting it back to 0.1.
        model.transform.localScale = Vector3.one; Host.Run(0.2f);
        PageHost.Lost(t);
        Assert.False(AnyPlaying());
        Assert.True(fx == null && Glob_Showed.music_texiao == null);
        Assert.Equal(new Vector3(0.1f, 0.1f, 0.1f), model.transform.localScale);
        Show(t); Host.Run(0.2f); PageHost.Lost(t); Host.Run(1f);   // lost before 0.5 s: no music
        Assert.False(AnyPlaying());

        // music_manager_elledor: narration on show, tap replays it once the anim has run, lost clears Other1.
        var donkey = Page("new_maolv"); donkey.AddComponent<music_manager_elledor>();
        Host.RunUntil(() => PageHost.Model(donkey) != null, 5f); Host.Run(0.2f);
        Show(donkey); Host.Run(0.2f);
        Assert.Equal("new_maolv_CL", Clip(L.Other1));
        var anim = PageHost.Model(donkey).GetComponent<Animator>();
        Host.Run(2f); PageHost.TapModel(donkey);
        // The tap sets the Animator bool "next", and it is expected to be false again 0.2 s later
        // while the narration replays.
        Assert.True(anim.GetBool("next")); Host.Run(0.2f);
        Assert.False(anim.GetBool("next")); Assert.Equal("new_maolv_CL", Clip(L.Other1));
        PageHost.Lost(donkey); Assert.False(AudioMgr.Inst.IsPlaying(L.Other1));
        music_manager_elledor_new.curren_or_last_name = "new_maolv";  // narration follows EL_or_CL
        // With curren_or_last_name "new_maolv", EL_or_CL "_EN" and the argument "_CL", the clip
        // comes out as new_maolv + _EN + _CL.
        Host.Click(O("EN_Button")); music_manager_elledor_new.CL_EL("_CL"); Host.Run(0.2f);
        Assert.Equal("new_maolv_EN_CL", Clip(L.Other1));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MusicStopFollowsShowAndLoss()
    {
        PageHost.StartAR();
        var t = PageHost.Build("new_daxiang");
        t.AddComponent<music_stop>();
        var mm = t.transform.GetChild(0).gameObject.AddComponent<music_manager>();
        // Disabled here so that the show can be seen enabling the music_manager and the loss
        // disabling it again.
        mm.enabled = false;
        Host.RunUntil(() => PageHost.Model(t) != null, 5f);
        Show(t);
        Assert.True(mm.enabled);
        PageHost.Lost(t);
        Assert.False(mm.enabled);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AudioMgrPlayTypesAndLayers()
    {
        // One frame lets the manager start before any clip is queued.
        var m = AudioMgr.Inst; Host.Frame();
        AudioClip a = Resources.Load<AudioClip>("Music/Win_or_Lost/Success"), b = Resources.Load<AudioClip>("Music/yinxiao_CL/new_maolv_CL"),
            c = Resources.Load<AudioClip>("Music/peiyue/new_banma_peiyue");
        m.PlayClip(a, L.BG, AudioMgr.MusicPlayType.Qeuen); m.PlayClip(b, L.BG, AudioMgr.MusicPlayType.Qeuen);
        m.PlayClip(a, L.Name, AudioMgr.MusicPlayType.Skip); m.PlayClip(b, L.Other1, AudioMgr.MusicPlayType.Loop);
        m.PlayClip(c, L.Other1, AudioMgr.MusicPlayType.Qeuen);
        m.PlayClip(a, L.Other2, AudioMgr.MusicPlayType.Qeuen); m.PlayClip(b, L.Other2, AudioMgr.MusicPlayType.QeuenLoop);
        Host.Run(0.2f);
        // After 0.2 s each layer plays its first request: a queued on BG, a by Skip on Name, the
        // looping b on Other1, and a on Other2 with b waiting.
        Assert.Equal(new[] { "Success", "Success", "new_maolv_CL", "Success" }, new[] { Clip(L.BG), Clip(L.Name), Clip(L.Other1), Clip(L.Other2) });
        m.PlayClip(b, L.Name, AudioMgr.MusicPlayType.Qeuen); m.PlayClip(c, L.Name, AudioMgr.MusicPlayType.Skip); // Skip drops b, not the playing a
        Assert.Equal("Success", Clip(L.Name));
        Host.Run(1.2f);
        // After 1.2 s more, a has ended: BG moves on to b and Name to c, while Other1 keeps
        // looping b with c still waiting, and Other2 has reached its looping b.
        Assert.Equal(new[] { "new_maolv_CL", "new_banma_peiyue", "new_maolv_CL", "new_maolv_CL" }, new[] { Clip(L.BG), Clip(L.Name), Clip(L.Other1), Clip(L.Other2) });
        Host.Run(6f);
        // After 6 s more, the one-shot layers have run out and only the two loops remain.
        Assert.Equal(new[] { null, null, "new_maolv_CL", "new_maolv_CL" }, new[] { Clip(L.BG), Clip(L.Name), Clip(L.Other1), Clip(L.Other2) });
        m.ClearLayer(L.Other1); m.ClearLayer(L.Other2); Host.Run(0.5f);
        Assert.False(AnyPlaying());                  // ClearLayer also dropped c queued behind the loop

        new GameObject("music", typeof(Music)); Host.Frame();   // Music: each tap queues hema1 then shui on Name
        // A mouse click anywhere counts as the tap for Music, which then plays hema1 before shui.
        Host.ClickMouse(Vector3.zero); Host.Run(0.2f);
        Assert.Equal("hema1", Clip(L.Name)); Host.Run(1f);
        Assert.Equal("shui", Clip(L.Name));
    }
}
