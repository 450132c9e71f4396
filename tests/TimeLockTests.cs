/*
 * Drives two parental time-lock screens through scenes built in code. Each scene helper makes a
 * Canvas, adds the screen component, points its public fields at new UI children, hooks named
 * buttons to its handlers and then runs one frame. Tap finds buttons by name and clicks them, so a
 * button's name must match the name the test taps, and a hidden button cannot be found. Results
 * are read back from the screen's Text fields and from PlayerPrefs, and the second half of each
 * test expects those prefs to outlast Host.Reset.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>J05 and J06: the parental time lock screens, clicked and typed into as a parent would.</summary>
public class TimeLockTests : TestHost
{
    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();
    static Button Btn(string name, Transform parent, UnityAction call) { var b = Add<Button>(name, parent); b.onClick.AddListener(call); return b; }
    /// <summary>
    /// Gives the lock length in seconds and the password, joined by a space; after a 30-minute lock
    /// with password 1234 it reads "1800 1234".
    /// </summary>
    static string Prefs() => PlayerPrefs.GetInt("Parent_lock") + " " + PlayerPrefs.GetString("password");

    ALDEDOR.UI_sheZhi SheZhiScene()
    {
        var c = Make("Canvas"); var ui = c.AddComponent<ALDEDOR.UI_sheZhi>();
        ui.time_InputField = Add<InputField>("time_InputField", c.transform);
        ui.password_InputField = Add<InputField>("password_InputField", c.transform);
        ui.UpText = Add<Text>("UpText", c.transform); ui.DownText = Add<Text>("DownText", c.transform);
        Btn("xiaLa", c.transform, ui.xiaLa_Button);
        // The 30-minute button sits under fours_Button, so it can only be found once that panel is
        // active; J05 expects the panel hidden at start.
        Btn("30", Make("fours_Button", c.transform).transform, ui.two_Button);
        Btn("right", Make("password_Setting", c.transform).transform, ui.right_Button);
        Make("shezi_show", c.transform);
        Btn("On_Button", c.transform, ui.Open_Button); Btn("Off_Button", c.transform, ui.Close_Button);
        Host.Frame();
        return ui;
    }
    /// <summary>
    /// GameObject.Find returns only active objects, so each click in the path must leave the next
    /// name visible before the single frame at the end runs.
    /// </summary>
    static void Tap(params string[] path) { foreach (string p in path) Host.Click(GameObject.Find(p)); Host.Frame(); }

    [Fact]
    public void J05_PickThirtyMinutes_SetPassword_WrongEmpty_TurnOff()
    {
        var ui = SheZhiScene();
        Assert.Equal("未设置时间锁 请设置密码", ui.DownText.text + " " + ui.UpText.text);
        Assert.Null(GameObject.Find("fours_Button") ?? GameObject.Find("password_Setting") ?? GameObject.Find("Off_Button"));
        string Enter(string pw)
        {
            Tap("xiaLa", "30");
            ui.password_InputField.text = pw;
            Host.Frame();
            if (pw != "") Assert.Equal("正在输入密码", ui.DownText.text);
            Tap("right");
            return ui.DownText.text + " " + Prefs();
        }
        // This empty entry comes before any password exists, so the lock stays 0 and the password
        // pref stays empty.
        Assert.Equal("密码不能为空 0 ", Enter(""));
        Assert.Equal("时间锁设置成功，您的密码为1234 1800 1234", Enter("1234"));
        Assert.Equal("30分钟 请输入密码", ui.time_InputField.text + " " + ui.UpText.text);
        Assert.Null(GameObject.Find("password_Setting"));
        // Once a password is set, the same right button checks it instead of setting a new one; a
        // wrong entry keeps the saved prefs and, per the next assertion, clears the field.
        Assert.Equal("密码输入错误 1800 1234", Enter("12"));
        Assert.Equal("", ui.password_InputField.text);
        Assert.Equal("密码不能为空 1800 1234", Enter(""));
        Assert.Equal("时间锁30分钟设置完成 1800 1234", Enter("1234"));

        Host.Reset(); ui = SheZhiScene();                      // the screen opened again
        Assert.Equal("当前时间锁为：30分钟", ui.DownText.text);
        Tap("On_Button");
        // The On button clears the shown lock and writes 1000000000 as the lock value but keeps
        // the password; it also swaps which of On and Off is visible and hides shezi_show.
        Assert.Equal("未设置时间锁 1000000000 1234", ui.DownText.text + " " + Prefs());
        Assert.True(GameObject.Find("Off_Button") && !GameObject.Find("On_Button") && !GameObject.Find("shezi_show"));
        Tap("Off_Button");
        Assert.True(GameObject.Find("On_Button") && GameObject.Find("shezi_show"));
    }

    (Set_Time, Text, Func<string>) SetTimeScene()
    {
        var c = Make("Canvas"); var st = c.AddComponent<Set_Time>();
        st.password_InputField = Add<InputField>("password_InputField", c.transform);
        var hint = Add<Text>("Placeholder_password", st.password_InputField.transform);
        st.DownText = Add<Text>("DownText", c.transform);
        // Each handler is paired by index with its button name, and every button gets a child Text
        // so the digit it shows can be read.
        var digits = new UnityAction[] { st.First_Button_2_Set, st.Second_Button_1_Set, st.Second_Button_2_Set }
            .Select((a, i) => Btn(new[] { "First_Button_2", "Second_Button_1", "Second_Button_2" }[i], c.transform, a)).ToArray();
        foreach (var d in digits) Add<Text>("Text", d.transform);
        Btn("right", c.transform, st.right_Button);
        Host.Frame();
        return (st, hint, () => string.Concat(digits.Select(d => d.GetComponentInChildren<Text>().text)));
    }

    [Fact]
    public void J06_DigitLock_DigitsWrap_SetWrongEmpty_Restart()
    {
        var (st, hint, digits) = SetTimeScene();
        Assert.Equal("当前未设置时间锁 请设置密码 000", st.DownText.text + " " + hint.text + " " + digits());
        Tap("First_Button_2");
        for (int i = 0; i < 7; i++) Tap("Second_Button_1");     // tens of minutes: 0..5, then back to 0
        for (int i = 0; i < 15; i++) Tap("Second_Button_2");    // minutes: 0..9
        // Traced: one tap sets the hour digit to 1, seven taps on the 0..5 digit wrap round to 1,
        // and fifteen taps on the 0..9 digit end on 5, giving 115.
        Assert.Equal("115", digits());
        string Enter(string pw) { st.password_InputField.text = pw; Tap("right"); return st.DownText.text; }
        Assert.Equal("密码不能为空", Enter(""));
        Assert.Equal("时间锁设置成功，您的密码为1234", Enter("1234"));
        // 1 h 15 min is 75 minutes, and 75 × 60 = 4500 seconds; Show_time keeps the readable form.
        Assert.Equal("4500 1234 1小时15分钟", Prefs() + " " + PlayerPrefs.GetString("Show_time"));
        Assert.Equal("密码输入错误", Enter("99"));
        Assert.Equal("密码不能为空", Enter(""));
        Tap("First_Button_2");
        Assert.Equal("时间锁2小时15分钟设置成功！", Enter("1234"));
        // One more hour tap makes 2 h 15 min, which is 135 × 60 = 8100 seconds.
        Assert.Equal("8100 1234", Prefs());

        Host.Reset(); (st, hint, digits) = SetTimeScene();    // the screen opened again
        Assert.Equal("当前时间锁为2小时15分钟 请输入密码 215", st.DownText.text + " " + hint.text + " " + digits());
    }
}
