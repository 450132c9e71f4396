/*
 * Drives the home, activation and scanner screens through scripted frames. Boot runs the start
 * scene until "shouYe" loads, Home builds the objects that level holds, and each test clicks
 * buttons, then asserts on texts, PlayerPrefs and the levels Host recorded. Replies come over
 * sockets from Server, so Until waits in wall-clock time rather than game time. ServerDown takes
 * Server away for the length of a callback and restarts it on the same port. The order of steps
 * inside a test matters: "device" is set to success only after the unactivated paths have been
 * checked.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ALDEDOR;
using RalmeVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Base for the screens that call the servers: the start scene, real-time waits, the stand-in stopped.</summary>
public abstract class NetTest : TestHost
{
    /// <summary>The start scene (RalmeVanInit, not the first run) up to the "shouYe" level load.</summary>
    protected static void Boot()
    {
        PlayerPrefs.SetString("First_using", "first");
        new GameObject("To_Exit");
        new GameObject("RalmeVanInit").AddComponent<RalmeVanInit>();
        // Runs frames for at most 2 seconds of game time until RalmeVanInit has switched to the
        // home level.
        Host.RunUntil(() => Application.loadedLevelName == "shouYe", 2f);
    }

    /// <summary>Frames until the condition holds, waiting in real time for the server's answers.</summary>
    protected static void Until(Func<bool> done)
    {
        var sw = Stopwatch.StartNew();
        // Sleeps 2 ms between frames so socket replies can arrive, with a 20 s wall-clock cap.
        // done() is checked once more after the loop, so a timeout fails the assert instead of
        // hanging.
        while (!done() && sw.ElapsedMilliseconds < 20000) { Host.Frame(); Thread.Sleep(2); }
        Assert.True(done());
    }

    /// <summary>Runs with the stand-in stopped: nothing answers, or (silent) its port takes connections and never answers.</summary>
    protected static void ServerDown(Action run, bool silent = false)
    {
        // The port is read before Dispose so the restarted server binds the address the app
        // already uses.
        int port = Server.Port;
        Server.Dispose();
        var l = new TcpListener(IPAddress.Loopback, port);
        // With silent, the started listener queues connections but nothing reads or writes them,
        // so requests wait. Without it, nothing listens on the port at all.
        if (silent) l.Start();
        // The finally restarts Server even when run throws a failed assert, so the server is back
        // for the test's remaining steps.
        try { run(); } finally { l.Stop(); Server = StandInServer.Start(port, null); }
    }

    /// <summary>
    /// Host.Click on the returned object invokes the screen's own handler through onClick.
    /// </summary>
    protected static GameObject Btn(string name, UnityEngine.Events.UnityAction click, Transform parent = null)
    {
        var b = Make(name, parent, typeof(Button));
        b.GetComponent<Button>().onClick.AddListener(click);
        return b;
    }
}

public class HomeTests : NetTest
{
    /// <summary>
    /// Home reassigns these, so after a level load the test calls Home again to point them at the
    /// new objects.
    /// </summary>
    Text down;
    UI_shouYe home;
    GameObject wait, exit;

    /// <summary>The "shouYe" level as the scene holds it.</summary>
    void Home()
    {
        wait = Make("Wait");
        down = Make("Down_Text", null, typeof(Text)).GetComponent<Text>();
        exit = Make("To_Exit");
        var canvas = Make("Canvas");
        home = canvas.AddComponent<UI_shouYe>();
        canvas.AddComponent<AR_Jihuo>();
        // Cancel and Exit are children of To_Exit so the test can reach them with
        // exit.transform.Find.
        Btn("Cancel", home.Cancle_Button, exit.transform);
        Btn("Exit", home.Exit_Button, exit.transform);
    }

    /// <summary>
    /// A fresh button bound to the handler, clicked, then one frame so the handler's effects are
    /// visible.
    /// </summary>
    void Click(string name, UnityEngine.Events.UnityAction a) { Host.Click(Btn(name, a)); Host.Frame(); }

    [Fact]
    public void HomeScreen()
    {
        Boot();
        Home();
        // Down_Text changes only after the server has replied, hence the real-time wait.
        Until(() => down.text == "该设备未激活");
        Assert.Equal(DeviceID.Get(), UI_shouYe.UniqueID);
        Assert.Equal(1000000000, PlayerPrefs.GetInt("Parent_lock"));
        // Escape shows the exit panel, and Cancel hides it again.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(exit.activeSelf);
        Host.Click(exit.transform.Find("Cancel").gameObject);
        Assert.False(exit.activeSelf);
        // Before activation the AR button only writes to Down_Text and loads no level, which the
        // level list checked below confirms.
        Click("AR", home.To_ARShow);
        Assert.Equal("设备未激活", down.text);
        Click("Register", home.To_Reigster_Button);
        Home();
        Click("Setting", home.To_Setting_Button);
        // Register and Setting each load one level, so with Boot's "shouYe" the list holds exactly
        // three entries in this order.
        Assert.Equal(new[] { "shouYe", "UI_Jihuo", "UI_sheZhi" }, Host.LoadedLevels);
        Home();
        PageHost.CopyT1();
        Click("Enjoy", home.To_Enjoy);
        Until(() => Host.LoadedLevels.Count == 4);
        // Enjoy loads through the "Load" level, with Loading.load_screen_name naming the level to
        // come.
        Assert.Equal(("Load", "Enjoy"), (Host.LoadedLevels[3], Loading.load_screen_name));
        PlayerPrefs.SetString("device", "success"); // this test's own call: past the licence check
        Home();
        Click("AR", home.To_ARShow);
        Until(() => Host.LoadedLevels.Count == 5);
        Assert.Equal(("Load", "AR_Show"), (Host.LoadedLevels[4], Loading.load_screen_name));
        Home();
        // One frame before Escape so the rebuilt screen runs its first frame.
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Host.Click(exit.transform.Find("Exit").gameObject);
        Assert.True(Host.Quitted);
    }

    [Fact]
    public void ActivationState()
    {
        Boot();
        Home();
        Until(() => down.text == "该设备未激活");
        Assert.False(wait.activeSelf);
        Assert.NotEqual("success", PlayerPrefs.GetString("device"));
        // With the server gone, reloading "shouYe" and rebuilding its objects makes the check end
        // in the network message and leaves Wait shown.
        ServerDown(() =>
        {
            Application.LoadLevel("shouYe");
            Host.Frame();
            Home();
            Until(() => down.text == "网络异常");
            Assert.True(wait.activeSelf);
        });
    }

    [Fact]
    public void ActivationByCode()
    {
        Boot();
        var input = Make("Input", null, typeof(InputField)).GetComponent<InputField>();
        var reg = Make("Register").AddComponent<Register>();
        reg.JH_Code_Input = input;
        reg.JH_Showmessage = Make("Message", null, typeof(Text)).GetComponent<Text>();
        var scan = reg.JH_Shaomiao_Button = Btn("Scan", reg.JH_Saomiao_Button);
        var ok = reg.JH_Queding_Button = Btn("OK", reg.JH_Jihuo_Button);
        Host.Frame();
        // OK stays hidden until a code is in the input.
        Assert.False(ok.activeSelf);
        // The scanner returns HostCameraText, so Scan fills the input and swaps Scan for OK.
        EasyCodeScanner.HostCameraText = "MJ-2024";
        Host.Click(scan);
        Host.Frame();
        Assert.Equal("MJ-2024", input.text);
        Assert.True(ok.activeSelf && !scan.activeSelf);
        Host.Click(ok);
        // An unknown code gets an answer from the server. The next frame clears the input and
        // swaps the buttons back.
        Until(() => reg.JH_Showmessage.text == "激活码不存在");
        Host.Frame();
        Assert.True(scan.activeSelf && !ok.activeSelf && input.text == "");
        // Typing and then clearing leaves OK shown with an empty field, so the click reaches the
        // empty-code check.
        input.text = "x";
        Host.Frame();
        input.text = "";
        Host.Click(ok);
        Until(() => reg.JH_Showmessage.text == "激活码不能为空");
        input.text = "MJ-2024";
        Host.Frame();
        // With nothing listening, the click ends in the server-error message, and that text
        // remains after Server restarts.
        ServerDown(() => { Host.Click(ok); Until(() => reg.JH_Showmessage.text == "服务器错误"); });
        Host.Frame();
        Assert.Equal("服务器错误", reg.JH_Showmessage.text);
        Host.Click(Btn("Back", reg.JH_Back_Button));
        Host.Frame();
        // Back loads "shouye" in lower case, a name distinct from Boot's "shouYe".
        Assert.Equal(new[] { "shouYe", "shouye" }, Host.LoadedLevels);
        Assert.NotEqual("success", PlayerPrefs.GetString("device"));
    }

    [Fact]
    public void ScannerSample()
    {
        Make("Sample", null, typeof(EasyCodeScannerExample));
        EasyCodeScanner.HostCameraText = "hello";
        Host.Frame();
        // The sample's GUI button starts the scanner, and its callback logs the data it got from
        // HostCameraText.
        Host.PressGUIButton("Launch scanner");
        Host.Frame();
        Assert.Contains("EasyCodeScannerExample - onScannerMessage data=:hello", Host.Logs);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.Quitted);
    }
}
