using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a clean stand-in: a fresh persistentDataPath, no objects, time 0. The stand-in
/// server runs for the whole test run and HTTP_PROXY points the app's hosts at it.
/// </summary>
public abstract class TestHost : IDisposable
{
    public static StandInServer Server;

    [ModuleInitializer]
    internal static void StartServer()
    {
        Server = StandInServer.Start(0, null);
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + Server.Port);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Port);
        Environment.SetEnvironmentVariable("NO_PROXY", "");
        Environment.SetEnvironmentVariable("no_proxy", "");
    }

    protected readonly string Persistent;

    protected TestHost()
    {
        Persistent = Path.Combine(Path.GetTempPath(), "standin-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Persistent);
        Host.PersistentDataPath = Persistent;
        Host.EchoLog = Environment.GetEnvironmentVariable("TEST_ECHO_LOG") == "1";
        Host.Reset();
        Vuforia.CameraDevice.ResetAll();
    }

    /// <summary>A scene object with the given components, as the scene would hold it.</summary>
    protected static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public virtual void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(Persistent, true); } catch (IOException) { }
    }
}
