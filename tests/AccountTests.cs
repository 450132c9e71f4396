/*
 * Calls the ServerInteraction account and service endpoints and checks the text their callbacks
 * deliver. It also checks how the cookie store persists through PlayerPrefs and how AsyncHttp
 * reports errors. Ask pumps frames until a callback fires and requires that callback to run on the
 * main thread. That is why the constructor initialises ALDEDOR.ThreadWrapper. All calls share one
 * cookie store, so the order of calls within a test decides the session state each reply reports.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ALDEDOR;
using UnityEngine;
using Xunit;
using static ALDEDOR.ServerInteraction;

public class AccountTests : NetTest
{
    const string U = "http://api.example/mojing/index.php/user/";

    /// <summary>
    /// ThreadWrapper.Init lets network callbacks be handed to the main thread and run there as
    /// frames are pumped.
    /// </summary>
    public AccountTests() { Boot(); ALDEDOR.ThreadWrapper.Init(); }

    /// <summary>Makes the call, runs frames until its callback; the callback must come on the main thread.</summary>
    static string Ask(Action<Action<string>> call)
    {
        // `main` is read inside the callback itself, so the assertion checks the thread the
        // callback actually ran on.
        string got = null; bool done = false, main = false;
        call(t => { got = t; main = Host.IsMainThread; done = true; });
        Until(() => done);
        Assert.True(main);
        return got;
    }

    static void Says(string part, Action<Action<string>> call) => Assert.Contains(part, Ask(call));

    [Fact]
    public void AccountCalls()
    {
        // Each reply's "session" field shows whether the request carried a session cookie.
        // Registering turns it on, and after logout the next call shows it off again, so these
        // calls must keep this order.
        Says("logout success", cb => LogOut(U + "logout", cb));
        Says("\"identify\":\"13800000000\",\"session\":false}", cb => GetCode(U + "getcode", "13800000000", cb));
        Says("\"nickname\":\"nick\",\"identify\":\"13800000000\",\"valicode\":\"4321\",\"session\":true}", cb => Reg(U + "reg", "nick", "13800000000", "pw", "4321", cb));
        Says("\"nickname\":\"nick\",\"session\":true}", cb => GetIsShare(U + "getisshare", "nick", cb));
        Says("\"info\":\"login success\",\"identify\":\"13800000000\",\"session\":false}", cb => Login(U + "login", "13800000000", "pw", cb));
        Says("\"valicode\":\"4321\",\"session\":true}", cb => ForgetPW(U + "forgetpw", "13800000000", "pw2", "4321", cb));
        Says("\"valicode\":\"4321\",\"session\":true}", cb => ResetPW(U + "resetpw", "4321", "pw3", cb));
        Says("\"phone\":\"13900000000\",\"accode\":\"77\",\"session\":true}", cb => BindingToID(U + "bindingtoid", "13900000000", "77", cb));
        Says("\"info\":\"logout success\",\"session\":true}", cb => LogOut(U + "logout", cb));
        Says("\"userid\":\"5\",\"username\":\"Ann\",\"session\":false}", cb => ModifyUserName(U + "modifyusername", "5", "Ann", cb));
    }

    [Fact]
    public void ServiceCalls()
    {
        bool err = true;
        // CheckRemote passes both the text and an error flag. A reachable endpoint gives false,
        // and an unknown host gives true along with the resolver's message.
        Says("\"info\":\"online\"", cb => CheckRemote(U + "checkremote", (t, e) => { err = e; cb(t); }));
        Assert.False(err);
        Says("no such host", cb => CheckRemote("http://gone.example/", (t, e) => { err = e; cb(t); }));
        Assert.True(err);
        Says("\"info\":\"no push\"", cb => GetPushInfo(U + "getpushinfo", cb));
        Says("\"platform\":\"android\"", cb => GetVersionInfo(U + "version", cb));
        // GetConfig hands back the request object itself, so the test turns an error into null.
        Says("\"info\":\"config\"", cb => GetConfig(U + "getconfig", h => cb(h.HasError ? null : h.Text)));
    }

    [Fact]
    public void CookiesThroughPlayerPrefs()
    {
        Ask(cb => LogOut(U + "logout", cb));
        // The cookie store is saved after logout, giving a string with no session. It is saved
        // again after login, giving one that has a session.
        SerializeCookieCollection();
        string none = PlayerPrefs.GetString("HTTPCookie");
        Ask(cb => Login(U + "login", "13800000000", "pw", cb));
        SerializeCookieCollection();
        string session = PlayerPrefs.GetString("HTTPCookie");
        // Loading the session-free string and saving it again reproduces the same string, so the
        // round trip through PlayerPrefs loses nothing.
        PlayerPrefs.SetString("HTTPCookie", none);
        DeserializeCookieCollection();
        SerializeCookieCollection();
        Assert.Equal(none, PlayerPrefs.GetString("HTTPCookie"));
        // After the session-free cookies are loaded, requests go out without a session. Loading
        // the saved session string brings it back.
        Says("\"session\":false}", cb => CheckRemote(U + "checkremote", (t, e) => cb(t)));
        PlayerPrefs.SetString("HTTPCookie", session);
        DeserializeCookieCollection();
        Says("\"session\":true}", cb => CheckRemote(U + "checkremote", (t, e) => cb(t)));
    }

    /// <summary>
    /// Blocks the test thread on an event, not on frames, so the completion callback can run on
    /// whichever thread AsyncHttp uses. The wait gives up after 20 s.
    /// </summary>
    static AsyncHttp Get(string url, int timeout)
    {
        var done = new ManualResetEventSlim();
        var h = AsyncHttp.Request(url, AsyncHttp.eRequestType.GET, null, null, null, timeout, null, _ => done.Set(), false);
        Assert.True(done.Wait(20000));
        return h;
    }

    [Fact]
    public void AsyncHttpErrors()
    {
        var d = new Dictionary<string, string> { { "r", "ajax/active_state" }, { "machine_id", "A1" } };
        // CreateGetStr starts with "?" and joins key=value pairs with "&" in the dictionary's
        // order. An empty dictionary gives "".
        Assert.Equal("?r=ajax/active_state&machine_id=A1", AsyncHttp.CreateGetStr(d));
        Assert.Equal("", AsyncHttp.CreateGetStr(new Dictionary<string, string>()));
        var h = Get("http://res.example/none", 5000);
        Assert.True(h.HasError);
        // A 404 counts as an error but keeps both the response and the body text.
        Assert.Equal((HttpStatusCode.NotFound, "not found: /none"), (h.httpRes.StatusCode, h.Text));
        // With the server down there is no response and no text, only the error flag.
        ServerDown(() => h = Get("http://res.example/none", 5000));
        Assert.True(h.HasError && h.httpRes == null && h.Text == null);
        var t = DateTime.Now;
        // A 300 ms timeout against a server that is down must end the request in well under the 5
        // s limit.
        ServerDown(() => h = Get("http://res.example/none", 300), silent: true);
        Assert.True(h.HasError && h.httpRes == null && h.Text == null);
        Assert.InRange((DateTime.Now - t).TotalSeconds, 0.2, 5);
    }
}
