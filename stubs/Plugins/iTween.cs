// Stand-in for the iTween tweening library: a small working replacement that moves, turns and scales objects over game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine, easeInOutSine, easeOutExpo, easeInBack, easeOutBack }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Rotate, Scale }

    Kind kind;
    Hashtable args;
    float begin, delay, duration = 1f, speed;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    bool isLocal, orientToPath, started, stopped;
    Vector3 from, to;
    Vector3[] path;

    // Keys are matched case-insensitively, as the code writes them.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

    // Called every frame: eases the object toward the position, arriving in about `time` seconds.
    public static void MoveUpdate(GameObject target, Vector3 position, float time)
    {
        Transform t = target.transform;
        float f = time > 0 ? Math.Min(1f, Time.deltaTime / time) : 1f;
        t.position = t.position + (position - t.position) * f;
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        // A running tween of the same kind with the same arguments carries on; otherwise the new one replaces it.
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.stopped || old.kind != kind) continue;
            if (SameArgs(old.args, args)) return;
            old.Stop();
        }
        // No callback keys such as "oncomplete", "onstart" or "onupdate" are read here, so nothing
        // is called when the tween starts, runs or ends, unlike iTween, which sends those messages
        // to the named method.
        iTween tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = args;
        tw.begin = Time.time;
        if (args.ContainsKey("time")) tw.duration = Num(args["time"]);
        if (args.ContainsKey("speed")) tw.speed = Num(args["speed"]);
        if (args.ContainsKey("delay")) tw.delay = Num(args["delay"]);
        if (args.ContainsKey("islocal")) tw.isLocal = (bool)args["islocal"];
        if (args.ContainsKey("orienttopath")) tw.orientToPath = (bool)args["orienttopath"];
        if (args.ContainsKey("easetype")) tw.ease = args["easetype"] is EaseType e ? e : Enum.TryParse(args["easetype"].ToString(), true, out EaseType es) ? es : EaseType.linear;
        if (args.ContainsKey("looptype")) tw.loop = args["looptype"] is LoopType l ? l : Enum.TryParse(args["looptype"].ToString(), true, out LoopType ls) ? ls : LoopType.none;
    }

    static float Num(object o) { return Convert.ToSingle(o); }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a == null || a.Count != b.Count) return false;
        foreach (DictionaryEntry e in b)
        {
            if (!a.ContainsKey(e.Key)) return false;
            object x = a[e.Key], y = e.Value;
            if (x is IList lx && y is IList ly)
            {
                if (lx.Count != ly.Count) return false;
                for (int i = 0; i < lx.Count; i++) if (!Equals(lx[i], ly[i])) return false;
            }
            else if (!Equals(x, y) && !(IsNum(x) && IsNum(y) && Num(x) == Num(y))) return false;
        }
        return true;
    }

    static bool IsNum(object o) { return o is int || o is float || o is double || o is long; }

    void Stop() { stopped = true; Destroy(this); }

    Vector3 Current()
    {
        if (kind == Kind.Move) return isLocal ? transform.localPosition : transform.position;
        if (kind == Kind.Rotate) return isLocal ? transform.localEulerAngles : transform.eulerAngles;
        return transform.localScale;
    }

    // The target value: "position"/"rotation"/"scale" (Vector3 or Transform), then single axes x, y, z.
    void Capture()
    {
        started = true;
        from = Current();
        to = from;
        string key = kind == Kind.Move ? "position" : kind == Kind.Rotate ? "rotation" : "scale";
        if (args.ContainsKey(key))
        {
            object v = args[key];
            if (v is Transform tr) to = kind == Kind.Move ? (isLocal ? tr.localPosition : tr.position) : kind == Kind.Rotate ? (isLocal ? tr.localEulerAngles : tr.eulerAngles) : tr.localScale;
            else to = (Vector3)v;
        }
        if (args.ContainsKey("x")) to.x = Num(args["x"]);
        if (args.ContainsKey("y")) to.y = Num(args["y"]);
        if (args.ContainsKey("z")) to.z = Num(args["z"]);
        float length = Length(from, to);
        if (kind == Kind.Move && args.ContainsKey("path"))
        {
            IList pts = (IList)args["path"];
            bool moveToPath = !args.ContainsKey("movetopath") || (bool)args["movetopath"];
            path = new Vector3[pts.Count + (moveToPath ? 1 : 0)];
            int n = 0;
            if (moveToPath) path[n++] = from;
            foreach (object p in pts) path[n++] = p is Transform t ? (isLocal ? t.localPosition : t.position) : (Vector3)p;
            length = 0;
            for (int i = 1; i < path.Length; i++) length += Length(path[i - 1], path[i]);
        }
        if (speed > 0) duration = length / speed;
    }

    static float Length(Vector3 a, Vector3 b)
    {
        float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
        return MathF.Sqrt(dx * dx + dy * dy + dz * dz);
    }

    void Update()
    {
        if (stopped) return;
        if (args == null) { Stop(); return; }
        float t = Time.time - begin - delay;
        if (t < 0) return;
        if (!started) Capture();
        float cycles = duration > 0 ? t / duration : 1f;
        if (loop == LoopType.none && cycles >= 1f) { Apply(1f); Stop(); return; }
        int n = (int)Math.Floor(cycles);
        float frac = cycles - n;
        Apply(loop == LoopType.pingPong && n % 2 == 1 ? 1f - frac : frac);
    }

    void Apply(float p)
    {
        float e = Ease(ease, p);
        if (kind == Kind.Rotate)
        {
            Vector3 r = new Vector3(from.x + Delta(from.x, to.x) * e, from.y + Delta(from.y, to.y) * e, from.z + Delta(from.z, to.z) * e);
            if (isLocal) transform.localEulerAngles = r; else transform.eulerAngles = r;
            return;
        }
        if (kind == Kind.Scale) { transform.localScale = from + (to - from) * e; return; }
        Vector3 pos = path != null ? OnPath(e) : from + (to - from) * e;
        Vector3 ahead = path != null ? OnPath(Math.Min(1f, e + 0.01f)) : to;
        if (isLocal) transform.localPosition = pos; else transform.position = pos;
        if (orientToPath) Face(ahead - pos);
        else if (args.ContainsKey("looktarget"))
        {
            object lt = args["looktarget"];
            Face((lt is Transform tr ? tr.position : (Vector3)lt) - transform.position);
        }
    }

    // Point at fraction f of the path's length (straight lines between the points).
    Vector3 OnPath(float f)
    {
        // The path is walked here as straight segments between the points, so the object turns
        // sharply at each point, unlike iTween, which moves along a Catmull-Rom curve through
        // them.
        if (path.Length == 1) return path[0];
        float total = 0;
        for (int i = 1; i < path.Length; i++) total += Length(path[i - 1], path[i]);
        float want = total * f;
        for (int i = 1; i < path.Length; i++)
        {
            float seg = Length(path[i - 1], path[i]);
            if (want <= seg || i == path.Length - 1) return seg > 0 ? path[i - 1] + (path[i] - path[i - 1]) * Math.Min(1f, want / seg) : path[i];
            want -= seg;
        }
        return path[path.Length - 1];
    }

    void Face(Vector3 d)
    {
        float flat = MathF.Sqrt(d.x * d.x + d.z * d.z);
        if (flat < 1e-6f && Math.Abs(d.y) < 1e-6f) return;
        const float deg = 180f / MathF.PI;
        transform.eulerAngles = new Vector3(-MathF.Atan2(d.y, flat) * deg, MathF.Atan2(d.x, d.z) * deg, 0);
    }

    // Shortest signed turn from a to b in degrees.
    static float Delta(float a, float b)
    {
        float d = (b - a) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    static float Ease(EaseType type, float p)
    {
        const float c1 = 1.70158f, c3 = c1 + 1f;
        switch (type)
        {
            case EaseType.easeInQuad: return p * p;
            case EaseType.easeOutQuad: return 1 - (1 - p) * (1 - p);
            case EaseType.easeInOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
            case EaseType.easeInCubic: return p * p * p;
            case EaseType.easeOutCubic: return 1 - (1 - p) * (1 - p) * (1 - p);
            case EaseType.easeInOutCubic: return p < 0.5f ? 4 * p * p * p : 1 - 4 * (1 - p) * (1 - p) * (1 - p);
            case EaseType.easeInSine: return 1 - MathF.Cos(p * MathF.PI / 2);
            case EaseType.easeOutSine: return MathF.Sin(p * MathF.PI / 2);
            case EaseType.easeInOutSine: return (1 - MathF.Cos(p * MathF.PI)) / 2;
            case EaseType.easeOutExpo: return p >= 1 ? 1 : 1 - MathF.Pow(2, -10 * p);
            case EaseType.easeInBack: return c3 * p * p * p - c1 * p * p;
            case EaseType.easeOutBack: return 1 + c3 * (p - 1) * (p - 1) * (p - 1) + c1 * (p - 1) * (p - 1);
            default: return p;
        }
    }
}
