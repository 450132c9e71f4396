using System.IO;
using RalmeVan;
using UnityEngine;
using Vuforia;

/// <summary>
/// Builds the AR screen as the program reaches it (start scene's RalmeVanInit, the t1 pages in
/// persistentDataPath/RES/t1, UpdateARConfig("t1"), level "AR_Show" with ARCamera and ARInit) and
/// the page targets it holds; reports the camera seeing or losing a target; taps the model.
/// </summary>
public static class PageHost
{
    /// <summary>The AR camera ("ARCamera/Camera", tagged MainCamera), 3 units above the page looking down.</summary>
    public static Camera Cam;

    /// <summary>Start scene → "shouYe" (t1 copied unless pages is false, UpdateARConfig("t1") run) →
    /// "AR_Show" holding ARCamera and ARInit, run 1.6 s so ARInit's Start is done.</summary>
    public static void StartAR(bool pages = true)
    {
        foreach (string t in new[] { "Main", "ARConfig" }) Table.GetInst(t)?.UnReg(); // a fresh app run
        DIYTrackerHandle.ClearData();
        DIYTrackerHandle.SetGEnable(true);
        DIYTrackerHandle.Glob_OnForL = null;
        DrawBehaviour.G_OnTarShow = null;
        if (pages) CopyT1();
        PlayerPrefs.SetString("First_using", "first");
        new GameObject("To_Exit");
        new GameObject("RalmeVanInit").AddComponent<RalmeVanInit>();
        Host.RunUntil(() => Application.loadedLevelName == "shouYe", 2f);
        bool ready = false;
        ARFuncSet.UpdateARConfig("t1", () => ready = true);
        Host.RunUntil(() => ready, 5f);
        Application.LoadLevel("AR_Show");
        Host.Frame();
        var arCamera = new GameObject("ARCamera", typeof(QCARBehaviour));
        arCamera.transform.position = new Vector3(0, 3, 0);
        arCamera.transform.eulerAngles = new Vector3(90, 0, 0);
        var cam = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.SetParent(arCamera.transform, false);
        new GameObject("BackgroundPlane", typeof(BackgroundPlaneBehaviour)).transform.SetParent(cam.transform, false);
        Cam = cam.GetComponent<Camera>();
        new GameObject("ARInit", typeof(ARInit));
        Host.Run(1.6f);
    }

    /// <summary>Copies the sample t1 page bundles to persistentDataPath/RES/t1 (what the first-run download leaves).</summary>
    public static void CopyT1()
    {
        string src = Path.Combine(StandInServer.DefaultResFolder, "mojing/assets/TTL_ANDROID/RES/t1");
        string dst = Path.Combine(Application.persistentDataPath, "RES", "t1");
        Directory.CreateDirectory(dst);
        foreach (string f in Directory.GetFiles(src)) File.Copy(f, Path.Combine(dst, Path.GetFileName(f)), true);
    }

    /// <summary>A page target as the AR scene holds it: "page" with ImageTargetBehaviour, ARLabel,
    /// DIYTrackerHandle, DrawBehaviour and first child "page_1". Call after StartAR; frames are not run.</summary>
    public static GameObject Build(string page)
    {
        Table.GetInst(page + "_1")?.UnReg(); // left by an earlier run's target
        var go = new GameObject(page);
        go.AddComponent<ImageTargetBehaviour>().HostSetName(page);
        go.AddComponent<ARLabel>().childrenObj = new[] { new ARLabel.GOInfo { name = page + "_1", enable = true, lScale = Vector3.one } };
        go.AddComponent<DIYTrackerHandle>();
        go.AddComponent<DrawBehaviour>();
        new GameObject(page + "_1").transform.SetParent(go.transform, false);
        return go;
    }

    /// <summary>The loaded model "page(Clone)" under the first child, or null.</summary>
    public static GameObject Model(GameObject target)
    {
        var t = target.transform.GetChild(0).Find(target.name + "(Clone)");
        return t == null ? null : t.gameObject;
    }

    /// <summary>Build, then frames until the model sits under the first child; returns the target.</summary>
    public static GameObject Target(string page)
    {
        var go = Build(page);
        Host.RunUntil(() => Model(go) != null, 5f);
        return go;
    }

    /// <summary>Target with the page script T on it from the start (as in the scene); returns T.</summary>
    public static T Page<T>(string page) where T : Component
    {
        var go = Build(page);
        var t = go.AddComponent<T>();
        Host.RunUntil(() => Model(go) != null, 5f);
        Host.Frame();
        return t;
    }

    /// <summary>The camera sees the target (TRACKED), then game time runs until Show has come.</summary>
    public static void Found(GameObject target, float seconds = 1.5f)
    {
        target.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.TRACKED);
        Host.Run(seconds);
    }

    /// <summary>The camera loses the target (NOT_FOUND), then one frame.</summary>
    public static void Lost(GameObject target)
    {
        target.GetComponent<TrackableBehaviour>().HostSetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Host.Frame();
    }

    /// <summary>Screen point of the model's (or a named part's) collider, else its position.</summary>
    public static Vector3 ScreenPoint(GameObject obj)
    {
        var c = obj.GetComponentInChildren<Collider>(true);
        return Camera.main.WorldToScreenPoint((c != null ? c.transform : obj.transform).position);
    }

    /// <summary>A tap with no UI selected: mouse down on obj (default: the target's model) in the next frame, runs that frame.</summary>
    public static void TapModel(GameObject target, GameObject obj = null)
    {
        Host.ClearSelection();
        Host.ClickMouse(ScreenPoint(obj ?? Model(target)));
        Host.Frame();
    }
}
