// Stand-in for the Unity engine's object model (UnityEngine): objects, components, messages found by
// reflection, activation through the hierarchy, coroutines, deferred Destroy and scene loads. Only the
// members the game's scripts call, plus Engine, the few members the host uses to run the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.roots.Add(this);
        }

        /// <summary>Adding a RectTransform replaces the plain Transform, as in Unity; do it before parenting.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            if (c is Transform t) { components.Remove(transform); transform = t; }
            return Attach(c);
        }

        T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            // The name is copied once, so renaming the object later leaves its components' names
            // behind. In Unity, a component's name is always its object's name.
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() => activeInHierarchy
            ? components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray()
            : new T[0];

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Toggle(this, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 position;
        public Quaternion rotation;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            // A null parent throws here, whereas Unity makes the object a root.
            if (parent is null) Engine.roots.Remove(gameObject); else parent.children.Remove(this);
            parent = p;
            p.children.Add(this);
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awake, started, live;

        public bool enabled
        {
            get => on;
            set { on = value; if (awake && gameObject.activeInHierarchy) Engine.Enable(this, value); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield at once; the rest runs in the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Run(routine, null);

        /// <summary>Starts the coroutine method of that name, which StopCoroutine can then stop by name.</summary>
        public Coroutine StartCoroutine(string methodName) =>
            Run((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null), methodName);

        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.method == methodName);

        Coroutine Run(IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = this, routine = routine, method = method };
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        double until;
        int frame;
        WWW www;

        internal bool Ready => Engine.frames > frame && Engine.time >= until && (www == null || www.isDone);

        internal void Step()
        {
            frame = Engine.frames;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.Report(e); more = false; }
            if (!more) { Engine.routines.Remove(this); return; }
            // Any other yielded value, including another Coroutine, only waits one frame here.
            // Unity waits for a yielded Coroutine to finish.
            until = routine.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
            www = routine.Current as WWW;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The host's side of the engine: scenes are built by buildScene, frames run on request.</summary>
    public static class Engine
    {
        public static Action<int> buildScene;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static double time;
        internal static int frames, scene = -1, nextScene = -1;
        static bool building;
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every object of the loaded scenes, active or not, parents before children.</summary>
        public static IEnumerable<GameObject> Loaded() => roots.ToList().SelectMany(Tree);
        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));
        static List<Behaviour> Running() => Loaded().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awake && b.enabled).ToList();

        public static void PressKey(KeyCode key) => keys.Add(key);

        /// <summary>One frame: Start where due, Update, coroutines, then destroys and a pending scene load.</summary>
        public static void Frame(float seconds = 0.02f)
        {
            frames++;
            time += seconds * Time.timeScale;
            var running = Running();
            foreach (var b in running) if (!b.started && b.live) { b.started = true; Send(b, "Start"); }
            foreach (var b in running) if (b.started && b.live) Send(b, "Update");
            keys.Clear();
            foreach (var c in routines.ToList()) if (routines.Contains(c) && c.Ready) c.Step();
            while (doomed.Count > 0 || nextScene >= 0)
            {
                foreach (var o in doomed.ToList()) { doomed.Remove(o); Kill(o); }
                if (nextScene < 0) continue;
                foreach (var g in roots.ToList()) if (!g.persistent) Kill(g);
                scene = nextScene;
                nextScene = -1;
                int first = roots.Count;
                building = true;
                buildScene(scene);
                building = false;
                foreach (var g in roots.Skip(first).ToList()) if (g.activeSelf) Toggle(g, true);
            }
        }

        public static void Quit()
        {
            foreach (var b in Running()) Send(b, "OnApplicationQuit");
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            // A destroyed component is only marked destroyed: it stays in its object's component
            // list and gets no OnDisable or OnDestroy. Unity removes it and sends both.
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Toggle(g, false);
                foreach (var b in Tree(g).SelectMany(x => x.components.OfType<Behaviour>()).Where(b => b.awake).ToList()) Send(b, "OnDestroy");
                foreach (var x in Tree(g).ToList()) { x.destroyed = true; x.components.ForEach(c => c.destroyed = true); }
                if (g.transform.parent is null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
            }
            o.destroyed = true;
        }

        /// <summary>Wakes (Awake, OnEnable) or puts to sleep (OnDisable, coroutines stopped) a subtree.</summary>
        internal static void Toggle(GameObject g, bool on)
        {
            if (building) return;
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                if (on && !b.awake) { b.awake = true; Send(b, "Awake"); }
                Enable(b, on && b.enabled);
                if (!on) routines.RemoveAll(r => r.owner == b);
            }
            foreach (var t in g.transform.children.ToList()) if (t.gameObject.activeSelf) Toggle(t.gameObject, on);
        }

        internal static void Enable(Behaviour b, bool on)
        {
            if (b.live == on) return;
            b.live = on;
            Send(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void Send(Behaviour b, string message)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, message), out var m))
                messages[(type, message)] = m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        /// <summary>As Unity's console: an exception in a script is printed and the loop goes on.</summary>
        public static void Report(Exception e) => Debug.Log(e.GetType().Name + ": " + e.Message);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
