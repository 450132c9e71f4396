using System;
using ALDEDOR;
using UnityEngine;
using Xunit;
using L = AudioMgr.MusicLayer;
public class Pages1Probe : TestHost
{
    static GameObject Scene(string name, Type page)
    {
        PageHost.StartAR();
        new GameObject("music_load", typeof(music_load));
        var yy = new GameObject("YinYueHui");
        foreach (var n in new[] { "new_kongque", "new_huli", "new_maotouying", "new_konglong", "new_banma", "new_laohu", "new_shizi", "new_xingxing", "new_xiniu", "new_xiongmao", "new_changjinglu" })
            new GameObject(n).transform.SetParent(yy.transform);
        new GameObject("Glob_Showed", typeof(Glob_Showed));
        AR_Show.haoZhu_Image = new GameObject("haoZhu_Image", typeof(UnityEngine.UI.Image));
        AR_Show.lingyang_Texture = new GameObject("lingyang_Texture", typeof(UnityEngine.UI.Image));
        var t = PageHost.Build(name); t.AddComponent(page);
        Host.RunUntil(() => PageHost.Model(t) != null, 5f); Host.Frame();
        foreach (var a in t.GetComponentsInChildren<Animator>(true)) a.GetCurrentAnimatorStateInfo(0);
        return t;
    }
    static void Found(GameObject t) { t.GetComponent<Vuforia.TrackableBehaviour>().HostSetStatus(Vuforia.TrackableBehaviour.Status.TRACKED);
        music_manager_elledor_new.curren_or_last_name = t.name; music_manager_elledor_new.curren_or_last_gameobject = music_manager_elledor_new.VR_Clone_GameObject = t; Host.Run(1.5f); }
    static GameObject P(GameObject t, string n) => new BTFind(t.transform).FindByName(n).gameObject;
    static string Layers() { var s = AudioMgr.Inst.GetComponents<AudioSource>(); string r = ""; for (int i = 0; i < 5; i++) r += (L)i + "=" + (s[i].isPlaying ? s[i].clip.name : "-") + " "; return r; }
    static void Say(string s) => Console.WriteLine("PROBE " + s);

    [Fact] public void Pig()
    {
        var t = Scene("new_zhu", typeof(AR_zhu)); P(t, "zhu_bizi").transform.position = new Vector3(5, 0, 0);
        Found(t); Say("shown " + Layers());
        P(t, "zhu_bizi").transform.position = Vector3.zero; Host.Run(0.2f);
        Say("met: zhU " + (GameObject.Find("zhU_texiao(Clone)") != null) + " new_zhu_texiao " + (GameObject.Find("new_zhu_texiao(Clone)") != null));
        PageHost.Lost(t); Host.Frame();
        Say("lost: zhU " + (GameObject.Find("zhU_texiao(Clone)") != null) + " new_zhu_texiao " + (GameObject.Find("new_zhu_texiao(Clone)") != null) + " " + Layers() + " scale " + PageHost.Model(t).transform.localScale);
    }
    [Fact] public void Wolf()
    {
        var t = Scene("new_lang", typeof(AR_lang)); Found(t); Say("shown " + Layers());
        Host.Run(0.5f); PageHost.TapModel(t); Host.Run(0.2f); Say("tapped " + Layers());
        PageHost.Lost(t); Host.Run(3f);
        foreach (var n in new[] { "Box004", "Box005", "cg568.com" }) Say("after loss " + n + " renderer " + P(t, n).GetComponent<Renderer>().enabled);
    }
    [Fact] public void Porcupine()
    {
        var t = Scene("new_haozhu", typeof(AR_haozhu)); Found(t); Say("shown " + Layers() + " image " + AR_Show.haoZhu_Image.activeSelf);
        Host.Run(1f); PageHost.TapModel(t); Host.Run(0.2f); Say("tapped " + Layers());
        Host.Run(0.6f); Say("0.8s " + Layers() + " sprite " + AR_Show.haoZhu_Image.GetComponent<UnityEngine.UI.Image>().sprite?.name);
        PageHost.Lost(t); Host.Frame(); Say("lost " + Layers() + " image " + AR_Show.haoZhu_Image.activeSelf);
    }
}
