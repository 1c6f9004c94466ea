// Stand-in for the Unity player loop: the scene's objects, the frame step (Start, Update, Invoke, coroutines,
// deferred Destroy, scene loads), reflection-called messages, Instantiate's deep copy and the inspector wiring
// of fields left null. Not a Unity API: the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Queue<Action> mainThread = new Queue<Action>();
        static string pendingScene;
        internal static AsyncOperation pendingAsync;

        /// <summary>Builds a scene by name (the host's scene table); false when the scene is unknown.</summary>
        public static Func<string, bool> SceneBuilder;
        public static string LoadedScene { get; private set; } = "";
        public static int Frame { get; private set; }

        internal class Timer { public string method; public float due, rate; }
        internal class Routine
        {
            public MonoBehaviour owner; public IEnumerator body; public string method;
            public object waitFor; public float until; public bool done;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
        }

        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);
        public static IEnumerable<GameObject> Roots() => roots.Where(g => !g.destroyed).ToList();
        /// <summary>Every object of the scene, depth first; inactive ones too when asked.</summary>
        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            var list = new List<GameObject>();
            foreach (var r in Roots()) Walk(r, includeInactive, list);
            return list;
        }
        static void Walk(GameObject g, bool inactive, List<GameObject> list)
        {
            if (g.destroyed || (!inactive && !g.activeInHierarchy)) return;
            list.Add(g);
            foreach (var c in g.transform.children.ToList()) Walk(c.gameObject, inactive, list);
        }

        /// <summary>Runs an action on the main thread at the next frame (the phone's callbacks).</summary>
        public static void Post(Action a) { lock (mainThread) mainThread.Enqueue(a); }

        // ---- activation ----
        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.components.ToList()) Wake(c);
            foreach (var ch in g.transform.children.ToList())
                if (ch.gameObject.activeSelf) Activate(ch.gameObject);
        }
        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Wiring.Fill(b);
                Messages.Call(b, "Awake");
            }
            if (b.enabled && c.gameObject.activeInHierarchy) Messages.Call(b, "OnEnable");
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (var ch in g.transform.children.ToList())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
            foreach (var c in g.components.ToList())
                if (c is Behaviour b && b.awoken && b.enabled)
                {
                    Messages.Call(b, "OnDisable");
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o, float delay = 0)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (delay <= 0) o.pendingDestroy = true;
            destroyQueue.Add((o, Time.time + delay));
        }
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && c.gameObject.activeInHierarchy) Messages.Call(b, "OnDisable");
                    Messages.Call(b, "OnDestroy");
                }
                c.gameObject?.components.Remove(c);
                Kill(c);
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject g)
        {
            foreach (var ch in g.transform.children.ToList()) DestroyTree(ch.gameObject);
            foreach (var c in g.components.ToList())
            {
                if (c is Behaviour b && b.awoken) Messages.Call(b, "OnDestroy");
                Kill(c);
            }
            g.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            r.stack.Push(body);
            owner.routines.Add(r);
            Advance(r);
            return new Coroutine { routine = r };
        }
        static bool Ready(Routine r)
        {
            switch (r.waitFor)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= r.until;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.routine.done;
                // Any other yielded value resumes at the next frame's coroutine pass here. In
                // Unity, a WaitForEndOfFrame resumes at the end of the same frame.
                default: return true;
            }
        }
        static void Advance(Routine r)
        {
            while (!r.done && r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); r.done = true; break; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.waitFor = y;
                if (y is WaitForSeconds ws) r.until = Time.time + ws.seconds;
                return;
            }
            r.done = true;
            r.owner.routines.Remove(r);
        }

        // ---- the frame ----
        /// <summary>One frame of dt seconds (unscaled).</summary>
        public static void Step(float dt)
        {
            Frame++;
            Time.Advance(dt);
            List<Action> posted;
            lock (mainThread) { posted = mainThread.ToList(); mainThread.Clear(); }
            foreach (var a in posted) Guard(a);

            var behaviours = AllObjects(false).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
                if (!b.started && Live(b)) { b.started = true; Messages.Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b.started && Live(b)) Messages.Call(b, "Update");
            // As in Unity, invokes also fire on inactive objects and disabled scripts (BossMovePath.Move activates itself).
            foreach (var b in AllObjects(true).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.invokes.Count > 0).ToList())
                foreach (var t in b.invokes.ToList())
                {
                    if (!b.invokes.Contains(t) || Time.time < t.due || b.destroyed || b.pendingDestroy) continue;
                    if (t.rate > 0) t.due += t.rate; else b.invokes.Remove(t);
                    Messages.Call(b, t.method);
                }
            foreach (var b in behaviours)
                if (Live(b))
                    foreach (var r in b.routines.ToList())
                        if (!r.done && Ready(r)) Advance(r);
            foreach (var b in behaviours)
                if (b.started && Live(b)) Messages.Call(b, "LateUpdate");
            Input.EndFrame();

            foreach (var d in destroyQueue.Where(d => d.due <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            pendingAsync?.Tick();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
        }
        static bool Live(MonoBehaviour b) => !b.destroyed && !b.pendingDestroy && b.enabled && b.gameObject.activeInHierarchy;
        static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        // ---- scenes ----
        internal static void RequestLoad(string scene) => pendingScene = scene;
        /// <summary>Unloads the scene's objects (not those kept with DontDestroyOnLoad) and builds the named scene.</summary>
        public static void LoadNow(string scene)
        {
            foreach (var r in Roots().Where(g => !g.persistent).ToList()) DestroyNow(r);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            LoadedScene = scene;
            if (SceneBuilder == null || !SceneBuilder(scene)) Debug.LogError("Scene '" + scene + "' couldn't be loaded");
        }

        /// <summary>Forgets every object, timer and setting of the running game (tests start afresh).</summary>
        public static void Reset()
        {
            foreach (var r in Roots().ToList()) DestroyNow(r);
            roots.Clear(); destroyQueue.Clear(); pendingScene = null; pendingAsync = null; LoadedScene = "";
            lock (mainThread) mainThread.Clear();
            Time.timeScale = 1;
        }
    }

    /// <summary>Calls Unity messages by name on a component: private methods too, from the runtime type upward.</summary>
    public static class Messages
    {
        internal static readonly object None = new object();
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static MethodInfo[] Methods(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var found)) return found;
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(Flags).Where(m => m.Name == name && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())));
                return cache[(type, name)] = list.ToArray();
            }
        }

        /// <summary>Calls the method taking these arguments (the other parameters have defaults); returns its result.</summary>
        public static object Call(Component target, string name, params object[] args)
        {
            var m = Methods(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length >= args.Length && x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (m == null) return null;
            object res = Invoke(target, m, args.Concat(m.GetParameters().Skip(args.Length).Select(p => p.DefaultValue)).ToArray());
            if (res is IEnumerator e && target is MonoBehaviour mb && (name == "Start" || name == "Awake")) mb.StartCoroutine(e);
            return res;
        }

        /// <summary>Calls a method with one argument, choosing the overload whose parameter fits the value.</summary>
        public static bool CallWith(Component target, string name, object value)
        {
            if (value == None) return Methods(target.GetType(), name).Any() && (Call(target, name) != null || true);
            var ms = Methods(target.GetType(), name);
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
            if (m == null && value is IConvertible)
                m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsPrimitive);
            if (m != null)
            {
                var pt = m.GetParameters()[0].ParameterType;
                Invoke(target, m, new[] { value is IConvertible && pt.IsPrimitive && pt != value.GetType() ? Convert.ChangeType(value, pt) : value });
                return true;
            }
            m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return false;
            Invoke(target, m, new object[0]);
            return true;
        }

        static object Invoke(Component target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Send(GameObject go, string name, object value, bool children)
        {
            // Disabled components are skipped here. Unity's SendMessage and BroadcastMessage also
            // reach disabled scripts on an active object.
            foreach (var c in go.components.ToList())
                if (c is Behaviour b && b.enabled && !b.destroyed) CallWith(b, name, value);
            if (children)
                foreach (var ch in go.transform.children.ToList())
                    if (ch.gameObject.activeInHierarchy) Send(ch.gameObject, name, value, true);
        }
    }

    /// <summary>Instantiate: a deep copy of the object's hierarchy; references inside it point at the copies.</summary>
    static class Clone
    {
        public static Object Of(Object original, Action<Transform> place)
        {
            if (original is GameObject g) return Copy(g, place);
            if (original is Component c)
            {
                var copy = Copy(c.gameObject, place);
                int i = c.gameObject.components.IndexOf(c);
                return copy.components[i];
            }
            // Any other Object, such as a material or a ScriptableObject, comes back as the same
            // instance here. Unity's Instantiate returns a new copy of it.
            return original;
        }

        static GameObject Copy(GameObject src, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            var root = Build(src, map, null);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            root.transform.localScale = src.transform.lossyScale;
            place?.Invoke(root.transform);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (root.activeInHierarchy) Engine.Activate(root);
            return root;
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = false;
            if (parent != null) { Engine.RemoveRoot(go); go.transform.SetParent(parent, false); }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go; map[src.transform] = go.transform;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.BindTo(go);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children.ToList()) Build(ch.gameObject, map, go.transform);
            go.activeSelfFlag = src.activeSelfFlag;
            return go;
        }

        static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && !bases.Contains(t); t = t.BaseType)
            {
                bool all = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((all || Wiring.Serialized(f)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList l && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) copy.Add(Remap(x, map));
                return copy;
            }
            if (v is List<EventDelegate> ds) return ds.Select(d => d.Copy(map)).ToList(); // a clone's buttons call the clone
            // Everything else is shared by reference with the original here, including arrays,
            // lists and serializable class instances that hold no Object. Unity's Instantiate
            // gives the clone its own copies of these.
            return v;
        }
    }

    /// <summary>The editor's wiring: an inspector field of the game's code left null gets the scene's object of
    /// that type, or a new child carrying it.</summary>
    static class Wiring
    {
        /// <summary>
        /// Unlike Unity's serializer, this check ignores the field's type. A public field of a type
        /// Unity does not serialize, such as a Dictionary, still counts and is copied by reference
        /// to clones.
        /// </summary>
        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<HideInInspector>() == null;

        internal static void Fill(Behaviour b)
        {
            for (var t = b.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(b) as Object) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(GameObject))
                    {
                        var child = b.transform.Find(f.Name);
                        f.SetValue(b, child != null ? child.gameObject : NewChild(b, f.Name));
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !bases.Contains(ft))
                    {
                        // Unity would leave the field null. Here the lookup first tries a
                        // descendant named like the field, inactive ones included. For the game's
                        // own types only, it then tries a component on this object, then one
                        // anywhere in the scene. Last, it makes a new child.
                        var named = b.GetComponentsInChildren<Transform>(true).FirstOrDefault(c => c.name == f.Name);
                        Component found = ft == typeof(Transform) ? named : named?.GetComponent(ft);
                        if (found == null && ft.Assembly != typeof(Object).Assembly)
                            found = b.gameObject.GetComponent(ft)
                                ?? Engine.AllObjects(true).SelectMany(g => g.components).FirstOrDefault(c => ft.IsInstanceOfType(c) && !c.pendingDestroy);
                        if (found == null)
                        {
                            var go = NewChild(b, f.Name);
                            found = ft == typeof(Transform) ? go.transform : go.AddComponent(ft);
                        }
                        f.SetValue(b, found);
                    }
                }
        }
        static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static GameObject NewChild(Behaviour b, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(b.transform, false);
            return go;
        }
    }
}
