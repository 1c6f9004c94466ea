/*
 * Stands in for the Unity player loop. Start resets the engine, points scene and prefab building
 * at Scenes, loads the first scene and runs one frame. Frame then advances the engine by a fixed
 * 1/30 s and sleeps that long only when RealTime is set. Exec splits a typed line into words and
 * turns it into simulated gestures, a reflected method call, a key, a wait or a scene load. It
 * follows most commands with one frame so their effects land before the next line. Named, Under
 * and ScreenOf locate objects for these commands, and Show prints components and values read by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>Plays the Unity player's part: builds the scenes of the table, runs frames at a fixed step and turns
/// typed commands into the touches, keys and clicks a player makes.</summary>
public static class Runner
{
    /// <summary>
    /// Thirty frames a second: Wait(1) runs Math.Round(1 / Step) = 30 frames, and in real time each
    /// frame sleeps (int)33.3 = 33 ms.
    /// </summary>
    public const float Step = 1f / 30;
    /// <summary>Frames take their real time (the interactive start); tests run them back to back.</summary>
    public static bool RealTime;

    public static void Start(string dataDir = null)
    {
        Engine.Reset();
        Debug.Echo = RealTime;
        // The data directory is replaced only when --data was given, and this happens before
        // PlayerPrefs.Reload and Servers.Start run.
        if (dataDir != null) Application.persistentDataPath = dataDir;
        PlayerPrefs.Reload();
        Servers.Start();
        // Both builders are assigned before LoadNow, so they are already in place when the first
        // scene loads.
        Engine.SceneBuilder = Scenes.Build;
        Resources.PrefabBuilder = Scenes.Prefab;
        Engine.LoadNow(Scenes.First);
        Frame();
    }

    public static void Frame()
    {
        Engine.Step(Step);
        if (RealTime) Thread.Sleep((int)(Step * 1000));
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded, not truncated: 0.1 s gives 3 frames, while anything under
        // half a step, such as 0.01 s, gives none.
        for (int i = 0; i < Math.Round(seconds / Step); i++) Frame();
    }

    /// <summary>Runs frames until the condition holds (servers answer on other threads); false after the time is up.</summary>
    public static bool WaitUntil(Func<bool> condition, float realSeconds = 10)
    {
        // The limit is wall-clock time rather than a frame count, because the awaited answers come
        // from other threads and not from frame steps.
        var end = DateTime.UtcNow.AddSeconds(realSeconds);
        while (!condition())
        {
            // The condition is tested before the deadline, so a condition that already holds
            // returns true without running a frame.
            if (DateTime.UtcNow > end) return false;
            Frame();
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>
    /// A name with a slash is treated as a hierarchy path for GameObject.Find. A plain name matches
    /// the first object from Engine.AllObjects(false) with exactly that name.
    /// </summary>
    public static GameObject Named(string name) =>
        name.Contains("/") ? GameObject.Find(name) : Engine.AllObjects(false).FirstOrDefault(g => g.name == name);

    public static T Find<T>() where T : Component => Engine.AllObjects(false).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>Carries out one typed command and returns what it prints.</summary>
    public static string Exec(string line)
    {
        // Runs of spaces are dropped, so "tap  10   20" still gives three words.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        string output = "";
        switch (w[0])
        {
            case "press": output = Press(w[1], w.Skip(2).ToArray()); break;
            // Exactly two arguments are read as a screen point, and the object is looked up under
            // it. Any other count is joined back with spaces into a name or path, so names
            // containing spaces still work.
            case "tap": output = w.Length == 3 ? Tap(Point(w[1], w[2]), Under(Point(w[1], w[2]))) : Tap(string.Join(" ", w.Skip(1))); break;
            case "down": FingerGestures.SimulateDown(Point(w[1], w[2]), Under(Point(w[1], w[2]))); break;
            case "up": FingerGestures.SimulateUp(Point(w[1], w[2]), Under(Point(w[1], w[2]))); break;
            case "drag": FingerGestures.SimulateDrag(Point(w[1], w[2]), Point(w[3], w[4])); break;
            case "key": Input.Press(w[1]); break;
            // wait returns early and skips the trailing frame, so "wait 1" runs 30 frames, not 31.
            // Unknown commands also run no frame.
            case "wait": Wait(Num(w[1])); return "";
            case "scene": Engine.LoadNow(w[1]); break;
            case "show": output = Show(); break;
            default: return "unknown command: " + w[0];
        }
        Frame();
        return output;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static Vector2 Point(string x, string y) => new Vector2(Num(x), Num(y));

    static Vector2 ScreenOf(GameObject g)
    {
        var cam = Camera.main;
        // Without a main camera, the world origin is taken as the screen centre: on a 640×960
        // screen, position (0,0) maps to (320,480).
        return cam != null ? (Vector2)cam.WorldToScreenPoint(g.transform.position) : new Vector2(g.transform.position.x + Screen.width / 2f, g.transform.position.y + Screen.height / 2f);
    }

    /// <summary>The object with a collider nearest the point, within a finger's width.</summary>
    static GameObject Under(Vector2 p) => Engine.AllObjects(false)
        .Where(g => g.GetComponent<BoxCollider>() is BoxCollider c && c.enabled)
        .Select(g => (g, d: (ScreenOf(g) - p).magnitude)).Where(x => x.d < 40).OrderBy(x => x.d).Select(x => x.g).FirstOrDefault();

    static string Tap(string name)
    {
        var go = Named(name);
        return go == null ? "no active object " + name : Tap(ScreenOf(go), go);
    }

    static string Tap(Vector2 p, GameObject go)
    {
        // NGUI's click comes before the gestures' finger-up: the game's buttons tell the cannon not to shoot.
        FingerGestures.SimulateDown(p, go);
        // go is null when a tap by point found no collider within 40 pixels. The click is then
        // skipped, but the finger events are still sent.
        go?.SendMessage("OnClick");
        FingerGestures.SimulateUp(p, go);
        FingerGestures.SimulateTap(p, go);
        return "";
    }

    static string Press(string target, string[] args)
    {
        // The last dot splits the target, so "InGameUI.OnPauseButton" calls OnPauseButton on an
        // enabled InGameUI.
        int dot = target.LastIndexOf('.');
        string type = target.Substring(0, dot), method = target.Substring(dot + 1);
        // Components are matched by simple type name and must be enabled. The first one with a
        // fitting method is invoked, and the search ends there.
        foreach (var c in Engine.AllObjects(false).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(c => c.GetType().Name == type && c.enabled))
        {
            // An overload fits when the typed arguments cover all its required parameters and
            // don't exceed its total. For example, a method (int a, int b = 0) accepts one or two
            // arguments.
            var m = Messages.Methods(c.GetType(), method).FirstOrDefault(x => x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
            if (m == null) continue;
            var ps = m.GetParameters();
            // Parameters beyond the typed arguments take their declared default values.
            var values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            // An exception thrown inside the method arrives wrapped. Its inner exception is
            // logged, and its message becomes the command's output.
            try { m.Invoke(c, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return "error: " + e.InnerException.Message; }
            return "";
        }
        return "no active " + target;
    }

    /// <summary>
    /// Enum names are parsed case-insensitively. Other types go through ChangeType with the
    /// invariant culture, so "0.5" reads the same on any locale.
    /// </summary>
    static object Convert(string s, Type t) =>
        t.IsEnum ? Enum.Parse(t, s, true) : t == typeof(string) ? s : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    /// <summary>
    /// Each entry is "TypeName.Property"; Show prints that property only for components whose type
    /// name matches exactly.
    /// </summary>
    static readonly string[] Shown = { "UILabel.text", "UISprite.spriteName", "UISlider.value", "UIProgressBar.value", "tk2dTextMesh.text", "tk2dSpriteAnimator.CurrentClip" };

    /// <summary>The active objects with their game components, labels, sprites and bars.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (var g in Engine.AllObjects(false))
        {
            var parts = new List<string>();
            foreach (var c in g.GetComponents<Component>())
            {
                string tn = c.GetType().Name;
                // Components from the Game assembly are listed by type name alone.
                if (c.GetType().Assembly.GetName().Name == "Game") parts.Add(tn);
                foreach (var s in Shown.Where(s => s.StartsWith(tn + ".")))
                {
                    // A property the component lacks, or one whose value is null, adds nothing.
                    var v = c.GetType().GetProperty(s.Substring(tn.Length + 1))?.GetValue(c);
                    // Floats print with up to two decimals (2/3 as 0.67, 1 as 1); every other
                    // value is printed in quotes.
                    if (v != null) parts.Add(tn + "=" + (v is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : "\"" + v + "\""));
                }
            }
            // Where things fly and lie in the level: pooled objects and the world's sprites.
            if (parts.Count > 0 && (g.transform.parent == null ? g.GetComponent<UISprite>() != null : g.transform.parent.GetComponent<SpawnPool>() != null))
                parts.Add(string.Format(CultureInfo.InvariantCulture, "at ({0:0},{1:0})", g.transform.position.x, g.transform.position.y));
            // Objects with nothing to show are left out entirely, position included.
            if (parts.Count > 0) sb.AppendLine(PathOf(g.transform) + "  " + string.Join("  ", parts));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Builds the path from the root down, for example /UI Root (2D)/InGameUI/Panel.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
}
