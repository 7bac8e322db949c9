// Stand-in for the Unity engine's object model and player loop (UnityEngine): objects, components,
// messages called by reflection, coroutines and Invoke. Only what the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unlike Unity, only a GameObject is accepted and only its own components are copied,
        /// field by field, not its children; Unity clones the whole hierarchy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var from = (GameObject)original;
            var copy = new GameObject(from.name + "(Clone)") { activeSelf = false };
            copy.transform.position = from.transform.position;
            copy.transform.rotation = from.transform.rotation;
            copy.transform.localScale = from.transform.localScale;
            foreach (var c in from.components)
            {
                var n = copy.AddComponent(c.GetType());
                for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(n, f.GetValue(c));
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
            }
            copy.SetActive(from.activeSelf);
            return copy;
        }

        /// <summary>
        /// Destroys at once, with OnDisable and OnDestroy sent now, while Unity defers destruction
        /// until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.Activate(false);
                go.activeSelf = false;
                foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (var c in go.components.ToArray()) Destroy(c);
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) b.Send("OnDisable");
                if (c.awoken) c.Send("OnDestroy");
                (c as MonoBehaviour)?.coroutines.Clear();
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        public static Object FindObjectOfType(Type type) =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Takes only a GameObject here, so a component throws InvalidCastException, whereas Unity
        /// accepts a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        readonly bool inScene;
        /// <summary>
        /// The transform is not in components, so GetComponents&lt;Component&gt;() leaves it out
        /// and GetComponent&lt;Transform&gt;() gives null, unlike Unity, which returns it in both.
        /// </summary>
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        // A prefab (inScene false) gets no messages; Instantiate copies it into the scene.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            if (inScene) Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (inScene && !Engine.building && activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (inScene && !Engine.building && was != activeInHierarchy) Activate(value);
        }

        // This object's active-in-hierarchy state changed: wake, enable or disable its components
        // and those of its active children.
        internal void Activate(bool on)
        {
            foreach (var c in components.ToArray())
            {
                if (on) c.Wake();
                else
                {
                    if (c is Behaviour b && b.enabled) b.Send("OnDisable");
                    if (c is MonoBehaviour m) m.coroutines.Clear();
                }
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Activate(on);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m == null) continue;
                received = true;
                Engine.Run(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }));
            }
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Send(string message)
        {
            var m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) Engine.Run(() => m.Invoke(this, null));
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (this is Behaviour b && b.enabled && !destroyed) Send("OnEnable");
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool started;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool live => !destroyed && on && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // A running coroutine waits on `wait` (null, WaitForSeconds or WWW), set in frame `frame`.
        internal class Routine { public IEnumerator body; public object wait; public int frame; public float until; }
        internal readonly List<Routine> coroutines = new List<Routine>();
        readonly List<(string method, float time)> invokes = new List<(string, float)>();

        /// <summary>
        /// Returns nothing here, while Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Step(new Routine { body = routine });

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));

        void Step(Routine r)
        {
            bool more = false;
            Engine.Run(() => more = r.body.MoveNext());
            coroutines.Remove(r);
            if (!more || !gameObject.activeInHierarchy) return;
            r.wait = r.body.Current;
            r.frame = Time.frameCount;
            r.until = Time.time + (r.wait is WaitForSeconds w ? w.seconds : 0);
            coroutines.Add(r);
        }

        internal void Tick()
        {
            foreach (var r in coroutines.ToArray())
                if (!(r.wait is WaitForEndOfFrame) && r.frame < Time.frameCount && Time.time >= r.until && (!(r.wait is WWW www) || www.isDone) && coroutines.Contains(r))
                    Step(r);
            foreach (var i in invokes.ToArray())
                if (Time.time >= i.time) { invokes.Remove(i); Send(i.method); }
        }

        internal void EndOfFrame()
        {
            foreach (var r in coroutines.ToArray())
                if (r.wait is WaitForEndOfFrame && coroutines.Contains(r)) Step(r);
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        // Stand-in: a parent only groups objects for activation; positions are all in world space
        // (pixels for UI on a screen-space canvas).
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition { get => position; set => position = value; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Transform parent { get; private set; }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo) =>
            rotation = relativeTo == Space.World ? Quaternion.AngleAxis(angle, axis) * rotation : rotation * Quaternion.AngleAxis(angle, axis);
    }

    public class HideInInspector : Attribute { }

    public class DefaultExecutionOrder : Attribute
    {
        public int order;
        public DefaultExecutionOrder(int order) => this.order = order;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, not to Unity's log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
