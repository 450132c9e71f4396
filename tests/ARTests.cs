/*
 * Runs the AR page flow against the host. It covers loading each page's model from asset bundles
 * under the target's first child, the found, focus, show and lost cycle with its shared current
 * and last target, ARTools geometry, GetCamTex capture, and two of the author's scenes. Most tests
 * start with PageHost.StartAR, which reads the t1 manifest from persistent storage, and then reach
 * targets and models through PageHost. ARLabel hooks, DIYTrackerHandle statics and
 * DrawBehaviour.G_OnTarShow are static and outlive a test. So the hooks are captured once at
 * module load, and Dispose puts the tracker statics back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalmeVan;
using UnityEngine;
using Vuforia;
using Xunit;

// Issue 6: AR page loading (J08), tracking and show (J09), GetCamTex (J54), the author's test scenes (J58).
public class ARTests : TestHost
{
    /// <summary>
    /// Copies of the ARLabel instantiate and name hooks as they are before any test runs. A test
    /// that needs a label to build its children by itself puts these back, because other setup may
    /// have replaced them.
    /// </summary>
    static System.Action<ARLabel, GameObject> labelHook;
    static System.Func<ARLabel, string> nameHook;
    [System.Runtime.CompilerServices.ModuleInitializer] // before any test swaps them
    internal static void KeepLabelHook() { labelHook = ARLabel.OnTarGameObjInst; nameHook = ARLabel.pGetTarNameFunc; }

    /// <summary>
    /// Matches a substring in any captured log line, in any order. It only proves that a message
    /// appeared at some point, not when it appeared.
    /// </summary>
    static bool Logged(string part) => Host.Logs.Any(l => l.Contains(part));

    /// <summary>
    /// Subscribes to the target's drawEvent and returns the list that the handler fills. It must be
    /// called before the status change whose states are wanted. The handler is never removed.
    /// </summary>
    static List<DrawableTracker.DrawState> States(GameObject target)
    {
        var states = new List<DrawableTracker.DrawState>();
        target.GetComponent<DrawBehaviour>().drawEvent += (d, s) => states.Add(s);
        return states;
    }

    /// <summary>
    /// The tracker statics outlive the test class instance. SetGEnable(true) comes first so that a
    /// test which disabled global events does not leave the next test dropping them.
    /// </summary>
    public override void Dispose()
    {
        DIYTrackerHandle.SetGEnable(true);
        DIYTrackerHandle.ClearData();
        DIYTrackerHandle.Glob_OnForL = null;
        DrawBehaviour.G_OnTarShow = null;
        base.Dispose();
    }

    [Fact] // J08
    public void PageModelLoadsUnderFirstChildHidden()
    {
        // StartAR loads the t1 manifest as a file URL under the persistent RES folder, which the
        // next assertion checks in the log.
        PageHost.StartAR();
        Assert.True(Logged("file:///" + Persistent + "/RES/t1/t1"));
        var target = PageHost.Target("new_eyu"); // depends on bundle "common"
        var model = PageHost.Model(target);
        // The model sits under the target's first child, which is named after the target with "_1"
        // appended.
        Assert.Equal("new_eyu_1", model.transform.parent.name);
        // A freshly loaded model is fully hidden: Move1 is off, and so is every renderer and
        // collider, inactive children included because of the true argument.
        Assert.False(model.GetComponent<Move1>().enabled);
        Assert.All(model.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
        Assert.All(model.GetComponentsInChildren<Collider>(true), c => Assert.False(c.enabled));
        var label = target.GetComponent<ARLabel>();
        // The label records the placed model under the key "tar", and that entry is the same
        // instance.
        Assert.Same(model, label.GetEXDate("tar"));
        ARLabel.OnTarGameObjInst = labelHook; ARLabel.pGetTarNameFunc = nameHook; // a label with no child records, its own hooks
        var bare = Make("bare");
        Make("new_daxiang", bare.transform);
        var bareLabel = bare.AddComponent<ARLabel>();
        // With no child records, the label takes the child it already has as "tar". The one-second
        // run gives its start-up time to do that.
        Host.Run(1f);
        Assert.Equal("new_daxiang", ((GameObject)bareLabel.GetEXDate("tar")).name);
        Assert.Empty(Host.Exceptions);

        // The changed local position must survive a save-and-load round trip through the label's
        // cache file.
        label.childrenObj[0].lPos = new Vector3(1, 2, 3);
        string data = label.SerializeInfo();
        // DeserializeInfo reads the file from ResourcesPath/_RalmeVan/cache/ARLableCache, named
        // after the label's GameObject plus ".txt". That is why the file is written under the name
        // new_eyu.
        string saved = Host.ResourcesPath, dir = Path.Combine(Persistent, "res", "_RalmeVan/cache/ARLableCache");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "new_eyu.txt"), data);
        var later = Make("new_eyu").AddComponent<ARLabel>(); // the same page in a later run
        // ResourcesPath is swapped only around the one call. The finally block restores it even if
        // the call throws, so later tests see the original path.
        try { Host.ResourcesPath = Path.Combine(Persistent, "res"); later.DeserializeInfo(); }
        finally { Host.ResourcesPath = saved; }
        // A fresh label of the same name gets its child records, including the edited position,
        // from the cache file alone.
        Assert.Equal("new_eyu_1", later.childrenObj[0].name);
        Assert.Equal(new Vector3(1, 2, 3), later.childrenObj[0].lPos);
    }

    [Fact] // J08 branches
    public void LoadFailuresLeaveThePageEmptyAndUnloadWhatWasLoaded()
    {
        PageHost.StartAR();
        // The rewritten manifest makes new_daxiang depend on "common" and on the bundle "gone",
        // which does not exist, while new_eyu depends only on "common".
        File.WriteAllText(Path.Combine(Persistent, "RES/t1/t1"), "[manifest]\nnew_daxiang: common gone\nnew_eyu: common\n");
        // new_fake holds the same content as new_hema, so it loads as a bundle but contains no
        // asset called new_fake.
        File.Copy(Path.Combine(Persistent, "RES/t1/new_hema"), Path.Combine(Persistent, "RES/t1/new_fake")); // no asset of its name
        Table.GetInst("ARConfig").UnReg(); // no AR config yet: UpdateARConfig makes it
        ARFuncSet.UpdateARConfig("t1", null);
        // Two frames let the config update finish before any page is built.
        Host.Frame(2);
        var daxiang = PageHost.Build("new_daxiang");
        var hema = PageHost.Build("new_none"); // no bundle at all
        PageHost.Build("new_fake");
        Host.Run(1f);
        Assert.Empty(Host.Exceptions);
        // new_daxiang fails on its missing dependency, and the failure shows as a null bundle for
        // that instance rather than as an exception.
        Assert.True(Logged("error:load preRES:") && Logged("ab is null,inst:new_daxiang"));
        // A page with no bundle file logs a load error with its path, and then the same
        // null-bundle message.
        Assert.True(Logged("A error happened when load: new_none in path:") && Logged("ab is null,inst:new_none"));
        // Neither failed page gets anything under its first child.
        Assert.Equal(0, daxiang.transform.GetChild(0).childCount + hema.transform.GetChild(0).childCount);
        Assert.NotNull(PageHost.Model(PageHost.Target("new_eyu"))); // "common" was unloaded, so it loads again
        // No "already loaded" message may appear while new_eyu loads "common" again.
        Assert.False(Logged("already loaded"));
    }

    [Fact] // J08 branch
    public void MissingManifestNeverCallsBackAndPagesStayEmpty()
    {
        bool called = false;
        // With pages false, the host starts AR without the page files, so the manifest cannot be
        // loaded.
        PageHost.StartAR(pages: false);
        ARFuncSet.UpdateARConfig("t1", () => called = true);
        Host.Frame(2);
        // A failed manifest load logs two messages and never invokes the UpdateARConfig callback.
        Assert.False(called);
        Assert.True(Logged("load manifest error: ") && Logged("load manifest fail"));
        var target = PageHost.Build("new_daxiang");
        Host.Run(1f);
        // Building a page afterwards finds no Manifest key in the AR config, logs that, and leaves
        // the page empty.
        Assert.True(Logged("配置信息中没有key：Manifest"));
        Assert.Equal(0, target.transform.GetChild(0).childCount);
    }

    [Fact] // J09
    public void FoundShowsThePatchedModelAboutASecondLaterAndLostHidesIt()
    {
        PageHost.StartAR();
        var target = PageHost.Target("new_daxiang");
        var model = PageHost.Model(target);
        var states = States(target);
        var shown = new List<GameObject>();
        DrawBehaviour.G_OnTarShow += (d, m) => shown.Add(m);
        target.GetComponent<DrawBehaviour>().OnTarShow += (d, m) => shown.Add(m);
        // Focus starts as NORMAL so that the later switch to continuous autofocus can be seen.
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        // Setting TRACKED raises Found and then WaitFocus at once, within the same call.
        target.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.Equal(new[] { DrawableTracker.DrawState.Found, DrawableTracker.DrawState.WaitFocus }, states);
        // Show is delayed by about a second. Nothing new arrives by 0.9 s, and Show has arrived by
        // 1.2 s.
        Host.Run(0.9f);
        Assert.Equal(2, states.Count);
        Host.Run(0.3f);
        Assert.Equal(DrawableTracker.DrawState.Show, states.Last());
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.GetFocusMode());
        // The model is reported twice, once through the global G_OnTarShow and once through this
        // behaviour's own OnTarShow.
        Assert.Equal(new[] { model, model }, shown);
        Assert.All(model.GetComponentsInChildren<Renderer>(true), r => Assert.True(r.enabled));
        Assert.True(model.GetComponentInChildren<Collider>().enabled);
        // On show, the "body" renderer's material gets a texture as wide as the screen and an MVP
        // matrix other than identity.
        var patch = model.transform.Find("body").GetComponent<Renderer>().material;
        Assert.Equal(Screen.width, patch.mainTexture.width);
        Assert.NotEqual(Matrix4x4.identity, patch.GetMatrix("_MATRIX_MVP"));
        var handle = target.GetComponent<DIYTrackerHandle>();
        // The handle of the target that is showing becomes CurrentFound.
        Assert.Same(handle, DIYTrackerHandle.CurrentFound);
        target.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);

        // Losing the target hides every renderer again and clears CurrentFound. LastFound keeps
        // the handle that was lost.
        PageHost.Lost(target);
        Assert.Equal(DrawableTracker.DrawState.Lost, states.Last());
        Assert.All(model.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
        Assert.Null(DIYTrackerHandle.CurrentFound);
        Assert.Same(handle, DIYTrackerHandle.LastFound);
        Assert.Empty(Host.Exceptions);
    }

    [Fact] // J09 branch
    public void LostBeforeShowCancelsFocusAndShow()
    {
        PageHost.StartAR();
        var target = PageHost.Target("new_daxiang");
        var states = States(target);
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        target.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.TRACKED);
        // At 0.3 s the target is still waiting for focus when it is lost.
        Host.Run(0.3f);
        PageHost.Lost(target);
        // The 1.5 s run goes well past the one-second show delay. Show never comes, and focus
        // stays NORMAL, so losing the target cancels both pending steps.
        Host.Run(1.5f);
        Assert.Equal(DrawableTracker.DrawState.Lost, states.Last());
        Assert.DoesNotContain(DrawableTracker.DrawState.Show, states);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.GetFocusMode());
        Assert.False(PageHost.Model(target).GetComponentInChildren<Renderer>().enabled);
    }

    [Fact] // J09 branch: CurrentFound/LastFound order and SetGEnable
    public void SetGEnableFalseLosesTheCurrentTargetAndDropsLaterEvents()
    {
        PageHost.StartAR();
        var a = PageHost.Target("new_daxiang");
        var b = PageHost.Target("new_eyu");
        // Each call to Found makes that target's handle CurrentFound, so b, found second, is the
        // current one.
        PageHost.Found(a, 0.1f);
        PageHost.Found(b, 0.1f);
        Assert.Same(b.GetComponent<DIYTrackerHandle>(), DIYTrackerHandle.CurrentFound);
        var heard = new List<string>();
        DIYTrackerHandle.Glob_OnForL += (f, h) => heard.Add(h.name + f);
        // Disabling global events raises Glob_OnForL once, with false, for the current target
        // only. CurrentFound then falls back to a, the target found before it.
        DIYTrackerHandle.SetGEnable(false);
        Assert.Equal(new[] { "new_eyuFalse" }, heard);
        Assert.Same(a.GetComponent<DIYTrackerHandle>(), DIYTrackerHandle.CurrentFound);
        // While disabled, the lost and found calls raise no global event, and b's draw state stays
        // Lost. Even so, b's handle is recorded as LastFound.
        PageHost.Lost(a);
        PageHost.Found(b, 1.5f);
        Assert.Equal(new[] { "new_eyuFalse" }, heard);
        Assert.Equal(DrawableTracker.DrawState.Lost, b.GetComponent<DrawBehaviour>().state);
        Assert.Same(b.GetComponent<DIYTrackerHandle>(), DIYTrackerHandle.LastFound);
    }

    [Fact] // J09: ARTools
    public void ARToolsSwitchCameraRectTestAndPagePicture()
    {
        PageHost.StartAR();
        var itb = PageHost.Build("new_daxiang").GetComponent<ImageTargetBehaviour>();
        // Switching cameras turns to the front camera and restarts it within 0.3 s.
        ARTools.SwitchARCamera();
        Host.Run(0.3f);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        Assert.True(CameraDevice.Instance.IsStarted);
        // CheckARInRect returns one flag per corner of the target. With the full screen as the
        // rect, every flag is true.
        Assert.True(ARTools.IsAllTrue(ARTools.CheckARInRect(itb, new Rect(0, 0, Screen.width, Screen.height))));
        // With only the left half of the screen, the first and last corners are inside the rect
        // and the middle two are not.
        Assert.Equal(new[] { true, false, false, true }, ARTools.CheckARInRect(itb, new Rect(0, 0, Screen.width / 2, Screen.height)));

        // The target is 500 by 500 and the screen is red on its left half and blue on its right
        // half. Sampling the page at x 100 and x 400 shows that the page's left half comes from
        // the screen's left half.
        itb.HostSetSize(new Vector2(500, 500));
        var screen = new Texture2D(Screen.width, Screen.height);
        for (int y = 0; y < screen.height; y++)
            for (int x = 0; x < screen.width; x++) screen.SetPixel(x, y, x < Screen.width / 2 ? Color.red : Color.blue);
        // BackProjection maps the target onto the screen, and Texture2DConvert samples the screen
        // through that mapping into a texture of the target's size.
        var page = ARTools.Texture2DConvert(ARTools.BackProjection(itb), screen);
        Assert.Equal(500, page.width);
        Assert.Equal(Color.red, page.GetPixel(100, 250));
        Assert.Equal(Color.blue, page.GetPixel(400, 250));
    }

    [Fact] // J54
    public void GetCamTexCapturesTheScreenAndTheCameraFrame()
    {
        var ar = Make("Camera", null, typeof(Camera));
        ar.GetComponent<Camera>().fieldOfView = 40;
        var copy = Make("CopyCamera", ar.transform, typeof(Camera));
        copy.transform.localEulerAngles = new Vector3(0, 30, 0);
        var gct = copy.AddComponent<GetCamTex>();
        gct.ARcam = ar;
        gct.copyCam = copy;
        // After one frame, the copy camera takes the AR camera's field of view of 40, and its
        // local rotation is reset from 30 degrees to zero.
        Host.Frame();
        Assert.Equal(40, copy.GetComponent<Camera>().fieldOfView);
        Assert.Equal(Vector3.zero, copy.transform.localEulerAngles);
        Texture2D shot = null, frame = null;
        // GetTex delivers its texture only after the next frame. It is as high as the screen, and
        // in this empty scene it is opaque black.
        GetCamTex.inst.GetTex(t => shot = t);
        Host.Frame();
        Assert.Equal(Screen.height, shot.height);
        Assert.Equal(new Color(0, 0, 0, 1), shot.GetPixel(5, 5));
        // The frame width is checked without running a frame, so the GetTexEX callback has already
        // run by the time the call returns.
        GetCamTex.inst.GetTexEX(t => frame = t);
        Assert.Equal(CameraDevice.HostFrameWidth, frame.width);
    }

    [Fact] // J58: Test_AutoLoadAssets
    public void TestAutoLoadAssetsScenePutsTheModelUnderTheLabelWithItsLayout()
    {
        ARLabel.OnTarGameObjInst = labelHook; // that scene has no RalmeVanInit: the label's own hook
        PageHost.CopyT1();
        var labelGo = Make("Label");
        var label = labelGo.AddComponent<ARLabel>();
        // A single child record asks for new_daxiang at local position (0, 1, 0) and a scale of 2.
        label.childrenObj = new[] { new ARLabel.GOInfo { name = "new_daxiang", enable = true, lPos = new Vector3(0, 1, 0), lScale = Vector3.one * 2 } };
        // The label stays disabled, and the model still arrives once Test_AutoLoadAssets is given
        // the label.
        label.enabled = false;
        Make("Test").AddComponent<Test_AutoLoadAssets>().arl = label;
        // The wait lasts up to five seconds, until something appears under the label.
        Assert.True(Host.RunUntil(() => labelGo.transform.childCount > 0, 5f));
        Host.Frame();
        var model = labelGo.transform.GetChild(0);
        Assert.Equal("new_daxiang", model.name);
        Assert.Equal(new Vector3(0, 1, 0), model.localPosition);
        Assert.Equal(Vector3.one * 2, model.localScale);
        // The model is placed with the record's layout and its renderer off, like the page models.
        Assert.False(model.GetComponentInChildren<Renderer>().enabled);
        // A click makes the scene log the model GameObject.
        Host.ClickMouse(Vector3.zero);
        Host.Frame(2);
        Assert.True(Logged("new_daxiang (UnityEngine.GameObject)"));
    }

    [Fact] // J58: Test_ARTexture
    public void TestARTextureScenePatchesAndShowsOnClickAndHidesOnLost()
    {
        Table.GetInst("ARConfig")?.UnReg(); // a fresh run of that scene: no AR config
        var cam = Make("Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        var tb = Make("Target", null, typeof(ImageTargetBehaviour), typeof(DIYTrackerHandle));
        var tar = Make("Model", null, typeof(MeshRenderer));
        // The model uses the CameraTargetPatch shader and starts hidden, so the test can see the
        // scene show it.
        tar.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Custom/CameraTargetPatch"));
        tar.GetComponent<Renderer>().enabled = false;
        var scene = Make("Test").AddComponent<Test_ARTexture>();
        scene.tb = tb.GetComponent<ImageTargetBehaviour>();
        scene.tar = tar;
        scene.cam = cam.GetComponent<Camera>();
        // Within 1.6 s the scene sets continuous autofocus.
        Host.Run(1.6f);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.GetFocusMode());
        // A click patches the model with a texture and shows it within three frames.
        Host.ClickMouse(Vector3.zero);
        Host.Frame(3);
        Assert.True(tar.GetComponent<Renderer>().enabled);
        Assert.NotNull(tar.GetComponent<Renderer>().material.mainTexture);
        // NOT_FOUND hides the model within the same call, with no frame in between.
        tb.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(tar.GetComponent<Renderer>().enabled);
    }
}
