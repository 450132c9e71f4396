/*
 * Drives the AR level's page scripts for targets J34 to J50 in a hosted Unity scene. Each test
 * builds a page, marks its target found, taps it, loses it, and checks audio layers, animator
 * states and spawned effects at each step. The constructor resets the shared static state the
 * pages read before each test: AudioMgr layers 0 to 4, the found-page name fields and the VR flag.
 * It then builds the concert parent, the level's script object and the scale buttons. Page builds
 * a target, attaches scripts, waits for its model, moves it into its concert slot if one exists,
 * and lets two frames pass before the test acts.
 */
using System;
using System.Linq;
using ALDEDOR;
using RalmeVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using L = AudioMgr.MusicLayer;

/// <summary>What AR_Show.Update does each frame outside VR: the found target names the page for the music calls.</summary>
public class PageNaming : MonoBehaviour
{
    /// <summary>
    /// Runs every frame, so the static name, object and VR clone fields follow whichever target
    /// DIYTrackerHandle reports as found; while nothing is found it returns early and the fields
    /// keep the last found page's values.
    /// </summary>
    void Update()
    {
        var f = DIYTrackerHandle.CurrentFound;
        if (f == null) return;
        music_manager_elledor_new.curren_or_last_name = f.gameObject.name;
        music_manager_elledor_new.curren_or_last_gameobject = music_manager_elledor_new.VR_Clone_GameObject = f.gameObject;
    }
}

/// <summary>Lets a test look at the scene in LateUpdate.</summary>
public class LateProbe : MonoBehaviour
{
    /// <summary>
    /// Static so a test can set the check before the probe exists; LateUpdate runs after every
    /// Update of the frame, so the probe sees the state Update calls left, even if a later callback
    /// restores it.
    /// </summary>
    public static Action Act;
    /// <summary>
    /// With no action set the probe does nothing.
    /// </summary>
    void LateUpdate() => Act?.Invoke();
}

/// <summary>The pages J34-J50: each page's target as the AR_Show level holds it, found, shown, tapped, lost.</summary>
public class Pages2Tests : TestHost
{
    /// <summary>
    /// Space-separated names of the 11 concert targets; the constructor makes one empty slot per
    /// name under YinYueHui, and Page replaces a slot with the real target of the same name.
    /// </summary>
    const string Concert = "new_kongque new_huli new_maotouying new_konglong new_banma new_laohu new_shizi new_xingxing new_xiniu new_xiongmao new_changjinglu";
    /// <summary>
    /// Parent of the concert slots, kept so Page can look a slot up by page name.
    /// </summary>
    readonly Transform concert;

    // The AR_Show level's parts the pages use: music_load, Glob_Showed with "YinYueHui" (the 11 concert
    // targets), the naming of the found page, the scale buttons Move1 hooks.
    public Pages2Tests()
    {
        // Clearing every layer stops a clip left playing by an earlier test from satisfying a Clip
        // assertion in this one.
        for (int i = 0; i < 5; i++) AudioMgr.Inst.ClearLayer((L)i);
        music_manager_elledor_new.EL_or_CL = music_manager_elledor_new.curren_or_last_name = "";
        // Reset here so a VR setting from another test cannot carry over into the naming path.
        AR_Show.VR_Manager = false;
        PageHost.StartAR();
        concert = new GameObject("YinYueHui").transform;
        foreach (var n in Concert.Split(' ')) Make(n, concert);
        // One object carries music_load, Glob_Showed and PageNaming, so music loading, the concert
        // check and found-page naming all run from the first frame.
        Make("script", null, typeof(music_load), typeof(Glob_Showed), typeof(PageNaming));
        AR_Show.add_button = Make("Scale_add"); AR_Show.decrease_button = Make("Scale_decrease");
    }

    // The page's target with its page script (and the scene's other scripts on it); a concert page sits
    // under "YinYueHui" in its slot, music_manager on its "_1" child where the page has taps for music.
    GameObject Page(string page, bool music, params Type[] scripts)
    {
        var t = PageHost.Build(page);
        // Scripts go on the target itself, not on its model.
        foreach (var s in scripts) t.AddComponent(s);
        if (music) t.transform.GetChild(0).gameObject.AddComponent<music_manager>();
        // Waits, with a 5 s limit, until the model is under the target; the tests' later
        // PageHost.Model calls rely on it being there.
        Host.RunUntil(() => PageHost.Model(t) != null, 5f);
        // Only concert pages find a slot here; for other pages slot is null and the target stays
        // at the root.
        var slot = concert.Find(page);
        if (slot != null)
        {
            // The slot is unparented before Destroy because Destroy takes effect only at the end
            // of the frame, and until then a Find under concert would still return the placeholder
            // beside the real target.
            slot.SetParent(null); UnityEngine.Object.Destroy(slot.gameObject);
            t.transform.SetParent(concert);
        }
        // Two frames let the added scripts run Awake and Start and see the target's final parent
        // before the test acts.
        Host.Frame(2);
        return t;
    }

    GameObject Page<T>(string page) => Page(page, false, typeof(T));

