// Stand-in for the iTween tweening plug-in (iTween, iTweenPath): tweens run frame by frame as a component on the
// tweened object and report by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutExpo, linear, easeInOutBounce }

    string kind;
    Hashtable args;
    Func<iTween, Action<float>> begin;   // captures the start values once the delay is over
    Action<float> sample;
    float duration, delay, elapsed;
    EaseType ease = EaseType.easeOutExpo;
    bool stopped;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));

    /// <summary>To "position" (world, or local with "islocal"), or along the curve through "path".</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = args["islocal"] is true;
        if (args["path"] is Vector3[] path)
        {
            Vector3[] points = Pad(path);
            Launch(target, "move", args, tw => p => Place(tw.transform, local, Interp(points, tw.Ease(p))));
        }
        else
        {
            Vector3 to = (Vector3)args["position"];
            Launch(target, "move", args, tw =>
            {
                Vector3 from = local ? tw.transform.localPosition : tw.transform.position;
                return p => Place(tw.transform, local, Vector3.LerpUnclamped(from, to, tw.Ease(p)));
            });
        }
    }

    /// <summary>Jumps to "position" and moves back to where the object was.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        bool local = args["islocal"] is true;
        Vector3 to = local ? target.transform.localPosition : target.transform.position, from = (Vector3)args["position"];
        Place(target.transform, local, from);
        Launch(target, "move", args, tw => p => Place(tw.transform, local, Vector3.LerpUnclamped(from, to, tw.Ease(p))));
    }

    /// <summary>Sends "onupdate" each frame with a float going from "from" to "to".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]);
        Launch(target, "value", args, tw => p => tw.Send("onupdate", from + (to - from) * tw.Ease(p)));
    }

    /// <summary>The scale overshoots by "amount", wobbles and settles back where it was.</summary>
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Vector3 amount = (Vector3)args["amount"];
        Launch(target, "punch", args, tw =>
        {
            Vector3 start = tw.transform.localScale;
            return p => tw.transform.localScale = start + amount * (Mathf.Sin(p * 6 * Mathf.PI) * (1 - p));
        });
    }

    /// <summary>Shakes by up to "amount", dying down, and ends where it started.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Vector3 amount = (Vector3)args["amount"];
        bool local = args["islocal"] is true;
        Launch(target, "shake", args, tw =>
        {
            Vector3 start = local ? tw.transform.localPosition : tw.transform.position;
            return p => Place(tw.transform, local, start + amount * (Mathf.Sin(p * 50) * (1 - p)));
        });
    }

    /// <summary>Starts at scale and returns to the current scale.</summary>
    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        Vector3 to = target.transform.localScale;
        target.transform.localScale = scale;
        Launch(target, "scale", Hash("time", time), tw => p => tw.transform.localScale = Vector3.LerpUnclamped(scale, to, tw.Ease(p)));
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (var tw in target.GetComponents<iTween>())
            if (Equals(tw.args["name"], name)) tw.Stop();
    }

    public static float PathLength(Vector3[] path)
    {
        Vector3[] points = Pad(path);
        int steps = path.Length * 20;
        float length = 0;
        Vector3 previous = Interp(points, 0);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 next = Interp(points, (float)i / steps);
            length += Vector3.Distance(previous, next);
            previous = next;
        }
        return length;
    }

    public static Vector3 PointOnPath(Vector3[] path, float percent) => Interp(Pad(path), percent);

    // A new tween stops the running ones of its kind on that object (value tweens run side by side).
    static void Launch(GameObject target, string kind, Hashtable args, Func<iTween, Action<float>> begin)
    {
        if (kind != "value")
            foreach (var old in target.GetComponents<iTween>())
                if (old.kind == kind) old.Stop();
        var tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = args;
        tw.begin = begin;
        tw.duration = args["time"] == null ? 1 : Convert.ToSingle(args["time"]);
        tw.delay = args["delay"] == null ? 0 : Convert.ToSingle(args["delay"]);
        if (args["easetype"] is EaseType e) tw.ease = e;
        else if (args["easetype"] is string s) Enum.TryParse(s, out tw.ease);
    }

    void Stop()
    {
        stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (stopped) return;
        float dt = args["ignoretimescale"] is true ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0) { delay -= dt; return; }
        if (sample == null) sample = begin(this);
        elapsed += dt;
        float p = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        sample(p);
        if (p < 1) return;
        Stop();
        Send("oncomplete", null);
    }

    void Send(string callback, object value)
    {
        if (!(args[callback] is string method)) return;
        GameObject to = args[callback + "target"] as GameObject ?? gameObject;
        if (!to) return;
        if (value == null) to.SendMessage(method); else to.SendMessage(method, value);
    }

    float Ease(float p)
    {
        switch (ease)
        {
            case EaseType.linear: return p;
            case EaseType.easeInOutBounce: return p < 0.5f ? (1 - BounceOut(1 - 2 * p)) / 2 : (1 + BounceOut(2 * p - 1)) / 2;
            default: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
        }
    }

    static float BounceOut(float p)
    {
        const float k = 7.5625f, d = 2.75f;
        if (p < 1 / d) return k * p * p;
        if (p < 2 / d) { p -= 1.5f / d; return k * p * p + 0.75f; }
        if (p < 2.5f / d) { p -= 2.25f / d; return k * p * p + 0.9375f; }
        p -= 2.625f / d;
        return k * p * p + 0.984375f;
    }

    static void Place(Transform t, bool local, Vector3 v)
    {
        if (local) t.localPosition = v; else t.position = v;
    }

    // The path with an extra control point before the first and after the last node.
    static Vector3[] Pad(Vector3[] path)
    {
        var points = new Vector3[path.Length + 2];
        Array.Copy(path, 0, points, 1, path.Length);
        int n = points.Length;
        points[0] = points[1] + (points[1] - points[Math.Min(2, n - 2)]);
        points[n - 1] = points[n - 2] + (points[n - 2] - points[Math.Max(n - 3, 1)]);
        return points;
    }

    // Catmull-Rom curve through the padded points, t in 0..1.
    static Vector3 Interp(Vector3[] pts, float t)
    {
        int sections = pts.Length - 3;
        int i = Math.Min((int)Math.Floor(t * sections), sections - 1);
        float u = t * sections - i;
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}

/// <summary>A named path of nodes laid out in the scene; registered when enabled.</summary>
public class iTweenPath : MonoBehaviour
{
    static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>(StringComparer.OrdinalIgnoreCase);
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable() => paths[pathName] = this;

    /// <summary>A copy of the nodes of the path of that name, or null.</summary>
    public static Vector3[] GetPath(string requestedName) =>
        paths.TryGetValue(requestedName, out var p) && p ? p.nodes.ToArray() : null;

    public static void ClearPath() => paths.Clear();
}
