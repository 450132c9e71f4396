// The start: does what Unity's player does for the program's first scene (RalmeVanInit with Pro_xiazai, the
// resource download), on the stand-ins: builds the scene's objects, runs frames in game time, prints what the
// scripts log and what the texts show, and stops when the program quits or loads the next level.
// Usage (the stand-in server running, see stubs/Server):
//   HTTP_PROXY=http://127.0.0.1:8765 dotnet run --project start -- [--data DIR] [--fresh] [--resources DIR]
//     [--tap-on-fail] [--seconds N]
// --data: persistentDataPath (env START_DATA; default <temp>/ralmevan-start), kept between starts; --fresh
// empties it first. --tap-on-fail: taps the screen once the message asks for it. --seconds: game-time limit.
using System;
using System.Globalization;
using System.IO;
using RalmeVan;
using UnityEngine;
using UnityEngine.UI;

string data = Environment.GetEnvironmentVariable("START_DATA") ?? Path.Combine(Path.GetTempPath(), "ralmevan-start");
bool fresh = false, tapOnFail = false;
float seconds = 600;
for (int i = 0; i < args.Length; i++)
    switch (args[i])
    {
        case "--data": data = args[++i]; break;
        case "--resources": Host.ResourcesPath = Path.GetFullPath(args[++i]); break;
        case "--fresh": fresh = true; break;
        case "--tap-on-fail": tapOnFail = true; break;
        case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
        default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
    }
data = Path.GetFullPath(data);
if (fresh && Directory.Exists(data)) Directory.Delete(data, true);
Directory.CreateDirectory(data);
Host.PersistentDataPath = data;
Host.Reset();
Console.WriteLine($"[start] persistentDataPath {data}; HTTP_PROXY {Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "(not set)"}");
Console.WriteLine($"[start] PlayerPrefs First_using = \"{PlayerPrefs.GetString("First_using")}\"");

// The first scene: the progress slider (its handle "Handle_wugui"), the progress text, the countdown and message
// texts, the "To_Exit" button, and the object holding RalmeVanInit and Pro_xiazai.
GameObject Make(string name, Transform parent, params Type[] types)
{
    var go = new GameObject(name, types);
    if (parent != null) go.transform.SetParent(parent, false);
    return go;
}
var canvas = Make("Canvas", null).transform;
var slider = Make("Slider", canvas, typeof(Slider)).GetComponent<Slider>();
Make("Handle_wugui", Make("Handle Slide Area", slider.transform).transform, typeof(Image));
Text show = Make("show", canvas, typeof(Text)).GetComponent<Text>();
Text showTime = Make("show_time", canvas, typeof(Text)).GetComponent<Text>();
Text showMassage = Make("show_massage", canvas, typeof(Text)).GetComponent<Text>();
GameObject exit = Make("To_Exit", canvas, typeof(Image), typeof(Button));
var main = Make("Main", null);
var init = main.AddComponent<RalmeVanInit>();
init.show_time = showTime;
init.show_massage = showMassage;
exit.GetComponent<Button>().onClick.AddListener(init.To_Exit);
var pro = main.AddComponent<Pro_xiazai>();
pro.progress_load = slider;
pro.show = show;

string level = null;
Host.LevelLoaded += l => level = l;
Text[] texts = { show, showTime, showMassage };
string[] shown = { "", "", "" };
bool exitShown = true, tapped = false;
bool ran = Host.RunUntil(() =>
{
    for (int i = 0; i < texts.Length; i++)
        if (texts[i] != null && texts[i].text != shown[i])
            Console.WriteLine($"[text {texts[i].name}] {shown[i] = texts[i].text}");
    if (exit != null && exit.activeSelf != exitShown)
        Console.WriteLine($"[start] To_Exit {((exitShown = exit.activeSelf) ? "shown" : "hidden")}");
    if (tapOnFail && !tapped && showMassage != null && showMassage.text == "下载失败，请触碰屏幕继续下载资源")
    {
        tapped = true;
        Console.WriteLine("[start] tap on the screen");
        Host.ClickMouse(new Vector3(Screen.width / 2, Screen.height / 2, 0));
    }
    return Host.Quitted || level != null;
}, seconds);

if (level != null) Console.WriteLine($"[start] the program loads the level \"{level}\": stopped there");
else if (Host.Quitted) Console.WriteLine($"[start] the program quit; First_using = \"{PlayerPrefs.GetString("First_using")}\"");
else Console.WriteLine($"[start] neither quit nor a level load within {seconds} s game time");
return ran ? 0 : 1;
