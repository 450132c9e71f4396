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
    void Update()
    {
        var f = DIYTrackerHandle.CurrentFound;
        if (f == null) return;
        music_manager_elledor_new.curren_or_last_name = f.gameObject.name;
        music_manager_elledor_new.curren_or_last_gameobject = music_manager_elledor_new.VR_Clone_GameObject = f.gameObject;
    }
}

/// <summary>The pages J34-J50: each page's target as the AR_Show level holds it, found, shown, tapped, lost.</summary>
public class Pages2Tests : TestHost
{
    const string Concert = "new_kongque new_huli new_maotouying new_konglong new_banma new_laohu new_shizi new_xingxing new_xiniu new_xiongmao new_changjinglu";
    readonly Transform concert;

    // The AR_Show level's parts the pages use: music_load, Glob_Showed with "YinYueHui" (the 11 concert
    // targets), the naming of the found page, the scale buttons Move1 hooks.
    public Pages2Tests()
    {
        for (int i = 0; i < 5; i++) AudioMgr.Inst.ClearLayer((L)i);
        music_manager_elledor_new.EL_or_CL = music_manager_elledor_new.curren_or_last_name = "";
        AR_Show.VR_Manager = false;
        PageHost.StartAR();
        concert = new GameObject("YinYueHui").transform;
        foreach (var n in Concert.Split(' ')) Make(n, concert);
        Make("script", null, typeof(music_load), typeof(Glob_Showed), typeof(PageNaming));
        AR_Show.add_button = Make("Scale_add"); AR_Show.decrease_button = Make("Scale_decrease");
    }

    // The page's target with its page script (and the scene's other scripts on it); a concert page sits
    // under "YinYueHui" in its slot, with music_manager on its "_1" child.
    GameObject Page<T>(string page, params Type[] more) where T : Component
    {
        var t = PageHost.Page<T>(page).gameObject;
        foreach (var m in more) t.AddComponent(m);
        var slot = concert.Find(page);
        if (slot != null)
        {
            slot.SetParent(null); UnityEngine.Object.Destroy(slot.gameObject);
            t.transform.SetParent(concert);
        }
        Host.Frame();
        return t;
    }

    static GameObject Part(GameObject t, string name) => new BTFind(t.transform).FindByName(name).gameObject;
    static Animator An(GameObject o) => o.GetComponentInChildren<Animator>(true);
    static bool In(GameObject o, string state) => An(o).GetCurrentAnimatorStateInfo(0).IsName(state);
    static string Clip(L l) => AudioMgr.Inst.IsPlaying(l) ? AudioMgr.Inst.GetComponents<AudioSource>()[(int)l].clip.name : null;
    static GameObject Find(string n) => GameObject.Find(n);
    static void Tap(GameObject t, GameObject part = null) => PageHost.TapModel(t, part);
    static void Meet(GameObject a, GameObject b) { a.transform.position = b.transform.position; Host.Frame(); }
    static void NoErrors() => Assert.Empty(Host.Exceptions);

    [Fact]
    public void J34_Peacock()
    {
        var t = Page<AR_kongque>("new_kongque");
        t.transform.GetChild(0).gameObject.AddComponent<music_manager>();
        var m = PageHost.Model(t);
        Assert.False(m.GetComponent<SetBool>().enabled);
        PageHost.Found(t, 1.7f);
        Assert.Equal("new_kongque_peiyue_0", Clip(L.BG));
        Assert.NotNull(Find("new_kongque_texiao(Clone)"));
        Host.Run(3f);
        Tap(t);
        Host.Run(0.2f);
        Assert.StartsWith("new_kongque_peiyue_", Clip(L.BG));
        Assert.NotNull(music_manager.TeXiao);
        Assert.False(An(m).GetBool("next"));
        PageHost.Lost(t);
        Assert.Null(Clip(L.BG));
        Assert.True(music_manager.TeXiao == null);
        Assert.Equal(0.1f, m.transform.localScale.x, 3);
        NoErrors();
    }

