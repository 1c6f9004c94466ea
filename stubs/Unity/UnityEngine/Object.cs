// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
// Lifecycle messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) are called by reflection, in Unity's order;
// the frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed, pendingDestroy;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value ?? ""; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Clone.Of(original, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone.Of(original, t => { t.position = position; t.rotation = rotation; });
        public static T Instantiate<T>(T original) where T : Object => (T)Clone.Of(original, null);

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);
        public static void Destroy(Object obj, float delay) => Engine.QueueDestroy(obj, delay);
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // This marks the root of the object's hierarchy as persistent even when obj is a
            // child. Unity keeps only root objects, or components on them, and for a child it
            // warns and does nothing.
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        /// <summary>Active objects' components of that type; the array's runtime type is T[].</summary>
        public static Object[] FindSceneObjectsOfType(Type type)
        {
            var found = typeof(GameObject) == type ? Engine.AllObjects(false).Cast<Object>().ToList()
                : Engine.AllObjects(false).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.pendingDestroy).Cast<Object>().ToList();
            Array a = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
            return (Object[])a;
        }
        public static Object[] FindObjectsOfType(Type type) => FindSceneObjectsOfType(type);
        public static Object FindObjectOfType(Type type) => FindSceneObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, persistent, inScene = true;
        public Transform transform { get; }
        /// <summary>
        /// Any non-empty string is accepted as a tag, because there is no list of defined tags.
        /// Unity throws for a tag that is not defined in the project.
        /// </summary>
        string tagName = "Untagged";
        /// <summary>As in Unity, only a tag defined in the project is taken: an empty one throws.</summary>
        public string tag { get => tagName; set => tagName = string.IsNullOrEmpty(value) ? throw new ArgumentException("Tag: " + value + " is not defined.") : value; }
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform();
            transform.BindTo(this);
            components.Add(transform);
            if (inScene) Engine.AddRoot(this);
        }

        /// <summary>A new object kept out of the scene: a prefab the host builds for Resources.Load.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && !destroyed && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy);
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.BindTo(this);
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.pendingDestroy && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.pendingDestroy);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.pendingDestroy).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.Where(c => c is T && !c.pendingDestroy).Cast<T>());
            foreach (var ch in go.transform.children.ToList()) Collect(ch.gameObject, inactive, list);
        }

        public void SendMessage(string method) => Messages.Send(this, method, Messages.None, false);
        public void SendMessage(string method, object value) => Messages.Send(this, method, value, false);
        /// <summary>
        /// The options argument is ignored, so RequireReceiver and DontRequireReceiver behave
        /// alike. Unity logs an error under RequireReceiver when no method receives the message.
        /// </summary>
        public void SendMessage(string method, object value, SendMessageOptions options) => Messages.Send(this, method, value, false);
        public void BroadcastMessage(string method) => Messages.Send(this, method, Messages.None, true);
        public void BroadcastMessage(string method, object value) => Messages.Send(this, method, value, true);

        /// <summary>Active objects only; "/A/B" starts at a root, "A/B" at any object named A.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            IEnumerable<GameObject> starts = rooted ? Engine.Roots() : Engine.AllObjects(false);
            foreach (var s in starts.Where(g => g.name == parts[0] && g.activeInHierarchy))
            {
                Transform t = s.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
                if (t != null) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllObjects(false).Where(g => g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        GameObject go;
        internal void BindTo(GameObject g) { go = g; }
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string method) => go.SendMessage(method);
        public void SendMessage(string method, object value) => go.SendMessage(method, value);
        public void SendMessage(string method, object value, SendMessageOptions o) => go.SendMessage(method, value);
        public void BroadcastMessage(string method) => go.BroadcastMessage(method);
        public void BroadcastMessage(string method, object value) => go.BroadcastMessage(method, value);
        public Animation animation => GetComponent<Animation>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && gameObject != null && gameObject.activeInHierarchy)
                {
                    Messages.Call(this, value ? "OnEnable" : "OnDisable");
                    // Disabling a MonoBehaviour here stops and clears all its coroutines. Unity
                    // keeps them running while the component is disabled and stops them only when
                    // the object is deactivated or destroyed.
                    if (!value && this is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();
        internal readonly List<Engine.Timer> invokes = new List<Engine.Timer>();
        public bool useGUILayout { get; set; }

        public void Invoke(string method, float time) => invokes.Add(new Engine.Timer { method = method, due = Time.time + time, rate = -1 });
        public void InvokeRepeating(string method, float time, float repeatRate) => invokes.Add(new Engine.Timer { method = method, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string method) => invokes.RemoveAll(t => t.method == method);
        public bool IsInvoking(string method) => invokes.Any(t => t.method == method);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public Coroutine StartCoroutine(string method) => StartCoroutine((IEnumerator)Messages.Call(this, method));
        public void StopCoroutine(IEnumerator routine) { foreach (var r in routines.Where(r => r.body == routine)) r.done = true; }
        public void StopCoroutine(string method) { foreach (var r in routines.Where(r => r.method == method)) r.done = true; }
        public void StopAllCoroutines() { foreach (var r in routines) r.done = true; routines.Clear(); }

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine
    {
        internal Engine.Routine routine;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this); else Engine.RemoveRoot(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else if (gameObject.inScene) Engine.AddRoot(gameObject);
            if (p != null && !p.gameObject.inScene) gameObject.inScene = false;
            if (p != null && p.gameObject.inScene && !gameObject.inScene) gameObject.inScene = true;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Engine.Activate(gameObject);
            else if (was && !now) Engine.Deactivate(gameObject);
        }
        static float Div(float a, float b) => Math.Abs(b) < 1e-9f ? a : a / b;

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : _parent.rotation.Inverse() * value; }
        }
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = rotation.Inverse() * (p - position), s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Translate(Vector3 v) => position = position + rotation * v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z);

        /// <summary>Relative path; finds inactive children too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.gameObject.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        public bool IsChildOf(Transform p) => this == p || (_parent != null && _parent.IsChildOf(p));
    }
}
