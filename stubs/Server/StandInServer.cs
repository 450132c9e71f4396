// Stand-in for the app's servers: an HTTP proxy on 127.0.0.1 that answers by host (res.example files, the licence check that always refuses, a plain sign-in service).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class StandInServer : IDisposable
{
    readonly TcpListener listener;
    string resFolder;
    readonly HashSet<string> sessions = new HashSet<string>();
    public int Port { get; }
    /// <summary>The folder served as res.example (a test may point it elsewhere for a while).</summary>
    public string ResFolder { get => resFolder; set => resFolder = Path.GetFullPath(value); }
    /// <summary>Told each request: method, URL and status.</summary>
    public Action<string> Log;

    /// <summary>Listens on 127.0.0.1:port (0 picks a free port, see Port) serving res.example from resFolder.</summary>
    public static StandInServer Start(int port, string resFolder) => new StandInServer(port, resFolder ?? DefaultResFolder);

    StandInServer(int port, string resFolder)
    {
        this.resFolder = Path.GetFullPath(resFolder);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(AcceptLoop);
    }

    public void Dispose() => listener.Stop();

    /// <summary>stubs/Server/res of the checkout (found by walking up to App.slnx), else ./res.</summary>
    public static string DefaultResFolder
    {
        get
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "App.slnx"))) return Path.Combine(d.FullName, "stubs", "Server", "res");
            return Path.GetFullPath("res");
        }
    }

    async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient c;
            try { c = await listener.AcceptTcpClientAsync(); } catch { return; }
            _ = Task.Run(() => { using (c) try { Handle(c.GetStream()); } catch (IOException) { } });
        }
    }

    // One request per connection (HTTP/1.1, Connection: close).
    void Handle(NetworkStream ns)
    {
        var s = new BufferedStream(ns);
        string[] start = ReadLine(s).Split(' ');
        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        for (string l; (l = ReadLine(s)) != "";)
        {
            int i = l.IndexOf(':');
            if (i > 0) headers[l.Substring(0, i).Trim()] = l.Substring(i + 1).Trim();
        }
        if (headers.TryGetValue("Expect", out var ex) && ex.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            Write(ns, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
        byte[] body = ReadBody(s, headers);
        // Absolute form from a proxy client ("GET http://host/path HTTP/1.1"); origin form uses Host.
        var uri = start[1].StartsWith("/") ? new Uri("http://" + (headers.TryGetValue("Host", out var h) ? h : "localhost") + start[1]) : new Uri(start[1]);
        headers.TryGetValue("Cookie", out var cookie);
        Reply r = uri.Host == "res.example" ? ResFile(uri)
            : (uri.Host == "api.example" || uri.Host == "project.example") && uri.AbsolutePath.StartsWith("/mojing/index.php") ? Php(uri, body, cookie)
            : new Reply(404, "text/plain", "no such host: " + uri.Host);
        Log?.Invoke($"{start[0]} {uri} {r.Status}");
        var head = new StringBuilder($"HTTP/1.1 {r.Status} {(r.Status == 200 ? "OK" : "Not Found")}\r\nContent-Type: {r.Type}\r\nContent-Length: {r.Body.Length}\r\nConnection: close\r\n");
        if (r.SetCookie != null) head.Append("Set-Cookie: " + r.SetCookie + "\r\n");
        Write(ns, Encoding.ASCII.GetBytes(head.Append("\r\n").ToString()));
        if (start[0] != "HEAD") Write(ns, r.Body);
    }

    sealed class Reply
    {
        public int Status; public string Type; public byte[] Body; public string SetCookie;
        public Reply(int status, string type, byte[] body) { Status = status; Type = type; Body = body; }
        public Reply(int status, string type, string text) : this(status, type, Encoding.UTF8.GetBytes(text)) { }
    }

    Reply ResFile(Uri uri)
    {
        string p = Path.GetFullPath(Path.Combine(resFolder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
        if (!p.StartsWith(resFolder + Path.DirectorySeparatorChar) || !File.Exists(p)) return new Reply(404, "text/plain", "not found: " + uri.AbsolutePath);
        return new Reply(200, "application/octet-stream", File.ReadAllBytes(p));
    }

    // index.php: route from "r" (query or form) or the path after index.php; a trailing android/ios is the platform.
    Reply Php(Uri uri, byte[] body, string cookie)
    {
        var f = ParseForm(uri.Query.TrimStart('?'));
        foreach (var kv in ParseForm(Encoding.UTF8.GetString(body))) f[kv.Key] = kv.Value;
        string route = f.TryGetValue("r", out var rv) ? rv : uri.AbsolutePath.Substring("/mojing/index.php".Length);
        var seg = new List<string>(route.Trim('/').Split('/'));
        string platform = null;
        if (seg.Count > 1 && (seg[^1] == "android" || seg[^1] == "ios")) { platform = seg[^1]; seg.RemoveAt(seg.Count - 1); }
        string name = seg[^1].ToLowerInvariant();
        string Get(string k) => f.TryGetValue(k, out var v) ? v : "";

        // The licence check: no device is ever made active.
        if (name == "active")
            return Json(null, ("code", 0), ("info", Get("code") == "" ? "code is empty!" : "code is not exist!"));
        if (name == "active_state")
            return Json(null, ("code", 1), ("info", "False"));

        string sid = null;
        if (cookie != null)
            foreach (var c in cookie.Split(';'))
                if (c.Trim().StartsWith("PHPSESSID=")) sid = c.Trim().Substring(10);
        bool session;
        lock (sessions) session = sid != null && sessions.Contains(sid);

        string[] need; string info;
        switch (name)
        {
            case "login": need = new[] { "identify", "password" }; info = "login success"; break;
            case "logout": need = new string[0]; info = "logout success"; break;
            case "reg": need = new[] { "nickname", "identify", "password", "valicode" }; info = "register success"; break;
            case "getcode": need = new[] { "identify" }; info = "code sent"; break;
            case "getisshare": need = new[] { "nickname" }; info = "nickname is free"; break;
            case "forgetpw": need = new[] { "identify", "password", "valicode" }; info = "password changed"; break;
            case "resetpw": need = new[] { "valicode", "password" }; info = "password reset"; break;
            case "bindingtoid": need = new[] { "phone", "accode" }; info = "phone bound"; break;
            case "modifyusername": need = new[] { "userid", "username" }; info = "username changed"; break;
            case "checkremote": need = new string[0]; info = "online"; break;
            case "getpushinfo": need = new string[0]; info = "no push"; break;
            case "getversioninfo": case "version": need = new string[0]; info = "1.0"; break;
            case "getconfig": need = new string[0]; info = "config"; break;
            default: return new Reply(404, "text/plain", "no such route: " + route);
        }
        foreach (var k in need)
            if (Get(k) == "") return Json(null, ("code", 0), ("info", k + " is empty!"), ("session", session));

        string setCookie = null;
        if (name == "login" || name == "getcode" || name == "getisshare")
        {
            if (!session) { sid = Guid.NewGuid().ToString("N"); lock (sessions) sessions.Add(sid); }
            setCookie = "PHPSESSID=" + sid + "; path=/";
        }
        if (name == "logout" && sid != null) lock (sessions) sessions.Remove(sid);

        var fields = new List<(string, object)> { ("code", 1), ("info", info) };
        foreach (var kv in f)
            if (kv.Key != "r" && kv.Key != "password") fields.Add((kv.Key, kv.Value));
        if (platform != null) fields.Add(("platform", platform));
        fields.Add(("session", session));
        return Json(setCookie, fields.ToArray());
    }

    static Reply Json(string setCookie, params (string, object)[] fields)
    {
        var d = new Dictionary<string, object>();
        foreach (var (k, v) in fields) d[k] = v;
        var text = JsonSerializer.Serialize(d, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        return new Reply(200, "application/json; charset=utf-8", text) { SetCookie = setCookie };
    }

    static Dictionary<string, string> ParseForm(string s)
    {
        var d = new Dictionary<string, string>();
        foreach (var pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf('=');
            string k = i < 0 ? pair : pair.Substring(0, i), v = i < 0 ? "" : pair.Substring(i + 1);
            d[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
        }
        return d;
    }

    static string ReadLine(Stream s)
    {
        var b = new List<byte>();
        for (int c; (c = s.ReadByte()) != '\n';)
        {
            if (c < 0) throw new IOException("connection closed");
            if (c != '\r') b.Add((byte)c);
        }
        return Encoding.UTF8.GetString(b.ToArray());
    }

    static byte[] ReadBody(Stream s, Dictionary<string, string> headers)
    {
        var ms = new MemoryStream();
        if (headers.TryGetValue("Content-Length", out var cl)) Copy(s, ms, int.Parse(cl));
        else if (headers.TryGetValue("Transfer-Encoding", out var te) && te.Contains("chunked"))
        {
            for (int n; (n = Convert.ToInt32(ReadLine(s).Split(';')[0].Trim(), 16)) > 0; ReadLine(s)) Copy(s, ms, n);
            while (ReadLine(s) != "") { }
        }
        return ms.ToArray();
    }

    static void Copy(Stream s, Stream to, int n)
    {
        var buf = new byte[n];
        for (int got = 0, r; got < n; got += r)
            if ((r = s.Read(buf, got, n - got)) <= 0) throw new IOException("connection closed");
        to.Write(buf, 0, n);
    }

    static void Write(Stream s, byte[] b) => s.Write(b, 0, b.Length);
}