    [Fact]
    public void J35_Fox()
    {
        var t = Page<AR_huli>("new_huli");
        t.transform.GetChild(0).gameObject.AddComponent<music_manager>();
        var m = PageHost.Model(t);
        PageHost.Found(t, 1.7f);
        Assert.Equal("new_huli_peiyue_0", Clip(L.BG));
        Assert.Null(Find("new_huli_texiao(Clone)"));            // the fox has music, no effect
        Host.Run(3f);
        Tap(t);
        Host.Run(0.2f);
        Assert.StartsWith("new_huli_peiyue_", Clip(L.BG));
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
        var points = Enumerable.Range(0, 4).Select(i => Part(t, "konglong_pos" + i).transform.position).ToList();
        PageHost.Found(t, 1.7f);
        Assert.Equal("new_konglong_peiyue", Clip(L.BG));
        Assert.NotNull(konglong_new.TeXiao);
        Assert.Contains(ks.transform.position, points);
        Assert.Equal(ks.transform.position, konglong_new.TeXiao.transform.position);
        Host.Run(15f);                                          // the run of three points is over
        Tap(t);
        Assert.True(An(ks).GetBool("next"));
        Host.Run(0.2f);
        Assert.False(An(ks).GetBool("next"));
        PageHost.Lost(t);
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
        Assert.False(kt.enabled);
        PageHost.Found(t, 1.2f);
        Assert.True(kt.enabled);
        Assert.True(An(m).GetBool("konglong"));
        Assert.Equal("new_konglong_peiyue", Clip(L.BG));
        kt.Texiao_pro();                                        // the animation event
        Assert.Equal("new_konglong_texiao(Clone)", kong_test.TeXiao.name);
        Host.Run(3f);
        An(m).ResetTrigger("konglong");
        Tap(t); Host.Frame();                                   // the mouse comes up
        Assert.True(An(m).GetBool("konglong"));
        Host.Run(0.2f);
        Assert.Equal("new_konglong_peiyue", Clip(L.BG));
        PageHost.Lost(t);
        Assert.False(kt.enabled);
        Assert.True(kong_test.TeXiao == null);
        NoErrors();
    }

    [Fact]
    public void J36_KonglOng()
    {
        var t = PageHost.Target("new_konglong");
        var m = PageHost.Model(t);
        for (int i = 1; i <= 4; i++) Make("Pos" + i).transform.position = new Vector3(i, 0, 0);
        m.AddComponent<KonglOng>();
        PageHost.Found(t);
        Tap(t);
        Assert.Equal(m.transform.position, KonglOng.TeXiao.transform.position);
        var first = KonglOng.TeXiao;
        Host.Run(5.1f);                                         // the dinosaur moved to a spot, with a new effect
        Assert.NotEqual(first, KonglOng.TeXiao);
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
        Assert.True(An(owl).GetBool("maotouying"));
        Assert.True(An(mover).GetBool("move"));
        Assert.True(m.GetComponent<maotouying_new>().enabled);
        Meet(mover, Part(t, "shu"));                            // the mover reaches the tree
        Assert.Equal(mover.transform, maoTouYing_texiao.Texiao.transform.parent);
        Host.Run(3f);
        An(owl).ResetTrigger("maotouying");
        Tap(t);
        Assert.True(An(owl).GetBool("maotouying"));
        Host.Run(0.2f);
        Assert.Equal("new_maotouying_peiyue", Clip(L.BG));
        PageHost.Lost(t);
        Assert.False(m.GetComponent<maotouying_new>().enabled);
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
        Assert.Equal("new_gongfugou_CL", Clip(L.Other1));
        Meet(Part(t, "Bip001 R Hand"), Part(t, "gou_Box001"));  // the punch lands
        Assert.Equal("gou_texiao_one(Clone)", gou_texiao.Texiao.name);
        Host.Run(0.2f);
        Assert.Equal("new_gongfugou_yinxiao", Clip(L.BG));
        Host.Run(2f);
        Tap(t);
        Assert.True(In(m, "anim0") || In(m, "anim1"));
        PageHost.Lost(t);
        Assert.True(In(m, "New State"));
        Assert.False(m.GetComponent<gongfugou_new>().enabled);
        Assert.True(gou_texiao.Texiao == null);                 // the dog's effect goes with the page
        NoErrors();
    }
}