    /// <summary>
    /// Looks a part up by name below the target, so tests can reach bones and sub-objects without
    /// knowing their paths.
    /// </summary>
    static GameObject Part(GameObject t, string name) => new BTFind(t.transform).FindByName(name).gameObject;
    /// <summary>
    /// Includes inactive children, so the first Animator found may sit on a hidden object.
    /// </summary>
    static Animator An(GameObject o) => o.GetComponentInChildren<Animator>(true);
    /// <summary>
    /// Checks layer 0's current state only, so during a cross-fade it still reports the state being
    /// left.
    /// </summary>
    static bool In(GameObject o, string state) => An(o).GetCurrentAnimatorStateInfo(0).IsName(state);
    /// <summary>
    /// Reads the clip from the AudioSource whose index equals the layer number, so it relies on
    /// AudioMgr keeping one source per layer in enum order; a silent layer gives null, which the
    /// tests use to assert that a layer was stopped.
    /// </summary>
    static string Clip(L l) => AudioMgr.Inst.IsPlaying(l) ? AudioMgr.Inst.GetComponents<AudioSource>()[(int)l].clip.name : null;
    /// <summary>
    /// GameObject.Find sees only active objects, so a null result also covers an effect that was
    /// deactivated rather than destroyed.
    /// </summary>
    static GameObject Find(string n) => GameObject.Find(n);
    static void Tap(GameObject t, GameObject part = null) => PageHost.TapModel(t, part);
    /// <summary>
    /// Puts a on b's position and lets one frame pass, so the page scripts' next Update sees the
    /// two parts together; tests use it where an animation would bring them together.
    /// </summary>
    static void Meet(GameObject a, GameObject b) { a.transform.position = b.transform.position; Host.Frame(); }
    /// <summary>
    /// Each test ends here, so an exception thrown inside a page script fails the test even when
    /// every assertion passed.
    /// </summary>
    static void NoErrors() => Assert.Empty(Host.Exceptions);

    [Fact]
    public void J34_Peacock()
    {
        var t = Page("new_kongque", true, typeof(AR_kongque));
        var m = PageHost.Model(t);
        // SetBool on the model stays off until the target is found.
        Assert.False(m.GetComponent<SetBool>().enabled);
        PageHost.Found(t, 1.7f);
        // Finding the page starts clip 0 of its numbered background clips and spawns its effect.
        Assert.Equal("new_kongque_peiyue_0", Clip(L.BG));
        Assert.NotNull(Find("new_kongque_texiao(Clone)"));
        Host.Run(3f);
        Tap(t);
        Host.Run(0.2f);
        // After the tap the clip may be any numbered peiyue clip, so only the prefix is checked.
        Assert.StartsWith("new_kongque_peiyue_", Clip(L.BG));
        Assert.NotNull(music_manager.TeXiao);
        Assert.False(An(m).GetBool("next"));
        Host.Run(5.1f);
        // Unity's == treats a destroyed object as null, while Assert.Null checks the C# reference,
        // which still points to the destroyed object; this is why destroyed effects are tested
        // with == null throughout.
        Assert.True(music_manager.TeXiao == null);              // the tap's effect is gone after its Destroy_time
        PageHost.Lost(t);
        // Losing the target stops the BG layer and takes the tap's effect with it.
        Assert.Null(Clip(L.BG));
        Assert.True(music_manager.TeXiao == null);
        // Loss returns the model's local scale to 0.1, compared to 3 decimal places.
        Assert.Equal(0.1f, m.transform.localScale.x, 3);
        NoErrors();
    }

    [Fact]
    public void J35_Fox()
    {
        var t = Page("new_huli", true, typeof(AR_huli));
        var m = PageHost.Model(t);
        PageHost.Found(t, 1.7f);
        Assert.Equal("new_huli_peiyue_0", Clip(L.BG));
        Assert.Null(Find("new_huli_texiao(Clone)"));            // the fox has music, no effect
        Host.Run(3f);
        Tap(t);
        Host.Run(0.2f);
        Assert.StartsWith("new_huli_peiyue_", Clip(L.BG));
        // Cross-fading to anim0 first makes the return to New State on loss a real change, not the
        // state the model already held.
        An(m).CrossFade("anim0", 0);
        PageHost.Lost(t);
        Assert.True(In(m, "New State"));
        NoErrors();
    }

    [Fact]
    public void J36_Dinosaur()
    {
        var t = Page<AR_konglong>("new_konglong");
        var ks = Part(t, "KongLong_scripts");
        // The four konglong_pos points are read before Found; the scripts object must stand on one
        // of them afterwards, with the effect at the same spot.
        var points = Enumerable.Range(0, 4).Select(i => Part(t, "konglong_pos" + i).transform.position).ToList();
        PageHost.Found(t, 1.7f);
        Assert.Equal("new_konglong_peiyue", Clip(L.BG));
        Assert.NotNull(konglong_new.TeXiao);
        Assert.Contains(ks.transform.position, points);
        Assert.Equal(ks.transform.position, konglong_new.TeXiao.transform.position);
        Host.Run(15f);                                          // the run of three points is over
        Tap(t);
        // next is set at once by the tap and cleared within 0.2 s, so the tap sends a short pulse
        // rather than holding the bool.
        Assert.True(An(ks).GetBool("next"));
        Host.Run(0.2f);
        Assert.False(An(ks).GetBool("next"));
        var fx = konglong_new.TeXiao; Host.Run(5.1f);
        Assert.True(fx == null && konglong_new.TeXiao != null); // the tap's effect is gone after its Destroy_time, the next spot has its own
        PageHost.Lost(t);
        // Loss disables konglong_new and removes its current effect.
        Assert.False(ks.GetComponent<konglong_new>().enabled);
        Assert.True(konglong_new.TeXiao == null);
        NoErrors();
    }

    [Fact]
    public void J36_DinosaurNew()
    {
        var t = Page<AR_konglong_new>("new_konglong");
        var m = PageHost.Model(t);
        var kt = m.GetComponent<kong_test>();
        // kong_test is enabled only while the target is found: off before Found, on after it, off
        // again after Lost.
        Assert.False(kt.enabled);
        PageHost.Found(t, 1.7f);
        Assert.True(kt.enabled);
        Assert.True(An(m).GetBool("konglong"));
        Assert.Equal("new_konglong_peiyue", Clip(L.BG));
        kt.Texiao_pro();                                        // the animation event
        // The effect comes from Instantiate, hence the "(Clone)" suffix on the prefab name.
        Assert.Equal("new_konglong_texiao(Clone)", kong_test.TeXiao.name);
        Host.Run(3f);
        // Clears the trigger that finding set, so the GetBool after the tap proves the tap set it
        // again.
        An(m).ResetTrigger("konglong");
        Tap(t); Host.Frame();                                   // the mouse comes up
        Assert.True(An(m).GetBool("konglong"));
        Host.Run(0.2f);
        // The same clip follows the tap, because this page has a single unnumbered peiyue clip.
        Assert.Equal("new_konglong_peiyue", Clip(L.BG));
        PageHost.Lost(t);
        Assert.False(kt.enabled);
        Assert.True(kong_test.TeXiao == null);
        NoErrors();
    }

