// Plain stand-in for the Unity engine (not Unity's code): objects, components, the message
// lifecycle, coroutines, scenes and a frame loop (Engine) that the host program drives.
// It draws nothing; only the members the game's scripts call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed_;
        string name_ = string.Empty;

        public virtual string name { get { return name_; } set { name_ = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed_; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = Engine.Clone(src, parent);
            if (original is GameObject) return clone as T;
            // If the clone holds several components of the original's type, this returns the first
            // one found, which need not be the copy of the component passed in; Unity returns that
            // copy.
            return clone.GetComponent(original.GetType()) as T;
        }

        public static void Destroy(Object o) { Engine.Destroy(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            // The mark goes on the root of the object's hierarchy, so a child keeps its whole tree
            // alive across loads; Unity applies DontDestroyOnLoad only to root GameObjects and
            // logs a warning for anything else.
            go.transform.root.gameObject.keep_ = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type t)
        {
            return Engine.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components_).Where(c => t.IsInstanceOfType(c)).ToArray();
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components_ = new List<Component>();
        internal Transform transform_;
        internal bool active_ = true;
        internal bool keep_;
        internal bool asset_;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform_ = new Transform();
            transform_.go_ = this;
            components_.Add(transform_);
            Engine.roots_.Add(this);
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active_; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!active_ || destroyed_) return false;
                Transform p = transform_.parent;
                return p == null ? !asset_ : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active_ == value) return;
            bool was = activeInHierarchy;
            active_ = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type t)
        {
            if (t == typeof(RectTransform))
            {
                EnsureRect();
                return transform_;
            }
            Component c = (Component)Activator.CreateInstance(t, true);
            if (t.Namespace == "UnityEngine.UI" || t == typeof(Canvas)) EnsureRect();
            c.go_ = this;
            components_.Add(c);
            Engine.Added(c);
            return c;
        }

        internal void EnsureRect()
        {
            if (transform_ is RectTransform) return;
            var rt = new RectTransform();
            rt.go_ = this;
            rt.CopyFrom(transform_);
            components_[0] = rt;
            transform_ = rt;
        }

        public Component GetComponent(Type t) { return components_.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed_); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components_.Where(c => !c.destroyed_).OfType<T>().ToArray(); }

        /// <summary>
        /// The object's own components are always included, even when it is inactive, and only
        /// inactive children are skipped; Unity's overload without includeInactive also skips the
        /// object itself when it is inactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> list)
        {
            list.AddRange(g.GetComponents<T>());
            foreach (Transform c in g.transform_.children_)
                if (c.gameObject.active_) Collect(c.gameObject, list);
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public static GameObject Find(string name)
        {
            return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.transform_.Path.EndsWith("/" + name)));
        }

        /// <summary>
        /// A tag that no active object carries gives null, whether or not the tag exists; Unity
        /// throws for a tag that is not defined in its tag manager, and this stub keeps no list of
        /// defined tags.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object
    {
        internal GameObject go_;

        public GameObject gameObject { get { return go_; } }
        public Transform transform { get { return go_.transform_; } }
        public override string name { get { return go_.name; } set { go_.name = value; } }
        public string tag { get { return go_.tag; } set { go_.tag = value; } }

        public Component GetComponent(Type t) { return go_.GetComponent(t); }
        public T GetComponent<T>() { return go_.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go_.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go_.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go_.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;
        internal bool awoken_, started_, onEnableCalled_;
        internal Action update_, lateUpdate_;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (awoken_ && go_.activeInHierarchy) Engine.SetEnabledState(this, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// The routine starts, and keeps running, even when the object is inactive; Unity refuses
        /// to start a coroutine on an inactive GameObject and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal List<Transform> children_ = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        internal virtual void CopyValues(Transform t)
        {
            localPosition = t.localPosition;
            localScale = t.localScale;
            localEulerAngles = t.localEulerAngles;
        }

        internal void CopyFrom(Transform t)
        {
            CopyValues(t);
            parent_ = t.parent_;
            children_ = t.children_;
            foreach (var c in children_) c.parent_ = this;
            if (parent_ != null) parent_.children_[parent_.children_.IndexOf(t)] = this;
        }

        public Transform parent { get { return parent_; } }
        public int childCount { get { return children_.Count; } }
        public Transform root { get { return parent_ == null ? this : parent_.root; } }
        public Transform GetChild(int i) { return children_[i]; }
        public IEnumerator GetEnumerator() { return children_.ToList().GetEnumerator(); }
        internal string Path { get { return parent_ == null ? name : parent_.Path + "/" + name; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>
        /// worldPositionStays is ignored, so local position, rotation and scale never change and
        /// the object moves with its new parent; Unity does that only when the argument is false,
        /// so SetParent(p) here acts like Unity's SetParent(p, false).
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go_.activeInHierarchy;
            if (parent_ != null) parent_.children_.Remove(this); else Engine.roots_.Remove(go_);
            parent_ = p;
            if (p != null) p.children_.Add(this); else Engine.roots_.Add(go_);
            Engine.ActiveChanged(go_, was);
        }

        /// <summary>
        /// Adds to the stored Euler angles, which can grow past 360; Unity's Rotate composes a
        /// rotation about the local axes, which in general differs from adding angles, and Unity
        /// reads localEulerAngles back in the 0 to 360 range.
        /// </summary>
        public void Rotate(Vector3 eulers) { localEulerAngles += eulers; }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100, 100);

        internal override void CopyValues(Transform t)
        {
            base.CopyValues(t);
            var rt = t as RectTransform;
            if (rt != null) sizeDelta = rt.sizeDelta;
        }

        /// <summary>
        /// Equal to localPosition here, since there are no anchors; Unity measures anchoredPosition
        /// from the anchor reference point, so the two differ unless the anchors sit together at
        /// the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The rect is always centred, as if the pivot were (0.5, 0.5), and its size is taken as
        /// sizeDelta; in Unity the rect follows the pivot, and its size equals sizeDelta only when
        /// the anchors coincide.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds_;
        public WaitForSeconds(float seconds) { seconds_ = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner_;
        internal Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
        internal Func<bool> ready_;
        internal bool done_;

        internal void Step()
        {
            while (!done_)
            {
                IEnumerator top = stack_.Peek();
                if (!top.MoveNext())
                {
                    stack_.Pop();
                    done_ = stack_.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { stack_.Push((IEnumerator)y); continue; }
                int frame = Time.frameCount;
                float until = Time.time + (y is WaitForSeconds ? ((WaitForSeconds)y).seconds_ : 0);
                if (y is WaitForSeconds) ready_ = () => Time.time >= until - 1e-4f;
                else if (y is WWW) ready_ = () => ((WWW)y).isDone;
                else if (y is Coroutine) ready_ = () => ((Coroutine)y).done_;
                else ready_ = () => Time.frameCount > frame;
                return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool down_, wasDown_;
        internal static Vector3 position_;

        public static Vector3 mousePosition { get { return position_; } }
        /// <summary>
        /// Only button 0 is fed, through Engine.Mouse, so buttons 1 and 2 always read as not
        /// pressed here; Unity reports the right and middle buttons as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down_ && !wasDown_; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !down_ && wasDown_; }
        public static bool GetMouseButton(int button) { return button == 0 && down_; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>
    /// Not a Unity API: the host's side of the stand-in. It registers scenes and servers, feeds
    /// the mouse, and runs frames (Starts, Updates, coroutines, LateUpdates, end-of-frame destroys
    /// and scene loads).
    /// </summary>
    public static class Engine
    {
        public const float ScreenWidth = 720, ScreenHeight = 1280;

        /// <summary>In-process servers by host name, answering (path, form fields) with a body.</summary>
        public static Dictionary<string, Func<string, Dictionary<string, string>, string>> Servers =
            new Dictionary<string, Func<string, Dictionary<string, string>, string>>();
        public static bool NetworkOn = true;
        /// <summary>Exceptions thrown by scripts: logged and kept here, as Unity logs them and goes on.</summary>
        public static List<Exception> Errors = new List<Exception>();

        internal static List<GameObject> roots_ = new List<GameObject>();
        static List<Behaviour> pendingStart_ = new List<Behaviour>();
        static List<Behaviour> updaters_ = new List<Behaviour>();
        static List<Coroutine> coroutines_ = new List<Coroutine>();
        static List<Object> pendingDestroy_ = new List<Object>();
        static Dictionary<int, Action> scenes_ = new Dictionary<int, Action>();
        static int building_;
        internal static int? pendingScene_;
        static Dictionary<string, MethodInfo> methods_ = new Dictionary<string, MethodInfo>();

        public static IEnumerable<GameObject> Roots { get { return roots_.Where(g => !g.destroyed_).ToList(); } }

        public static void RegisterScene(int index, Action build) { scenes_[index] = build; }

        public static void Mouse(bool down, Vector2 position)
        {
            Input.down_ = down;
            Input.position_ = position;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in roots_.ToList()) Walk(r, list);
            return list;
        }

        static void Walk(GameObject g, List<GameObject> list)
        {
            if (g.destroyed_) return;
            list.Add(g);
            foreach (Transform c in g.transform_.children_.ToList()) Walk(c.gameObject, list);
        }

        /// <summary>Builds objects with Awake held back until every object and field is set.</summary>
        static void Build(Action build)
        {
            building_++;
            try { build(); }
            finally { building_--; }
            foreach (var r in roots_.ToList()) Activate(r);
        }

        /// <summary>Takes a built object out of the scene so that it serves as a prefab asset.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset_ = true;
            if (go.transform_.parent_ != null) go.transform_.parent_.children_.Remove(go.transform_);
            go.transform_.parent_ = null;
            roots_.Remove(go);
            return go;
        }

        /// <summary>Unloads every object not kept by DontDestroyOnLoad, then builds scene index.</summary>
        public static void LoadScene(int index)
        {
            pendingScene_ = null;
            foreach (var r in roots_.Where(g => !g.keep_).ToList()) DestroyNow(r);
            Build(scenes_[index]);
        }

        /// <summary>Destroys everything, kept objects included, and starts time from zero.</summary>
        public static void Reset()
        {
            foreach (var r in roots_.ToList()) DestroyNow(r);
            pendingDestroy_.Clear();
            coroutines_.Clear();
            pendingScene_ = null;
            Time.time = 0;
            Input.down_ = Input.wasDown_ = false;
            Errors.Clear();
            NetworkOn = true;
        }

        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            pendingStart_.RemoveAll(b => b.destroyed_);
            for (var ready = Ready(); ready.Count > 0; ready = Ready())
            {
                foreach (var b in ready)
                {
                    pendingStart_.Remove(b);
                    b.started_ = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in updaters_.ToList())
                if (b.update_ != null && Running(b)) Call(b.update_);
            foreach (var c in coroutines_.ToList())
            {
                if (c.done_ || !c.ready_()) continue;
                Call(c.Step);
            }
            coroutines_.RemoveAll(c => c.done_);
            foreach (var b in updaters_.ToList())
                if (b.lateUpdate_ != null && Running(b)) Call(b.lateUpdate_);
            while (pendingDestroy_.Count > 0)
            {
                var list = pendingDestroy_.ToList();
                pendingDestroy_.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (pendingScene_.HasValue) LoadScene(pendingScene_.Value);
            Input.wasDown_ = Input.down_;
        }

        static List<Behaviour> Ready()
        {
            return pendingStart_.Where(b => b.enabled_ && !b.destroyed_ && b.go_.activeInHierarchy).ToList();
        }

        static bool Running(Behaviour b) { return b.started_ && b.enabled_ && !b.destroyed_ && b.go_.activeInHierarchy; }

        static void Call(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Debug.LogError(e);
            }
        }

        static MethodInfo Method(Type t, string name)
        {
            string key = t.FullName + "." + name;
            MethodInfo m;
            if (methods_.TryGetValue(key, out m)) return m;
            for (Type k = t; m == null && k != null && k != typeof(Behaviour); k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods_[key] = m;
            return m;
        }

        internal static void Send(Behaviour b, string message)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m != null) Call(() => m.Invoke(b, null));
        }

        internal static void Added(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            pendingStart_.Add(b);
            MethodInfo u = Method(b.GetType(), "Update"), l = Method(b.GetType(), "LateUpdate");
            if (u != null) b.update_ = (Action)Delegate.CreateDelegate(typeof(Action), b, u);
            if (l != null) b.lateUpdate_ = (Action)Delegate.CreateDelegate(typeof(Action), b, l);
            if (u != null || l != null) updaters_.Add(b);
            if (building_ == 0 && c.go_.activeInHierarchy) Awaken(b);
        }

        static void Awaken(Behaviour b)
        {
            if (!b.awoken_)
            {
                b.awoken_ = true;
                Send(b, "Awake");
            }
            if (b.enabled_ && !b.destroyed_ && b.go_.activeInHierarchy) SetEnabledState(b, true);
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (b.onEnableCalled_ == on) return;
            b.onEnableCalled_ = on;
            Send(b, on ? "OnEnable" : "OnDisable");
        }

        static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var b in g.components_.OfType<Behaviour>().ToList()) Awaken(b);
            foreach (Transform c in g.transform_.children_.ToList()) Activate(c.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            foreach (var b in g.components_.OfType<Behaviour>().ToList())
            {
                if (b.onEnableCalled_) SetEnabledState(b, false);
                StopCoroutines(b);
            }
            foreach (Transform c in g.transform_.children_.ToList())
                if (c.gameObject.active_) Deactivate(c.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (building_ > 0 || g.destroyed_) return;
            bool now = g.activeInHierarchy;
            if (now == was) return;
            if (now) Activate(g); else Deactivate(g);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner_ = owner };
            c.stack_.Push(routine);
            c.Step();
            if (!c.done_) coroutines_.Add(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var c in coroutines_.Where(c => c.owner_ == owner)) c.done_ = true;
        }

        internal static void Destroy(Object o)
        {
            if (!pendingDestroy_.Contains(o)) pendingDestroy_.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed_) return;
            var g = o as GameObject;
            if (g == null)
            {
                var c = (Component)o;
                DestroyComponent(c);
                c.go_.components_.Remove(c);
                return;
            }
            bool was = g.activeInHierarchy;
            foreach (Transform c in g.transform_.children_.ToList()) DestroyNow(c.gameObject);
            foreach (var c in g.components_.ToList())
            {
                var b = c as Behaviour;
                if (b != null && was && b.onEnableCalled_) SetEnabledState(b, false);
                DestroyComponent(c);
            }
            g.destroyed_ = true;
            if (g.transform_.parent_ != null) g.transform_.parent_.children_.Remove(g.transform_);
            roots_.Remove(g);
        }

        static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                StopCoroutines(b);
                if (b.awoken_) Send(b, "OnDestroy");
                pendingStart_.Remove(b);
                updaters_.Remove(b);
            }
            c.destroyed_ = true;
        }

        internal static GameObject Clone(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            building_++;
            try
            {
                clone = CloneTree(src, map);
                clone.name = src.name + "(Clone)";
                roots_.Add(clone);
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                if (parent != null) clone.transform_.SetParent(parent);
            }
            finally { building_--; }
            Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, active_ = src.active_ };
            if (src.transform_ is RectTransform) g.EnsureRect();
            roots_.Remove(g);
            g.transform_.CopyValues(src.transform_);
            map[src] = g;
            map[src.transform_] = g.transform_;
            foreach (var c in src.components_.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go_ = g;
                g.components_.Add(copy);
                map[c] = copy;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).enabled_ = b.enabled_;
                Added(copy);
            }
            foreach (var t in src.transform_.children_)
            {
                var child = CloneTree(t.gameObject, map);
                child.transform_.parent_ = g.transform_;
                g.transform_.children_.Add(child.transform_);
            }
            return g;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields of scripts, every field of the stand-in's own components.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool own = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            var o = v as Object;
            Object mapped;
            if (o != null) return map.TryGetValue(o, out mapped) ? mapped : o;
            var arr = v as Array;
            if (arr != null)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            var ev = v as Events.UnityEventBase;
            if (ev != null) return ev.Copy();
            if (v is IList && v.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in (IList)v) list.Add(CopyValue(e, map));
                return list;
            }
            if (v is IDictionary) return Activator.CreateInstance(v.GetType(), v);
            return v;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Declared in UnityEngine.SceneManagement here, whereas Unity declares AsyncOperation in
    /// UnityEngine.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        /// <summary>
        /// The mode is ignored, so Additive also unloads every object not kept by
        /// DontDestroyOnLoad, just as Single does; Unity's Additive keeps the scenes already
        /// loaded.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Engine.pendingScene_ = sceneBuildIndex; }

        /// <summary>
        /// The mode is ignored, and the scene loads at the end of the current frame just as
        /// LoadScene does. The returned operation has no progress, isDone or allowSceneActivation,
        /// and a coroutine that yields it resumes on the next frame. Unity's operation loads in the
        /// background and resumes the coroutine only once loading has finished.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            Engine.pendingScene_ = sceneBuildIndex;
            return new AsyncOperation();
        }
    }
}
