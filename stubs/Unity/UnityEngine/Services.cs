// Stand-in for the Unity engine's static services and assets: Time, Screen, Input, Application, Debug,
// PlayerPrefs (kept in a file), Resources (read from src/Resources), WWW (real HTTP), and the plain components
// the game touches (Camera, AudioSource, ParticleSystem, Animation, colliders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// This stub never resets timeSinceLevelLoad when a scene loads, unlike Unity, where it
        /// counts from the last load.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount => Engine.Frame;
        public static float timeScale { get; set; } = 1f;
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // In this stub realtimeSinceStartup grows only by the steps passed to Advance, unlike
            // Unity, which follows wall-clock time.
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 960;
    }

    public enum KeyCode { None, Escape, Return, Space, Menu }

    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The host presses a key for the next frame.</summary>
        public static void Press(string key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyDown(string key) => down.Contains(key);
        /// <summary>
        /// In this stub GetKey is true only in the frame of a press, like GetKeyDown, unlike Unity,
        /// which keeps it true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key.ToString());
        internal static void EndFrame() => down.Clear();
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, WindowsPlayer, Android, IPhonePlayer }

    public static class Application
    {
        static string data;
        /// <summary>
        /// This stub always reports Android, unlike Unity, which reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = 30;
        public static string loadedLevelName => Engine.LoadedScene;
        /// <summary>Writable folder of this device; the host or a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (data == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
                return data;
            }
            set { data = value; Directory.CreateDirectory(value); }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; private set; }
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.pendingAsync = new AsyncOperation(name);
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public class AsyncOperation
    {
        readonly string scene;
        int frames;
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public AsyncOperation(string scene) { this.scene = scene; }
        /// <summary>Loads over a few frames, then builds the scene.</summary>
        internal void Tick()
        {
            if (isDone) return;
            progress = Math.Min(0.9f, ++frames * 0.1f);
            if (frames < 10) return;
            progress = 1f;
            isDone = true;
            Engine.pendingAsync = null;
            Engine.RequestLoad(scene);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("DEVICE_ID") ?? "device-" + Environment.MachineName;
    }

    public static class Debug
    {
        public static readonly List<string> Lines = new List<string>();
        public static bool Echo = true;
        static void Write(string kind, object m)
        {
            string s = kind + (m ?? "Null");
            lock (Lines) Lines.Add(s);
            if (Echo) Console.Error.WriteLine(s);
        }
        public static void Log(object m) => Write("", m);
        public static void LogWarning(object m) => Write("Warning: ", m);
        public static void LogError(object m) => Write("Error: ", m);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    /// <summary>Kept in a JSON file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }
        static void Set(string k, string v) { lock (FilePath) { Values[k] = v; Save(); } }
        public static void Save() { lock (FilePath) File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        /// <summary>Rereads the file (a restart of the game).</summary>
        public static void Reload() => values = null;
        public static bool HasKey(string k) => Values.ContainsKey(k);
        public static void DeleteKey(string k) { Values.Remove(k); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static string GetString(string k) => GetString(k, "");
        public static string GetString(string k, string def) => Values.TryGetValue(k, out var v) ? v : def;
        public static void SetString(string k, string v) => Set(k, v);
        public static int GetInt(string k) => GetInt(k, 0);
        public static int GetInt(string k, int def) => Values.TryGetValue(k, out var v) && int.TryParse(v, out int i) ? i : def;
        public static void SetInt(string k, int v) => Set(k, v.ToString());
        public static float GetFloat(string k, float def = 0) => Values.TryGetValue(k, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : def;
        public static void SetFloat(string k, float v) => Set(k, v.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; set; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
        /// <summary>
        /// In this stub LoadImage accepts any non-null bytes and keeps the texture's size, unlike
        /// Unity, which decodes PNG or JPG data, resizes the texture and returns false on data it
        /// cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null;
        /// <summary>
        /// This stub returns an empty array, unlike Unity, which returns the texture encoded as
        /// PNG.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
    }
    public class AudioClip : Object { }

    /// <summary>Loads from the Resources folder next to the game (copied from src/Resources). A path names a file
    /// without its extension; "Prefabs/X" is a new object carrying the game's component X.</summary>
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>Builds the prefab of that name, or null; the host sets it from its scene table.</summary>
        public static Func<string, GameObject> PrefabBuilder;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            lock (loaded)
            {
                string key = path + "|" + type.Name;
                if (loaded.TryGetValue(key, out var o) && o) return o;
                o = Make(path, type);
                if (o != null) { o.name = Path.GetFileName(path); loaded[key] = o; }
                return o;
            }
        }
        static Object Make(string path, Type type)
        {
            if (path.StartsWith("Prefabs/"))
            {
                var p = PrefabBuilder?.Invoke(path.Substring(8));
                if (p != null) return p;
                var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(path.Substring(8))).FirstOrDefault(x => x != null);
                if (t == null) return null;
                var prefab = new GameObject(t.Name, false);
                prefab.AddComponent(t);
                return prefab;
            }
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            if (type == typeof(AudioClip)) return new AudioClip();
            // This stub loads any texture file as a 1x1 Texture2D, unlike Unity, which gives the
            // image's own size.
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1);
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset { bytes = File.ReadAllBytes(file) };
            return Activator.CreateInstance(type, true) as Object;
        }
        public static Object[] FindObjectsOfTypeAll(Type type) { lock (loaded) return loaded.Values.Where(type.IsInstanceOfType).ToArray(); }
        public static void UnloadAsset(Object o) { lock (loaded) foreach (var k in loaded.Where(p => p.Value == o).Select(p => p.Key).ToList()) loaded.Remove(k); }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>HTTP GET in the background; a fixed host name may be mapped to this machine (UrlMap).</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        /// <summary>Host name → "http://host:port" it is served at here (the stand-in setting for fixed hosts in the code: the stand-in servers speak plain HTTP on this machine).</summary>
        public static readonly Dictionary<string, string> UrlMap = new Dictionary<string, string>();
        volatile bool done;
        public string url { get; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
        public int size => bytes?.Length ?? 0;
        public bool isDone => done;
        /// <summary>
        /// In this stub progress jumps from 0 straight to 1, unlike Unity, which reports partial
        /// progress during the download.
        /// </summary>
        public float progress => done ? 1 : 0;

        public WWW(string url)
        {
            this.url = url;
            var uri = new Uri(url);
            string target = UrlMap.TryGetValue(uri.Host, out var mapped) ? mapped + uri.PathAndQuery : url;
            Task.Run(async () =>
            {
                try
                {
                    if (uri.Scheme == "file" || uri.Scheme == "jar") bytes = File.ReadAllBytes(uri.LocalPath);
                    else
                    {
                        var res = await http.GetAsync(target);
                        bytes = await res.Content.ReadAsByteArrayAsync();
                        if (!res.IsSuccessStatusCode) error = ((int)res.StatusCode) + " " + res.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 480;
        public float depth { get; set; }
        /// <summary>
        /// In this stub main is the first Camera found, unlike Unity, which looks only for a camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0) * (orthographicSize * 2 / Screen.height);
        public Vector3 WorldToScreenPoint(Vector3 p) { var d = (p - transform.position) * (Screen.height / (orthographicSize * 2)); return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, 0); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// In this stub isPlaying stays true until Stop because no clip ever ends, unlike Unity,
        /// which turns it false when a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor { get; set; }
        public float startSize { get; set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider { }
}