    [Fact]
    public void J36_KonglOng()
    {
        // Uses a bare target without a page script, since KonglOng runs on its own; Pos1 to Pos4
        // sit at x 1 to 4, so the final x shows which spot the model reached.
        var t = PageHost.Target("new_konglong");
        var m = PageHost.Model(t);
        for (int i = 1; i <= 4; i++) Make("Pos" + i).transform.position = new Vector3(i, 0, 0);
        m.AddComponent<KonglOng>();
        PageHost.Found(t);
        for (int i = 0; i < 3; i++) { Tap(t); Host.Frame(); }
        // Right after the taps, the effect stands at the model's position.
        Assert.Equal(m.transform.position, KonglOng.TeXiao.transform.position);
        var first = KonglOng.TeXiao;
        Host.Run(5.1f);                                         // the dinosaur moved to a spot, with a new effect
        Assert.True(first == null && KonglOng.TeXiao != null); // the tap's effect is gone after its Destroy_time
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Destroy_dexiao>()); // one move for three taps
        // x must equal one of the four Pos values, so the model ended on a spot and did not stop
        // on its way to one.
        Assert.Contains(m.transform.position.x, new[] { 1f, 2f, 3f, 4f });
        NoErrors();
    }

    [Fact]
    public void J37_Owl()
    {
        var t = Page<AR_maotouying>("new_maotouying");
        var m = PageHost.Model(t);
        GameObject owl = Part(t, "maoTouYing_model"), mover = Part(t, "To_move");
        PageHost.Found(t);
        Assert.Equal("new_maotouying_peiyue", Clip(L.BG));
        // Finding sets both the owl's maotouying bool and the mover's move bool, and enables
        // maotouying_new on the model.
        Assert.True(An(owl).GetBool("maotouying"));
        Assert.True(An(mover).GetBool("move"));
        Assert.True(m.GetComponent<maotouying_new>().enabled);
        Meet(mover, Part(t, "shu"));                            // the mover reaches the tree
        // Once the mover reaches the tree, the effect is parented to the mover, so it travels with
        // it.
        Assert.Equal(mover.transform, maoTouYing_texiao.Texiao.transform.parent);
        Host.Run(3f);
        // Cleared so the GetBool after the tap shows the tap set the trigger again.
        An(owl).ResetTrigger("maotouying");
        Tap(t);
        Assert.True(An(owl).GetBool("maotouying"));
        Host.Run(0.2f);
        Assert.Equal("new_maotouying_peiyue", Clip(L.BG));
        PageHost.Lost(t);
        Assert.False(m.GetComponent<maotouying_new>().enabled);
        // Loss disables maotouying_new, removes the effect and silences BG.
        Assert.True(maoTouYing_texiao.Texiao == null);
        Assert.Null(Clip(L.BG));
        NoErrors();
    }

    [Fact]
    public void J38_KungFuDog()
    {
        var t = Page<AR_gongfugou>("new_gongfugou");
        var m = PageHost.Model(t);
        PageHost.Found(t);
        // Finding starts the CL clip on the Other1 layer at once.
        Assert.Equal("new_gongfugou_CL", Clip(L.Other1));
        Meet(Part(t, "Bip001 R Hand"), Part(t, "gou_Box001"));  // the punch lands
        // The effect appears in the same frame the hand meets the box, made from the _one prefab.
        Assert.Equal("gou_texiao_one(Clone)", gou_texiao.Texiao.name);
        Host.Run(0.2f);
        // The punch's sound reaches BG within 0.2 s.
        Assert.Equal("new_gongfugou_yinxiao", Clip(L.BG));
        Host.Run(2f);
        Tap(t);
        // The tap leaves the model in either anim0 or anim1, and the test accepts both.
        Assert.True(In(m, "anim0") || In(m, "anim1"));
        PageHost.Lost(t);
        Assert.True(In(m, "New State"));
        Assert.False(m.GetComponent<gongfugou_new>().enabled);
        // Loss also returns the model to New State and disables gongfugou_new.
        Assert.True(gou_texiao.Texiao == null);                 // the dog's effect goes with the page
        NoErrors();
    }

    [Fact]
    public void J39_Caravan()
    {
        var t = Page<AR_dapengche>("new_dapengche");
        var m = PageHost.Model(t);
        var wagon = Part(t, "D_dapengche");
        var old = Make("wagon", null, typeof(Animator)).AddComponent<daPengChe>();   // the older script, wired to the page
        // Both fields are wired by hand to the page's DrawBehaviour and DIYTrackerHandle, so
        // daPengChe follows the same found and lost events as the page.
        old.draw = t.GetComponent<DrawBehaviour>(); old.diy = t.GetComponent<DIYTrackerHandle>();
        // A free shizi object with an Animator; the tap and the loss change its state too, as the
        // asserts after them show.
        var lion = Make("shizi", null, typeof(Animator));
        PageHost.Found(t);
        Assert.True(In(wagon, "anim0"));
        Assert.Equal("new_dapengche_CL", Clip(L.Other1));
        Assert.Equal("new_dapengche_peiyue_0", Clip(L.BG));
        Host.Run(3f);
        Tap(t);
        // The tap moves the older wagon script to anim0 and the lion to shiZi_anim0.
        Assert.True(In(old.gameObject, "anim0") && In(lion, "shiZi_anim0"));
        Host.Run(0.2f);
        Assert.StartsWith("new_dapengche_peiyue_", Clip(L.BG));
        // The tap changes only the BG clip; Other1 keeps playing the CL clip.
        Assert.Equal("new_dapengche_CL", Clip(L.Other1));
        PageHost.Lost(t);
        Assert.True(In(wagon, "New State"));
        Assert.False(m.GetComponent<dapengche_new>().enabled);
        // Loss sends the older wagon to anim2 and the lion to shiZi_anim1, while the page's wagon
        // goes back to New State.
        Assert.True(In(old.gameObject, "anim2") && In(lion, "shiZi_anim1"));
        NoErrors();
    }

    // DZ_Canvas with the win/lose buttons and result images, as AR_Show finds and hides it.
    static GameObject Canvas(string suffix)
    {
        // Names get a suffix: an empty one for the canvas AR_Show uses, "_new" for the one
        // AR_niu_UI drives; the buttons carry Image and Button so they can be both clicked and
        // hidden.
        var dz = Make("DZ_Canvas");
        foreach (var n in new[] { "Win_Button", "Lost_Button" }) Make(n + suffix, dz.transform, typeof(UnityEngine.UI.Image), typeof(Button));
        foreach (var n in new[] { "D_you_win", "D_you_lost" }) Make(n + suffix, dz.transform, typeof(UnityEngine.UI.Image));
        return dz;
    }

    [Fact]
    public void J40_Bullfight()
    {
        AR_Show.DZ_Canvas = Canvas("");
        // The canvas starts hidden, so the first assert shows that finding the page turned it on.
        AR_Show.DZ_Canvas.SetActive(false);
        var t = Page<AR_niu>("new_niu");
        GameObject bull = Part(t, "D_niu"), cowboy = Part(t, "DD_niuzai");
        PageHost.Found(t);
        Assert.True(AR_Show.DZ_Canvas.activeSelf);
        Host.Frame(3);
        Host.Click(Find("Win_Button"));                         // the player bets on the cowboy
        // The bet parents the effect to niu_position, hides the lose button, starts the bull and
        // cowboy acts and turns on the cowboy's collider.
        Assert.Equal(Part(t, "niu_position").transform, niu_niu.Texiao.transform.parent);
        Assert.False(niu_niu.Lost_button.activeSelf);
        Assert.True(In(bull, "anim0") && In(cowboy, "anim2"));
        Assert.True(cowboy.GetComponent<BoxCollider>().enabled);
        Host.Run(0.2f);
        Assert.Equal("new_niu_CL_0", Clip(L.Other2));
        // A fixed seed makes the outcome when the horns reach the cowboy repeat from run to run;
        // seed 1 gives the win here, and seed 2 gives the loss in J40_BullfightNew.
        UnityEngine.Random.InitState(1);
        Meet(Part(t, "Bip001_HeadNub_Niu"), cowboy);            // the horns reach the cowboy
        Assert.True(In(cowboy, "anim3"));                       // he wins
        Host.Run(1f);
        Assert.True(niu_niu.Lost_button.activeSelf);
        Assert.True(niu_niu.You_win.GetComponent<UnityEngine.UI.Image>().enabled);
        var heard = new System.Collections.Generic.List<string>();
        // Watches 150 frames and records each distinct Other2 clip in the order first heard, so
        // the check below proves the win clip followed CL_0 and nothing else played on that layer.
        for (int i = 0; i < 150; i++) { Host.Frame(); if (Clip(L.Other2) is string c && !heard.Contains(c)) heard.Add(c); }
        Assert.Equal(new[] { "new_niu_CL_0", "Success" }, heard);
        Host.ClickMouse(Vector3.zero); Host.Frame();            // a tap while the button is selected: niu_texiao only logs
        // The last log line must be the message niu_texiao writes for a touch over UI.
        Assert.Equal("当前触摸在UI上", Host.Logs.Last());
        PageHost.Lost(t);
        Assert.False(cowboy.GetComponent<niu_niuzai>().enabled);
        // Loss disables niu_niuzai and hides the canvas that finding showed.
        Assert.False(AR_Show.DZ_Canvas.activeSelf);
        NoErrors();
    }

    [Fact]
    public void J40_BullfightNew()
    {
        // AR_niu_UI goes on the "_new" canvas; its static fields are the buttons and images the
        // asserts below read.
        var ui = Canvas("_new").AddComponent<AR_niu_UI>();
        var t = Page<AR_niu_new>("new_niu");
        GameObject bull = Part(t, "D_niu"), cowboy = Part(t, "DD_niuzai");
        // The UI's win button is hidden before the page is found.
        Assert.False(AR_niu_UI.niu_win_Button.activeSelf);
        PageHost.Found(t);
        Assert.True(AR_niu_UI.niu_win_Button.activeSelf && AR_niu_UI.niu_lose_Button.activeSelf);
        // Before a choice the bull is in anim1 and the cowboy in anim2.
        Assert.True(In(bull, "anim1") && In(cowboy, "anim2"));
        ui.niuzai_button();                                     // the scene's button calls it
        Assert.True(In(bull, "anim0"));
        Host.Run(0.2f);
        Assert.Equal("new_niu_CL_0", Clip(L.Other2));
        UnityEngine.Random.InitState(2);
        Meet(Part(t, "Bip001_HeadNub_Niu"), cowboy);
        Assert.True(In(cowboy, "anim4"));                       // he loses
        Assert.True(AR_niu_UI.niu_lose_image.activeSelf);
        // On a loss the cowboy's collider is turned off, and the lose image is shown.
        Assert.False(cowboy.GetComponent<BoxCollider>().enabled);
        PageHost.Lost(t);
        // Loss hides both the win button and the lose image.
        Assert.False(AR_niu_UI.niu_win_Button.activeSelf || AR_niu_UI.niu_lose_image.activeSelf);
        NoErrors();
    }

    [Fact]
    public void J41_Cowboy()
    {
        var t = Page<AR_niuzai>("new_niuzai");
        var m = PageHost.Model(t);
        PageHost.Found(t);
        Assert.True(In(m, "anim0"));
        // The shot's effect is placed at the niuzai_texiao part.
        Assert.Equal(Part(t, "niuzai_texiao").transform.position, niuZai_texiao.Texiao.transform.position);
        Host.Run(1.9f);
        Assert.Equal("new_niuzai_CL_2", Clip(L.BG));            // 2.2 s after the shot
        Host.Run(1.5f);
        Assert.Equal("new_niuzai_CL_0", Clip(L.Other1));
        Host.Run(2f);
        Tap(t);
        // The tap may start either act, so the test remembers which one to pick the clip expected
        // 3.35 s later: CL_0 after anim0, CL_1 after anim1.
        bool shot = In(m, "anim0");
        Assert.True(shot || In(m, "anim1"));
        Host.Run(3.35f);
        Assert.Equal(shot ? "new_niuzai_CL_0" : "new_niuzai_CL_1", Clip(L.Other1));
        PageHost.Lost(t);
        Assert.True(In(m, "New State"));
        // Loss returns the model to New State, disables niuZai_texiao and removes its effect.
        Assert.False(m.GetComponent<niuZai_texiao>().enabled);
        Assert.True(niuZai_texiao.Texiao == null);
        NoErrors();
    }

    [Fact]
    public void J41_WACowboy()
    {
        // Fixes Unity's random state before the cowboy starts, so any random choice it makes
        // repeats from run to run.
        UnityEngine.Random.InitState(14);
        // Built inactive so that SuccesAllTime can be set first; Instantiate copies the public
        // field, so the clone's scripts start with 1 s already in place.
        var proto = Make("cowboy", null, typeof(AudioSource), typeof(AudioSource), typeof(Animator), typeof(WACowboy));
        proto.SetActive(false);
        proto.GetComponent<WACowboy>().SuccesAllTime = 1f;      // the delay the prefab holds
        var cb = UnityEngine.Object.Instantiate(proto);
        cb.SetActive(true);
        Host.Frame(5);
        var an = An(cb);
        Assert.True(an.GetBool("Succes") && !an.GetBool("false") && !an.GetBool("FireGun")); // the success act; the gun waits
        Host.Run(1f);
        // Once SuccesAllTime (1 s) has passed, FireGun is set.
        Assert.True(an.GetBool("FireGun"));
        // A touch in the Began phase is injected as the tap.
        Host.SetTouches(new Touch { phase = TouchPhase.Began });
        Host.Frame(3);
        Assert.True(an.GetBool("Succes") && !an.GetBool("false") && !an.GetBool("FireGun")); // a tap replays from a clean start
        Host.Run(0.5f);
        Host.SetTouches(new Touch { phase = TouchPhase.Began }); // a tap while the gun waits
        Host.Run(1.1f);
        Assert.True(an.GetBool("false") && !an.GetBool("Succes") && !an.GetBool("FireGun")); // the other act alone
        NoErrors();
    }

    [Fact]
    public void J42_Horse()
    {
        var t = Page<AR_ma>("new_ma");
        GameObject horse = Part(t, "MA"), rider = Part(t, "NiuZAI");
        PageHost.Found(t);
        Assert.Equal("new_ma_mati2", Clip(L.Other2));
        // The rider's gun mesh is hidden while the page is found.
        Assert.False(Part(t, "ma_niuzai_qiang").GetComponent<MeshRenderer>().enabled);
        // The tap hits the horse's first child, a part of the horse rather than the target itself.
        Tap(t, horse.transform.GetChild(0).gameObject);
        Assert.True(In(horse, "anim1"));
        Host.Run(0.2f);
        Assert.Equal("new_ma_yinxiao", Clip(L.BG));
        Meet(Part(t, "Bip001 L Toe001"), rider);               // the hoof kicks the cowboy
        Assert.True(An(rider).GetBool("next"));
        Assert.NotNull(Find("mA_texiao(Clone)"));
        Host.Run(0.2f);
        // next is cleared within 0.2 s, the same pulse as the other pages' taps.
        Assert.False(An(rider).GetBool("next"));
        PageHost.Lost(t);
        // Loss disables both ma_niuzai and ma_new and stops the Other2 hoof clip.
        Assert.False(rider.GetComponent<ma_niuzai>().enabled || PageHost.Model(t).GetComponent<ma_new>().enabled);
        Assert.Null(Clip(L.Other2));
        NoErrors();
    }

    [Fact]
    public void J43_GopherWhack()
    {
        var t = Page<AR_tuboshu>("new_tuboshu");
        GameObject gopher = Part(t, "tuboshu_scripts"), hammer = Part(t, "tuboshu_Chuizi");
        PageHost.Found(t);
        Host.Run(2.1f);                                         // the gopher jumped to a hole
        // The holes are Position1 to Position6, and the gopher must stand exactly on one of them.
        Assert.Contains(gopher.transform.position, Enumerable.Range(1, 6).Select(i => Part(t, "Position" + i).transform.position));
        Tap(t, gopher);
        Assert.NotNull(Find("tuboshu_texiao(Clone)"));
        Assert.NotNull(hammer.GetComponent<iTween>());          // the hammer swings
        Host.Run(0.15f);
        // A hit plays CL_1 on Other1 and the hit sound on BG.
        Assert.Equal("new_tuboshu_CL_1", Clip(L.Other1));
        Assert.Equal("new_tuboshu_yinxiao", Clip(L.BG));
        Host.Run(2f);
        Tap(t, Part(t, "dimian"));                              // a miss on the ground
        Host.Run(0.15f);
        // A miss leaves Other1 silent and plays CL_0 on Other2 instead.
        Assert.Null(Clip(L.Other1));
        Assert.Equal("new_tuboshu_CL_0", Clip(L.Other2));
        // Adds up the time since the hit: 0.15 + 2 + 0.15 + 2.8 = 5.1 s.
        Host.Run(2.8f);
        Assert.Null(Find("tuboshu_texiao(Clone)"));             // 5.1 s on, the hit's effect is gone after its Destroy_time
        PageHost.Lost(t);
        Assert.False(gopher.GetComponent<tuboshu_test>().enabled);
        NoErrors();
    }

    [Fact]
    public void J43_SquirrelWhack()
    {
        // Six cubes at x 2, 4 up to 12, found by these names.
        for (int i = 1; i <= 6; i++) Make("Cube (" + i + ")").transform.position = new Vector3(i * 2, 0, 0);
        var hammer = Make("3D_Chuizi");
        // The ground carries a collider and the "tile" tag.
        Make("ground", null, typeof(BoxCollider)).tag = "tile";
        Make("round", null, typeof(tuboshu));
        Host.Run(1.6f);
        // The static songShu holds the squirrel that is up at the moment.
        var squirrel = tuboshu.songShu;
        Assert.NotNull(squirrel);                               // a squirrel came up on a cube
        // Clears the UI selection first, so the click is not taken as a tap on UI, then clicks the
        // squirrel's screen point.
        Host.ClearSelection(); Host.ClickMouse(Camera.main.WorldToScreenPoint(squirrel.transform.position)); Host.Frame();
        Host.Run(0.1f);
        Assert.InRange(hammer.transform.eulerAngles.z, 300f, 359.9f);   // half-way the swing still winds back (easeInBack)
        Host.Frame(2);
        Assert.True(squirrel == null);                          // hit
        Host.Run(1.6f);
        // 1.6 s after the hit, another squirrel is up.
        Assert.NotNull(tuboshu.songShu);                        // the next one
        NoErrors();
    }

    [Fact]
    public void J44_Cheetah()
    {
        var t = Page<AR_liebao>("new_liebao");
        GameObject cat = Part(t, "LT_liebao"), bird = Part(t, "LT_tuTengNiao"), meat = Part(t, "rou"), held = Part(t, "Box001");
        PageHost.Found(t, 1.2f);
        // Before the tap the cheetah's held meat (Box001) is shown and the free meat (rou) is
        // hidden.
        Assert.True(held.GetComponent<MeshRenderer>().enabled && !meat.GetComponent<MeshRenderer>().enabled);
        Assert.True(cat.GetComponent<SetBool>().enabled && bird.GetComponent<tuTengNiao_Texiao>().enabled);
        An(cat).CrossFade("anim0", 0);                          // the run starts (its controller on "next")
        Host.Run(0.2f);
        Assert.Equal("new_liebao_chuqi", Clip(L.Name));         // "_pao" is asked for too, and dropped by the Skip after it
        Host.Run(1f);
        Assert.Null(Clip(L.Name));                              // the run is over: the layer is cleared
        Host.Run(1f);
        Tap(t, cat);
        // The cheetah's effect is parented to liebao_texiao, while the bird's effect is only
        // placed at tutengniao_texiao.
        Assert.Equal(Part(t, "liebao_texiao").transform, liebao_Texiao.TeXiao.transform.parent);
        Assert.Equal(Part(t, "tutengniao_texiao").transform.position, tuTengNiao_Texiao.TeXiao.transform.position);
        // One tap on the cat sets next on both the cat and the bird.
        Assert.True(An(cat).GetBool("next") && An(bird).GetBool("next"));
        Host.Run(0.2f);
        Assert.Equal("new_tutengniao_leisheng", Clip(L.BG));
        Assert.Equal("new_tutengniao_chibang", Clip(L.Other2));
        Meet(Part(t, "Rou_Box001"), meat);                      // the bird takes the meat
        // After the bird's part meets the meat, the two meat meshes swap visibility.
        Assert.True(meat.GetComponent<MeshRenderer>().enabled && !held.GetComponent<MeshRenderer>().enabled);
        Host.Run(0.2f);
        Assert.Equal("new_liebao_CL", Clip(L.Other1));
        Host.Run(5.1f);
        Assert.True(liebao_Texiao.TeXiao == null && tuTengNiao_Texiao.TeXiao == null);   // the tap's effects are gone after their Destroy_time
        // Both animators are moved off New State, so the return to New State on loss can be seen.
        An(cat).CrossFade("anim0", 0); An(bird).CrossFade("anim0", 0);
        PageHost.Lost(t);
        // Loss disables SetBool on both animals and liebao_tutengniao on the meat.
        Assert.False(cat.GetComponent<SetBool>().enabled || bird.GetComponent<SetBool>().enabled || meat.GetComponent<liebao_tutengniao>().enabled);
        Assert.True(In(cat, "New State") && In(bird, "New State"));
        NoErrors();
    }

    [Fact]
    public void J45_TotemBird()
    {
        var t = Page<AR_tuTengniao>("new_tutengniao");
        var m = PageHost.Model(t);
        // SetBool on the bird stays off until the target is found.
        Assert.False(m.GetComponent<SetBool>().enabled);
        PageHost.Found(t);
        Host.Run(1f);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(new GameObject("Button")); // a tap on UI
        // Clicks the model's screen point while a UI object is selected.
        Host.ClickMouse(PageHost.ScreenPoint(m)); Host.Run(0.2f);
        Assert.True(tuTengNiao_Texiao.TeXiao == null && Clip(L.BG) == null && Clip(L.Other2) == null); // is refused: no effect, no sound
        Tap(t);
        // A real tap places the effect at the tutengniao_texiao_niao part.
        Assert.Equal(Part(t, "tutengniao_texiao_niao").transform.position, tuTengNiao_Texiao.TeXiao.transform.position);
        Host.Run(0.2f);
        Assert.Equal("new_tutengniao_leisheng", Clip(L.BG));
        Assert.Equal("new_tutengniao_chibang", Clip(L.Other2));
        Host.Run(1f);
        Assert.Equal("new_tutengniao_jiao", Clip(L.BG));        // queued after the thunder
        // Counts time since the tap: 0.2 + 1 + 4 = 5.2 s.
        Host.Run(4f);
        Assert.True(tuTengNiao_Texiao.TeXiao == null);          // 5.2 s on, the tap's effect is gone after its Destroy_time
        An(m).CrossFade("anim0", 0);
        PageHost.Lost(t);
        // Loss disables tuTengNiao_Texiao and sends the bird back to New State.
        Assert.False(m.GetComponent<tuTengNiao_Texiao>().enabled);
        Assert.True(In(m, "New State"));
        NoErrors();
    }

    [Fact]
    public void J46_Pharaoh()
    {
        var t = Page<AR_falao_new>("new_falao");
        // faLao_1 carries the animator and the event script, and bengdai is the lid that carries
        // AR_falao_obj.
        GameObject pharaoh = Part(t, "faLao_1"), lid = Part(t, "bengdai");
        var fx = Part(t, "falao_texiao");
        // The effect and the bandage object both start inactive.
        Assert.False(fx.activeSelf || Part(t, "Falao_Bengdai").activeSelf);
        PageHost.Found(t);
        Assert.True(In(pharaoh, "anim0"));
        Assert.True(lid.GetComponent<AR_falao_obj>().enabled);
        var ev = pharaoh.GetComponent<Falao_kongzhi>();          // the animation's events
        // The event methods are called by hand, and each call is followed by the effect it must
        // have.
        ev.falao_up();
        Assert.True(lid.GetComponent<MeshRenderer>().enabled);
        Host.Run(0.2f);
        Assert.Equal("new_falao_guancaiqi", Clip(L.BG));
        ev.texiao_show();
        Assert.True(fx.activeSelf);
        Host.Run(0.2f);
        // texiao_show shows the effect and starts a clip on the Introduce layer; texiao_hide hides
        // it and stops that layer.
        Assert.Equal("new_falao_guancaikai", Clip(L.Introduce));
        ev.texiao_hide();
        Assert.False(fx.activeSelf);
        Assert.Null(Clip(L.Introduce));
        Host.Run(1f);
        Tap(t, lid); Host.Frame();                              // the lid is tapped: the pharaoh rises
        Assert.True(In(pharaoh, "anim2"));
        ev.bengdai_show();
        // bengdai_show sets the static isBengdai, shows the bandage and hides the lid mesh.
        Assert.True(AR_falao_obj.isBengdai && Part(t, "Falao_Bengdai").activeSelf && !lid.GetComponent<MeshRenderer>().enabled);
        ev.falao_yinxiaoBu();
        Host.Run(2.2f);
        Tap(t, lid);                                            // the bandage is tapped
        // Tapping while isBengdai is set sends the pharaoh to New State 0 and clears the flag.
        Assert.True(In(pharaoh, "New State 0"));
        Assert.False(AR_falao_obj.isBengdai);
        PageHost.Lost(t);
        Assert.False(lid.GetComponent<AR_falao_obj>().enabled);
        // Loss disables AR_falao_obj and pulses last: set at once, cleared within 0.2 s.
        Assert.True(An(pharaoh).GetBool("last"));
        Host.Run(0.2f);
        Assert.False(An(pharaoh).GetBool("last"));
        NoErrors();
    }

    [Fact]
    public void J46_Anim()
    {
        var lid = Make("bengdai");
        // The object is named as an instantiated model, with Anim and an Animator on it.
        var falao = Make("falao(Clone)", null, typeof(Animator), typeof(Anim));
        Host.Frame();
        // The lid is hidden after the first frame, so the first click must both show it and start
        // anim0.
        lid.SetActive(false);
        Host.ClickMouse(Vector3.zero); Host.Frame();
        Assert.True(In(falao, "anim0") && lid.activeSelf);
        Host.Run(1f);
        Host.ClickMouse(Vector3.zero); Host.Frame();
        Host.Run(1.4f);
        // A second click 1 s later leads to the lid being hidden within 1.4 s.
        Assert.False(lid.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData("new_banma", typeof(AR_banma))]
    [InlineData("new_laohu", typeof(AR_laohu))]
    [InlineData("new_shizi", typeof(AR_shizi))]
    [InlineData("new_xingxing", typeof(AR_xingxing))]
    [InlineData("new_xiniu", typeof(AR_xiniu))]
    [InlineData("new_xiongmao", typeof(AR_xiongmao))]
    [InlineData("new_changjinglu", typeof(AR_changjinglu))]
    public void J47_TapForNext(string page, Type script)
    {
        // All_prefab goes on the target next to the page script, and every page here has a
        // music_manager child.
        var t = Page(page, true, script, typeof(All_prefab));
        var m = PageHost.Model(t);
        Assert.False(m.GetComponent<SetBool>().enabled);
        PageHost.Found(t, 1.7f);
        Assert.True(m.GetComponent<SetBool>().enabled);
        Assert.Equal(page + "_peiyue", Clip(L.BG));
        Assert.NotNull(Find(page + "_texiao(Clone)"));
        Host.Run(3f);
        Tap(t);
        Assert.True(An(m).GetBool("next"));
        Host.Frame(2);
        // next is cleared within two frames of the tap.
        Assert.False(An(m).GetBool("next"));
        PageHost.Lost(t);
        Assert.False(m.GetComponent<SetBool>().enabled);
        Assert.Null(Find(page + "_texiao(Clone)"));
        NoErrors();
    }

    [Fact]
    public void J48_SportsDayHits()
    {
        var croc = Make("new_eyu", null, typeof(Animator));     // the page AR_Show names as found
        // Sets the found-page fields by hand, as PageNaming would; the effect and clip names
        // asserted below begin with this name.
        music_manager_elledor_new.curren_or_last_name = "new_eyu";
        music_manager_elledor_new.curren_or_last_gameobject = music_manager_elledor_new.VR_Clone_GameObject = croc;
        var goal = Make("qiumen", null, typeof(BoxCollider), typeof(YunDongHui_texiao));
        var ball = Make("zuqiu", null, typeof(BoxCollider));
        // The ball starts at x 5, away from the goal, so the goal only reacts when Meet moves it
        // there.
        ball.transform.position = new Vector3(5, 0, 0);
        Host.Frame();
        An(croc).CrossFade("anim0", 0);
        Meet(ball, goal);                                       // the ball reaches the goal while the crocodile is in anim0
        Assert.Equal(ball.transform.position, YunDongHui_texiao.Texiao.transform.position);
        Assert.Equal("new_eyu_texiao(Clone)", YunDongHui_texiao.Texiao.name);
        Host.Run(0.2f);
        // The goal hit plays Success on the Name layer and the page's hit sound on BG.
        Assert.Equal("Success", Clip(L.Name));
        Assert.Equal("new_eyu_yinxiao", Clip(L.BG));
        var hand = Make("Bip001 R Hand", null, typeof(BoxCollider));
        var first = YunDongHui_texiao.Texiao;
        Host.Frame();                                           // a hand hit: effect, and that hand is spent
        // The hand's hit replaces the static effect with a new one.
        Assert.NotEqual(first, YunDongHui_texiao.Texiao);
        Assert.False(hand.GetComponent<BoxCollider>().enabled);
        NoErrors();
    }

    [Fact]
    public void J49_ModelsFromResources()
    {
        // Four spots named with a "_1" suffix; resource_load fills each one with a model named
        // after it.
        var spots = "new_xiongda new_eyu new_kongque new_niuzai".Split(' ').Select(n => Make(n + "_1")).ToList();
        Make("loader", null, typeof(resource_load));
        Host.Frame(2);
        foreach (var s in spots)
        {
            var model = s.transform.GetChild(0);
            // For example, spot new_eyu_1 must hold a child named new_eyu(Clone), and each model
            // gets a Move1.
            Assert.Equal(s.name.Replace("_1", "(Clone)"), model.name);
            Assert.NotNull(model.GetComponent<Move1>());
        }
        // The first entry of the static names list holds the resources path of new_niuzai.
        Assert.Equal("XQ_AR/damaoxian/new_niuzai", resource_load.names[0]);
        NoErrors();
    }

    [Fact]
    public void J50_EffectHelpers()
    {
        var t = PageHost.Target("new_daxiang");
        PageHost.Found(t);
        // The found model is scaled to 0.2 before the effect spawns, so the effect helper reads
        // that scale.
        PageHost.Model(t).transform.localScale = Vector3.one * 0.2f;
        var fx = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("XQ_Resources/XQ_ElleDor/new_maolv_texiao"));  // an effect as the pages spawn it
        fx.AddComponent<ParticleSystem>();
        Host.Frame(2);
        Assert.Equal(2f, fx.GetComponent<ParticleSystem>().startSize, 3);          // twice the 0.1 model size
        // The helper also sets the particle cap to 2000.
        Assert.Equal(2000, fx.GetComponent<ParticleSystem>().maxParticles);

        var ps = Make("scaled", fx.transform, typeof(MeshRenderer), typeof(ParticleScaler));
        ps.transform.localScale = new Vector3(2, 1, 1);
        // ParticleScaler's _Scale is the child's scale times its parent's: (2,1,1) under (-1,1,1)
        // gives (-2,1,1), with w left at 0.
        fx.transform.localScale = new Vector3(-1, 1, 1);
        Host.Frame();
        var mat = ps.GetComponent<Renderer>().material;
        Assert.Equal(new Vector4(-2, 1, 1, 0), mat.GetVector("_Scale"));

        var patch = Make("patch", null, typeof(MeshRenderer), typeof(LateProbe));
        var shader = patch.GetComponent<Renderer>().material;
        // The patch starts on the CameraTargetPatch shader, so a different name seen in LateUpdate
        // shows that test_shader swapped it during the frame.
        shader.shader = Shader.Find("Custom/CameraTargetPatch");
        string seen = null;
        LateProbe.Act = () => seen = shader.shader.name;
        patch.AddComponent<test_shader>();
        Host.Frame();
        Assert.Equal("12G/Emiision2S", seen);                   // swapped for the frame
        // After the frame the shader is back to CameraTargetPatch.
        Assert.Equal("Custom/CameraTargetPatch", shader.shader.name);

        var grow = Make("grow");
        // ITWEEn with x set to 3 grows the local x scale to 3 within 2.6 s and also stores 3 in
        // its static y.
        grow.AddComponent<ITWEEn>().x = 3f;
        Host.Run(2.6f);
        Assert.Equal(3f, grow.transform.localScale.x, 3);
        Assert.Equal(3f, ITWEEn.y);
        // The effect was made 2 frames before, plus 2.6 + 2.5 = 5.1 s, which is past its 5 s
        // Destroy_dexiao.
        Host.Run(2.5f);
        Assert.True(fx == null);                                // its Destroy_dexiao: gone after 5 s
        NoErrors();
    }
}
