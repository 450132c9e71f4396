/*
 * Checks each t1 page's own script against its model. Open builds the AR screen through PageHost
 * and adds the page script to a target built by name. It waits for the bundle's model, marks the
 * target tracked and runs until DrawBehaviour reaches Show. Tests then drive the model as its
 * animations would: by tapping, by playing states directly, or by moving one part onto another
 * with Meet. Results are read from Animator states and bools, from the clips playing on AudioMgr
 * layers, and from "(Clone)" effects in the scene. Lost closes each test, checking that no
 * exception was logged and that the page reset its states, effects and scripts.
 */
using System;
using System.Linq;
using ALDEDOR;
using RalmeVan;
using UnityEngine;
using UnityEngine.UI;
using TrackableBehaviour = Vuforia.TrackableBehaviour;
using Xunit;
using L = AudioMgr.MusicLayer;

/// <summary>
/// The pages J14-J33: each page's own script on its target (PageHost's AR screen), its model from the t1
/// bundle, reported found, shown, tapped, its parts moved as the animation would, then lost.
/// </summary>
public class Pages1Tests : TestHost
{
    /// <summary>AR screen + music_load + AR_Show's images; the page target with its script, its model as the
    /// bundle lays it out; found, with AR_Show's statics published; Show.</summary>
    static GameObject Open(Type page, string name)
    {
        PageHost.StartAR();
        new GameObject("music_load", typeof(music_load));
        // Pages such as AR_zhangyu, AR_haozhu and AR_lingyang show or hide these images, so they
        // exist before the page script runs.
        AR_Show.haoZhu_Image = new GameObject("haoZhu_Image", typeof(Image));
        AR_Show.lingyang_Texture = new GameObject("lingyang_Texture", typeof(Image));
        // Clearing every MusicLayer drops clips left by earlier runs, so Playing reports only what
        // this page queued.
        foreach (L l in Enum.GetValues(typeof(L))) AudioMgr.Inst.ClearLayer(l);
        var t = PageHost.Build(name);
        // The script goes on before the model loads, matching a target that carries it from the
        // start.
        t.AddComponent(page);
        Host.RunUntil(() => PageHost.Model(t) != null, 5f);
        Host.Frame();
        foreach (var a in t.GetComponentsInChildren<Animator>(true)) a.GetCurrentAnimatorStateInfo(0); // playing since load
        // Tracking and the published statics are set in the same frame, so the page script sees
        // itself as the current page when Show arrives.
        t.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.TRACKED);
        music_manager_elledor_new.curren_or_last_name = name; // what AR_Show.Update publishes for the found page
        music_manager_elledor_new.curren_or_last_gameobject = music_manager_elledor_new.VR_Clone_GameObject = t;
        // 1.5 s covers the delay before Show, and the assert stops the test here if the page never
        // shows.
        Host.Run(1.5f);
        Assert.Equal(DrawableTracker.DrawState.Show, t.GetComponent<DrawBehaviour>().state);
        return t;
    }

    /// <summary>
    /// Finds a part anywhere under the target by name through BTFind.
    /// </summary>
    static GameObject Part(GameObject t, string name) => new BTFind(t.transform).FindByName(name).gameObject;
    /// <summary>
    /// Returns the first Animator on g or its children, so a target gives the model's animator and
    /// a part gives that part's own.
    /// </summary>
    static Animator Anim(GameObject g) => g.GetComponentInChildren<Animator>();
    /// <summary>
    /// Checks layer 0 only, matching the state's short name.
    /// </summary>
    static bool In(GameObject g, string state) => Anim(g).GetCurrentAnimatorStateInfo(0).IsName(state);
    static bool Next(GameObject g) => Anim(g).GetBool("next");
    static string Playing(L l)
    {
        // The AudioSources are indexed by the layer's numeric value, so their component order
        // lines up with MusicLayer. A clip that has finished reads as null.
        var s = AudioMgr.Inst.GetComponents<AudioSource>()[(int)l];
        return s.isPlaying ? s.clip.name : null;
    }
    /// <summary>
    /// GameObject.Find returns only active objects, so an effect that is hidden counts as absent.
    /// </summary>
    static bool Has(string effect) => GameObject.Find(effect + "(Clone)") != null;
    /// <summary>A tap on the model (no UI selected), then long enough for AudioMgr to start what was queued.</summary>
    static void Tap(GameObject t, GameObject on = null) { PageHost.TapModel(t, on); Host.Run(0.15f); }
    /// <summary>
    /// Puts mover at still's world position, then runs 0.15 s so the page scripts see the contact
    /// the animation would have made.
    /// </summary>
    static void Meet(GameObject t, string mover, string still) { Part(t, mover).transform.position = Part(t, still).transform.position; Host.Run(0.15f); }
    /// <summary>
    /// Looks at inactive children too, and needs the model to carry a T.
    /// </summary>
    static bool On<T>(GameObject t) where T : Behaviour => PageHost.Model(t).GetComponentInChildren<T>(true).enabled;
    /// <summary>
    /// The extra frame lets the loss handlers finish before the exception log is read.
    /// </summary>
    static void Lost(GameObject t) { PageHost.Lost(t); Host.Frame(); Assert.Empty(Host.Exceptions); }

    [Fact]
    public void Elephant()
    {
        var t = Open(typeof(AR_daxiang), "new_daxiang");
        Assert.True(In(t, "anim0"));
        Assert.Equal("new_daxiang_yinxiao", Playing(L.Introduce));
        Host.Run(1f);
        // The tap picks one of two states at random, and the rest follows that branch: anim1 plays
        // CL_0 with Success, and anim2 plays CL_1 with Failure.
        Tap(t);
        bool win = In(t, "anim1");
        Assert.True(win || In(t, "anim2"));
        Assert.Null(Playing(L.Introduce));
        Assert.Equal("new_daxiang_CL_" + (win ? 0 : 1), Playing(L.Other1));
        Assert.Equal("new_daxiang_yinxiao", Playing(L.BG));
        Assert.Equal(win ? "Success" : "Failure", Playing(L.Other2));
        Lost(t);
        Assert.True(In(t, "anim0"));
        Assert.False(On<daxiang>(t));
    }

    [Fact]
    public void Crocodile()
    {
        var t = Open(typeof(AR_eyu), "new_eyu");
        Assert.False(Has("new_eyu_texiao") || Playing(L.BG) != null); // no kick yet
        Tap(t);
        Assert.False(Next(t)); // its SetBool stays off
        // Because the tap sets nothing, the test plays anim0 itself and then moves the ball onto
        // the goal to raise the score.
        Anim(t).Play("anim0"); // the controller's own kick
        Meet(t, "zuqiu", "qiumen");
        Assert.True(Has("new_eyu_texiao"));
        Assert.Equal("Success", Playing(L.Name));
        Assert.Equal("new_eyu_yinxiao", Playing(L.BG));
        Lost(t);
        // After the loss this page leaves its animator in anim2, not New State.
        Assert.True(In(t, "anim2"));
        Assert.False(Has("new_eyu_texiao"));
    }

    [Theory]
    [InlineData("new_hema", "anim0", "Success", "new_hema_CL_0")]
    [InlineData("new_huanxiong", "anim1", "Failure", "new_huanxiong_CL_0")]
    public void HippoAndRaccoon(string page, string state, string result, string line)
    {
        var t = Open(page == "new_hema" ? typeof(AR_hema) : typeof(AR_huanxiong), page);
        if (page == "new_huanxiong") Assert.Equal(line, Playing(L.Other1)); // said on show
        // Each data row pairs a state with its outcome: hema's anim0 scores, and huanxiong's anim1
        // misses.
        Anim(t).Play(state);
        Host.Run(0.7f); // inside the hit window of the state
        Assert.Equal(result, Playing(L.Name));
        Assert.Equal(line, Playing(L.Other1));
        if (page == "new_hema")
        {
            // Both clips must end first so the miss that follows starts on silent layers.
            Assert.True(Host.RunUntil(() => Playing(L.Name) == null && Playing(L.Other1) == null, 10f));
            Anim(t).Play("anim1");
            Meet(t, "zuqiu", "qiumen"); // the ball reaches the goal in the miss
            Assert.True(Playing(L.Name) == "Failure" && Playing(L.Other1) == "new_hema_CL_1");
        }
        Lost(t);
        Assert.True(In(t, page == "new_hema" ? "New State" : state)); // the raccoon hooks no loss
    }

    [Fact]
    public void Squirrel()
    {
        var t = Open(typeof(AR_songshu), "new_songshu");
        Tap(t);
        // Only the anim0 branch says a line on Other1.
        bool a0 = In(t, "anim0");
        Assert.True(a0 || In(t, "anim1"));
        Host.Run(0.7f);
        Assert.Equal(a0 ? "Success" : "Failure", Playing(L.Name));
        if (a0) Assert.Equal("new_songshu_CL", Playing(L.Other1));
        Lost(t);
        Assert.True(In(t, "New State"));
        Assert.False(On<songshu_new>(t));
    }

    [Fact]
    public void Pelican()
    {
        // Trigg_Bool is static, so a value left by an earlier run is cleared before the page
        // opens.
        tihu_collider.Trigg_Bool = false;
        var t = Open(typeof(AR_tihu), "new_tihu");
        GameObject up = Part(t, "tihu_Up"), stone = Part(t, "new_stone");
        Assert.True(In(up, "anim1"));
        Assert.False(Anim(up).GetBool("zhuangchuan") || tihu_collider.Trigg_Bool); // the stone is not in the boat yet
        Host.Run(1f);
        Tap(t);
        // The tap picks one of two bools. huachuan_Loop also sets the stone's Stone bool and says
        // CL_1, while huachuan says CL_0.
        bool loop = Anim(up).GetBool("huachuan_Loop");
        Assert.True(loop || Anim(up).GetBool("huachuan"));
        Assert.Equal(loop, Anim(stone).GetBool("Stone"));
        Assert.Equal("new_tihu_CL_" + (loop ? 1 : 0), Playing(L.Other1));
        Meet(t, "new_stone", "tihu_coli"); // the stone reaches the boat
        Assert.True(Anim(up).GetBool("zhuangchuan") && tihu_collider.Trigg_Bool);
        up.GetComponent<tihu_new>().texiao_show(); // the clip's event at the splash
        Host.Run(0.15f);
        Assert.True(Has("new_tihu_texiao"));
        Assert.Equal("new_tihu_shui", Playing(L.BG));
        // 5.1 s shows that the splash is not removed by time alone.
        Host.Run(5.1f);
        Assert.True(Has("new_tihu_texiao")); // the splash stays with its loop until the page removes it
        Lost(t);
        Assert.True(In(up, "New State"));
        Assert.False(On<tihu_new>(t) || Has("new_tihu_texiao") || tihu_collider.Trigg_Bool);
        // Second round: found again with the splash raised, then the object holding tihu_new is
        // destroyed. Two frames let its cleanup remove the effect and stop BG.
        PageHost.Found(t);
        up.GetComponent<tihu_new>().texiao_show();
        Host.Run(0.15f);
        UnityEngine.Object.Destroy(up); // the model goes while the splash and its loop are on
        Host.Frame(2);
        Assert.False(Has("new_tihu_texiao") || Playing(L.BG) != null);
    }

    [Fact]
    public void PelicanOlderScript()
    {
        var t = Open(typeof(AR_tihu), "new_tihu");
        GameObject up = Part(t, "tihu_Up"), rock = Part(t, "cg568.com");
        Vector3 home = rock.transform.position;
        rock.AddComponent<tihu>(); // the older model's stone script
        Host.Run(0.2f);
        Assert.Equal("new_tihu_shui", Playing(L.Other2));
        // Each try waits 2.2 s for the last tap's animation, and 20 tries bound the random pick.
        for (int i = 0; i < 20; i++) { Host.Run(2.2f); Tap(t); if (In(up, "anim1")) break; } // until it throws the stone
        Assert.True(In(up, "anim1"));
        Assert.True(Host.RunUntil(() => In(up, "anim2"), 5f)); // the stone reached the boat
        // A fixed seed makes the random choices after this point repeat from run to run.
        UnityEngine.Random.InitState(1);
        PageHost.Lost(t); Host.Run(4f); Tap(t);                 // a tap while the page is away
        PageHost.Found(t); Host.Run(1.1f); Tap(t);              // a tap on the stone in the boat puts it back
        Assert.Equal(home, rock.transform.position);
    }

    [Fact]
    public void Octopus()
    {
        var t = Open(typeof(AR_zhangyu), "new_zhangyu");
        Assert.True(AR_Show.haoZhu_Image.activeSelf);
        Tap(t);
        // Texiao is static on zhangyu, and the tap places it at (1, 0, 0) in world space.
        Assert.Equal(new Vector3(1, 0, 0), zhangyu.Texiao.transform.position);
        Assert.Equal("new_zhangyu_yinxiao", Playing(L.Introduce));
        // 3.2 s lets the result clip start on Other1.
        Host.Run(3.2f);
        Assert.Contains(Playing(L.Other1), new[] { "Success", "Failure" });
        Lost(t);
        Assert.False(Has("new_zhangyu_texiao") || AR_Show.haoZhu_Image.activeSelf || On<zhangyu>(t));
    }

    [Theory]
    [InlineData("new_haixiang")]
    [InlineData("new_daishu")]
    public void WalrusAndKangaroo(string page)
    {
        bool walrus = page == "new_haixiang";
        var t = Open(walrus ? typeof(AR_haixiang) : typeof(AR_daishu), page);
        Assert.Equal("new_success_jiayou", Playing(L.Other2));
        // The tap sets next and it is cleared within two frames, so the animator sees one pulse.
        PageHost.TapModel(t);
        Assert.True(Next(t));
        Host.Frame(2);
        Assert.False(Next(t));
        Anim(t).Play("anim1");
        Lost(t);
        Assert.Equal(walrus, In(t, "New State")); // only the walrus page resets its animation
        Assert.False(walrus ? On<haixiang>(t) : On<daishu>(t));
    }

    [Fact]
    public void TortoiseRace()
    {
        var t = Open(typeof(AR_wugui), "new_wugui");
        var run = PageHost.Model(t).transform.Find("paodao(Clone)").GetComponent<paodao>();
        Assert.True(In(t, "anim0"));
        Assert.Equal("new_wugui_CL_0", Playing(L.Other1));
        Assert.True(run.StartG.transform.position.x < 0); // the strips scroll toward the end marker
        Host.Run(2f);
        Tap(t);
        // n selects the position marker, the line and MoveSpeed: 1 gives 0.5 and 0 gives 0.2.
        int n = In(t, "anim1") ? 1 : 0;
        Assert.True(n == 1 || In(t, "anim0"));
        Assert.Equal("new_wugui_CL_" + n, Playing(L.Other1));
        Assert.Equal(Part(t, "wugui_weizhi_" + n).transform.position, Part(t, "wugui_position").transform.position);
        Assert.Equal(n == 1 ? 0.5f : 0.2f, paodao.MoveSpeed);
        // EndG should move by MoveSpeed per second, give or take 0.05. For n = 1 that is a shift
        // of 0.45 to 0.55 over the one second run.
        float x = run.EndG.transform.position.x;
        Host.Run(1f);
        Assert.InRange(x - run.EndG.transform.position.x, paodao.MoveSpeed - 0.05f, paodao.MoveSpeed + 0.05f);
        Lost(t);
        Assert.False(On<wugui_paodao>(t));
        // The loss removes the spawned paodao.
        Assert.Null(PageHost.Model(t).transform.Find("paodao(Clone)"));
        var m = PageHost.Model(t);                          // the script starting on a page seen off the origin
        UnityEngine.Object.Destroy(m.GetComponent<wugui_paodao>());
        m.AddComponent<wugui_paodao>().enabled = false;
        // With a fresh disabled copy of the script and the target at z = 1, the tapped position
        // must still equal its marker.
        t.transform.position = new Vector3(0, 0, 1);
        PageHost.Found(t); Host.Run(2f); Tap(t);
        Assert.Equal(Part(t, "wugui_weizhi_" + (In(t, "anim1") ? 1 : 0)).transform.position, Part(t, "wugui_position").transform.position);
    }

    [Fact]
    public void WolfCooking()
    {
        // Seed 3 fixes the sequence of dishes over the eight rounds.
        UnityEngine.Random.InitState(3);
        var t = Open(typeof(AR_lang), "new_lang");
        GameObject spatula = Part(t, "Rectangle20");
        string[] pots = { "guo0", "guo1", "guo2" }, plates = { "Box004", "Box005", "cg568.com" };
        Assert.True(pots.All(p => !Part(t, p).activeSelf) && !spatula.GetComponent<Renderer>().enabled);
        Assert.Equal("new_lang_yinxiao", Playing(L.Name));
        // Each round waits 2.2 s for the last voice, taps, and finds the single anim state x.
        // After 2.75 s plate x shows and pot x is hidden.
        for (int i = 0; i < 8; i++)
        {
            Host.Run(2.2f);
            Tap(t);
            int x = Enumerable.Range(0, 3).Single(k => In(t, "anim" + k));
            Assert.Equal(new[] { pots[x] }, pots.Where(p => Part(t, p).activeSelf)); // the pot of the dish cooked
            Assert.True(spatula.GetComponent<Renderer>().enabled);
            Assert.Null(Playing(L.Name));
            Assert.Equal("new_lang_yinxiao", Playing(L.BG));
            Assert.Equal("new_lang_CL_" + x, Playing(L.Other1));
            Host.Run(2.75f);
            Assert.True(Part(t, plates[x]).GetComponent<Renderer>().enabled && !Part(t, pots[x]).activeSelf);
        }
        // The second tap lands before the first dish's plate is shown. Losing the page then must
        // hide every plate and leave anim3.
        Host.Run(2.2f);
        Tap(t);
        Host.Run(2.2f);
        Tap(t); // the next dish as soon as the voice ends
        Host.Run(0.6f);
        Assert.True(pots.Any(p => Part(t, p).activeSelf)); // its pot stays until its own plate comes
        Lost(t); // before the plate comes
        Host.Run(3f);
        Assert.True(In(t, "anim3"));
        Assert.False(On<hongtailang>(t) || plates.Any(p => Part(t, p).GetComponent<Renderer>().enabled));
    }

    [Fact]
    public void Donkey()
    {
        var t = Open(typeof(AR_maolv), "new_maolv");
        var pot = Part(t, "lv_Circle001");
        // Texiao is static on AR_maolv and is parented to the pot on show.
        Assert.Equal(pot.transform, AR_maolv.Texiao.transform.parent);
        Assert.Equal("new_maolv_peiyue", Playing(L.BG));
        Assert.Equal("new_maolv_CL", Playing(L.Other1));
        Host.Run(3f);
        Tap(t);
        // The tap adds a second effect under the pot, turned 90 degrees about x.
        Assert.Equal(2, pot.transform.childCount);
        Assert.True(Vector3.Distance(new Vector3(90, 0, 0), AR_maolv.Texiao.transform.localEulerAngles) < 0.01f);
        Assert.Equal("new_maolv_peiyue", Playing(L.BG));
        Lost(t);
        // The loss clears the static Texiao, but the tap's effect under the pot lasts until its
        // own timer ends.
        Assert.True(AR_maolv.Texiao == null && In(t, "New State") && !On<maolv>(t));
        Host.Run(5.1f);
        Assert.Equal(0, pot.transform.childCount); // the tap's effect is gone after its Destroy_time
    }

    [Fact]
    public void Bear()
    {
        var t = Open(typeof(AR_xiongda), "new_xiongda");
        var sign = Part(t, "Xiong_Rectangle002");
        Assert.True(In(t, "anim0"));
        Assert.Equal("new_xiongda_CL", Playing(L.Other1));
        Assert.False(sign.activeSelf || Playing(L.BG) != null); // no contact yet
        // The paw on the spot shows the sign and parents the effect to Bip001. xiong_Old on the
        // same spot hides the sign again.
        Meet(t, "Bip001", "xiong_texiao"); // the paw reaches the spot
        Assert.Equal(Part(t, "Bip001").transform, ElleDor_XiongDa_texiao.Texiao.transform.parent);
        Assert.True(sign.activeSelf);
        Assert.Equal("new_xiongda_yinxiao", Playing(L.BG));
        Meet(t, "xiong_Old", "xiong_texiao");
        Assert.False(sign.activeSelf);
        Host.Run(2f);
        Tap(t);
        Assert.Equal("new_xiongda_CL", Playing(L.Other1));
        Lost(t);
        Assert.True(ElleDor_XiongDa_texiao.Texiao == null && In(t, "New State"));
        Assert.False(On<xiongda_new>(t) || On<ElleDor_XiongDa_texiao>(t));
    }

    [Fact]
    public void Rabbit()
    {
        var t = Open(typeof(AR_tuzi), "new_tuzi");
        Assert.Equal("new_tuzi_CL_0", Playing(L.Other1));
        Assert.False(Has("tuZi_texiao_On") || Has("tuZi_texiao_Off")); // no switch touched yet
        Host.Run(2f);
        // Both switches meet the same part: tuzi_on raises the On effect and line CL_1, and
        // tuzi_off takes the effect and says CL_2.
        Meet(t, "tuzi_on", "AM130_005_004");
        Assert.True(Has("tuZi_texiao_On"));
        Assert.Equal("new_tuzi_CL_1", Playing(L.Other1));
        Host.Run(2f);
        Meet(t, "tuzi_off", "AM130_005_004");
        Assert.Equal(Part(t, "tuzi_off").transform, ElleDor_texiao.texiao.transform.parent);
        Assert.Equal("new_tuzi_CL_2", Playing(L.Other1));
        Host.Run(2f);
        Tap(t);
        Assert.False(Next(t)); // its SetBool stays off
        Lost(t);
        Assert.True(In(t, "New State"));
    }

    [Fact]
    public void Pig()
    {
        var t = Open(typeof(AR_zhu), "new_zhu");
        Assert.Equal("new_zhu_CL", Playing(L.Other1));
        Assert.False(Has("zhU_texiao") || Has("new_zhu_texiao")); // the snout has not reached the spot
        // One contact raises both effects.
        Meet(t, "zhu_bizi", "zhu_texiao");
        Assert.True(Has("zhU_texiao") && Has("new_zhu_texiao"));
        Host.Run(2f);
        Tap(t);
        Assert.True(In(t, "anim0") || In(t, "anim2"));
        Lost(t);
        Assert.True(In(t, "New State") && !Has("zhU_texiao") && !On<zhu_new>(t));
    }

    [Fact]
    public void Kitten()
    {
        var t = Open(typeof(AR_xiaomao), "new_xiaomao");
        Assert.Equal("new_xiaomao_CL_0", Playing(L.Name));
        Assert.False(Has("new_xiaomao_texiao")); // the paw has not reached the spot
        // The tap pulses next for one frame and moves the voice from Name to Other1.
        PageHost.TapModel(t);
        Assert.True(Next(t));
        Host.Run(0.15f);
        Assert.False(Next(t));
        Assert.Equal("new_xiaomao_CL_1", Playing(L.Other1));
        Assert.Null(Playing(L.Name));
        Meet(t, "mao_zhua", "mao_texiao");
        Assert.True(Has("new_xiaomao_texiao"));
        Anim(t).Play("anim1");
        Lost(t);
        Assert.True(In(t, "New State") && !On<xiaomao>(t));
    }

    [Fact]
    public void Antelope()
    {
        var t = Open(typeof(AR_lingyang), "new_lingyang");
        var qian = Part(t, "qian");
        Assert.True(In(t, "anim0"));
        Assert.Equal("new_lingyang_yinxiao", Playing(L.BG));
        // The coin starts scaled near zero, and 4.1 s after the tap it reaches (0.05, 0.01, 0.6).
        Assert.True(qian.transform.localScale.x < 0.001f);
        Host.Run(1.2f); // the sound ends, then the coin line
        Assert.True(Has("new_lingyang_texiao") && AR_Show.lingyang_Texture.activeSelf);
        Assert.StartsWith("new_lingyang_CL_", Playing(L.Other1));
        Host.Run(2f);
        PageHost.TapModel(t);
        Assert.True(Next(t));
        // The texture hides on the tap and returns once the coin has grown.
        Assert.False(AR_Show.lingyang_Texture.activeSelf);
        Host.Run(4.1f);
        Assert.Equal(new Vector3(0.05f, 0.01f, 0.6f), qian.transform.localScale);
        Assert.True(AR_Show.lingyang_Texture.activeSelf);
        Lost(t);
        Assert.False(AR_Show.lingyang_Texture.activeSelf || On<lingyang>(t));
        Assert.True(In(t, "New State"));
    }

    [Fact]
    public void AntelopeNewScripts()
    {
        var t = Open(typeof(new_AR_lingyang), "new_lingyang");
        var coins = PageHost.Model(t).GetComponent<new_lingyang>();
        Assert.True(In(t, "anim0"));
        Assert.Equal("new_lingyang_yinxiao", Playing(L.BG));
        Host.Run(1f);
        coins.Event_frame(); // the clip's end event
        Host.Run(0.15f);
        string line = Playing(L.Other1);
        Assert.StartsWith("new_lingyang_CL_", line);
        // The sprite name is zhuqian plus the line's last character, so a line ending CL_2 must
        // show zhuqian2.
        Assert.Equal("zhuqian" + line[^1], AR_Show.lingyang_Texture.GetComponent<Image>().sprite.name);
        Assert.True(coins.qian.activeSelf && Has("new_lingyang_texiao"));
        coins.Start_frame(); // the clip's start event
        Assert.False(coins.qian.activeSelf || AR_Show.lingyang_Texture.activeSelf);
        Lost(t);
        Assert.False(AR_Show.lingyang_Texture.activeSelf || Has("new_lingyang_texiao"));
        Assert.True(In(t, "New State"));
    }

    [Fact]
    public void Lizard()
    {
        var t = Open(typeof(AR_xiyi), "new_xiyi");
        // Three marker spots, each tied to a state: the tap's anim x moves the mascot onto p[x].
        var p = Enumerable.Range(0, 3).Select(i => Part(t, "xiyi_position" + i).transform.position).ToArray();
        GameObject mascot = Part(t, "xiyi_new"), skin = Part(t, "Object004");
        Assert.Equal(3, p.Distinct().Count()); // three spots apart
        Assert.Equal(p[0], mascot.transform.position);
        Assert.True(skin.GetComponent<Renderer>().material.mainTexture?.name != "xianrenzhang" && Playing(L.Other1) == null); // no prop met at show
        Assert.True(On<xiyi>(t));
        Tap(t);
        int x = Enumerable.Range(0, 3).Single(k => In(t, "anim" + k));
        Assert.Equal(p[x], mascot.transform.position);
        Host.Run(0.7f);
        Assert.Equal("new_xiyi_yinxiao", Playing(L.BG));
        Texture tex = skin.GetComponent<Renderer>().material.mainTexture;
        if (x == 1) Assert.True(tex.name == "shadi" && Playing(L.Other1) == "new_xiyi_CL_2");
        if (x == 2) Assert.True(tex.name == "shitou" && Playing(L.Other1) == "new_xiyi_CL_0"); // met the stone
        // Ready means no voice on Other1 and the current state past its first full loop
        // (normalizedTime above 1).
        Func<bool> ready = () => Playing(L.Other1) == null && Anim(t).GetCurrentAnimatorStateInfo(0).normalizedTime > 1;
        // In anim0 nothing is met, so the test waits, taps again and checks the jump after that.
        if (x == 0) { Assert.True(Host.RunUntil(ready, 10f)); Tap(t); Host.Run(0.7f); } // the next jump meets a prop
        Assert.NotEqual("Object004", skin.GetComponent<Renderer>().material.mainTexture.name);
        Assert.True(Host.RunUntil(ready, 10f));
        PageHost.TapModel(t);
        Assert.Equal("Object004", skin.GetComponent<Renderer>().material.mainTexture.name); // the jump after a prop: its own skin again
        Lost(t);
        Assert.False(On<xiyi_add>(t) || On<xiyi>(t));
    }

    [Fact]
    public void Porcupine()
    {
        var t = Open(typeof(AR_haozhu), "new_haozhu");
        Assert.True(AR_Show.haoZhu_Image.activeSelf);
        Tap(t);
        Assert.Equal("new_haozhu_yinxiao", Playing(L.BG));
        Host.Run(0.8f);
        Assert.False(Next(t));
        var quill = GameObject.Find("ci(Clone)");
        Assert.True(Vector3.Distance(new Vector3(1.5f, 0, 0), quill.transform.position) < 0.01f); // at the board
        string result = Playing(L.Other2);
        Assert.Contains(result, new[] { "Success", "Failure" });
        // Sprite names are numbers. Failure goes with 6 or below, so sprite 7 means Success.
        Assert.Equal(result == "Failure", int.Parse(AR_Show.haoZhu_Image.GetComponent<Image>().sprite.name) <= 6);
        Host.Run(3.5f);
        // Unity's == reports destroyed objects as null, so the quill has been removed within 3.5
        // s.
        Assert.True(quill == null);
        Lost(t);
        Assert.False(AR_Show.haoZhu_Image.activeSelf || On<haozhu>(t));
        Assert.True(In(t, "New State"));
    }

    [Fact]
    public void MonkeyBowls()
    {
        var t = Open(typeof(AR_houzi), "new_houzi");
        GameObject peach = Part(t, "taozi_new"), bowl0 = Part(t, "Wan01Bone004"), bowl1 = Part(t, "Wan02Bone003");
        Assert.Equal("new_houzi_CL_0", Playing(L.Other1));
        Host.Run(2f);
        // Playing anim0 hides the peach and shows polySurface12 during the shuffle. A second later
        // the peach sits under bowl 0.
        Anim(t).Play("anim0"); // a shuffle, once the narration is over
        Host.Frame();
        Assert.True(!peach.activeSelf && Part(t, "polySurface12").GetComponent<Renderer>().enabled);
        Host.Run(1f);
        Assert.True(peach.activeSelf && peach.transform.position == bowl0.transform.position); // under bowl 0
        Assert.False(Part(t, "polySurface12").GetComponent<Renderer>().enabled);
        Tap(t, Part(t, "Object004")); // an empty bowl
        Assert.Equal("new_houzi_CL_2", Playing(L.Other1));
        Host.Run(1f);
        // Tapping Object004 lifts bowl 1 to about 300 degrees about x, while bowl 0 stays at 0.
        Assert.True(bowl1.transform.localEulerAngles.x is > 299f and < 301f && bowl0.transform.localEulerAngles.x == 0); // only that bowl lifts
        Host.Run(1.2f);
        // Screen point (5, 5) misses the bowls.
        Host.ClickMouse(new Vector3(5, 5, 0)); // a tap beside the bowls puts them back
        Host.Frame();
        Assert.True(Next(t));
        Host.Run(1.5f);
        Assert.Equal("new_houzi_CL_0", Playing(L.Other1));
        // DeltaAngle maps 359.5 and 0.5 near zero, so the check holds on either side of 0.
        Assert.True(Mathf.DeltaAngle(0, bowl1.transform.localEulerAngles.x) is > -1f and < 1f);
        Lost(t);
        Assert.False(On<houzi>(t) || peach.activeSelf);
    }
}
