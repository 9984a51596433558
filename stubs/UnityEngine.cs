// Stand-in for the Unity engine's core: objects, components, transforms, the frame loop and coroutines.
// Plain C#, no physics, no drawing. Engine is the host's side: it builds scenes and drives frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        // false for null or destroyed; == is left as reference equality
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// Copies get Awake and Start only at the next Engine.Frame, not during Instantiate as in
        /// Unity.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate: only a GameObject or a Component can be copied");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copier.Copy(src, parent, map);
            copy.name = src.name + "(Clone)";
            return (T)map[original];
        }

        /// <summary>
        /// Destruction takes effect at once and no OnDestroy is called; Unity destroys at the end
        /// of the frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree(true);
            else if (obj is Component c && c is not Transform && c.gameObject != null)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj != null) obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, where Unity gives non-UI objects a plain
            // Transform.
            Add(new RectTransform());
            Engine.all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable runs, and a newly active object's Awake
        /// waits for the next Frame.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        internal Component Add(Component c) { c.gameObject = this; components.Add(c); return c; }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Add((Component)Activator.CreateInstance(type, true));

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        internal void DestroyTree(bool detach)
        {
            if (destroyed) return;
            if (detach) transform.parent = null;
            foreach (Transform ch in transform.children.ToArray()) ch.gameObject.DestroyTree(false);
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            Engine.all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject?.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true;
        }
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get => _parent;
            set
            {
                // Setting a parent keeps localPosition, so the world position moves with the new
                // parent; Unity's parent setter and SetParent keep the world position.
                if (value == _parent || value == this) return;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }
        public void SetParent(Transform p) { parent = p; }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t._parent) if (t == p) return true;
            return false;
        }

        // translation only: world = parent's world + local
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform t = _parent; t != null; t = t._parent)
                    s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z);
                return s;
            }
        }
        /// <summary>
        /// The world rotation is the local one; parents' rotations are not combined as in Unity.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    // Deep copy for Instantiate: the tree, its components and their fields, with references into the tree remapped.
    static class Copier
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static GameObject Copy(GameObject root, Transform parent, Dictionary<object, object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyTree(root, parent, map, pairs);
            foreach (var (from, to) in pairs)
                foreach (FieldInfo f in Fields(from.GetType()))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name);
            go.SetActive(src.activeSelf);
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localRotation = st.localRotation;
            dt.parent = parent;
            map[src] = go; map[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = go.Add((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform ch in st.children) CopyTree(ch.gameObject, dt, map, pairs);
            return go;
        }

        /// <summary>
        /// Collects all instance fields, private and non-serialized ones too, while Unity's
        /// Instantiate copies only serialized fields.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object m)) return m;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) nl.Add(Remap(e, map));
                return nl;
            }
            return v;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int yieldFrame, endFrame;
        internal float until;
        internal bool done;

        internal bool Ready(bool endPhase)
        {
            if (wait is WaitForEndOfFrame) return endPhase && Engine.frame >= endFrame;
            if (endPhase || Engine.frame <= yieldFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= until - 1e-5f;
            // Any other yielded value, such as a Coroutine or IEnumerator, resumes in the next
            // frame, while Unity waits for a yielded coroutine to finish.
            return true;
        }

        // Runs the body up to its next yield.
        internal void Step()
        {
            // Besides the routine ending, only a destroyed owner ends a coroutine; deactivating
            // its GameObject does not stop it, unlike Unity.
            if (!owner || !routine.MoveNext())
            {
                done = true;
                return;
            }
            wait = routine.Current;
            yieldFrame = Engine.frame;
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
            endFrame = Engine.inFrame && !Engine.endPhase ? Engine.frame : Engine.frame + 1;
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        internal static bool inFrame, endPhase;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> objects => all.ToArray();

        public static void NewScene()
        {
            foreach (GameObject go in all.ToArray()) go.DestroyTree(false);
            all.Clear();
            coroutines.Clear();
            LeanTween.Clear();
            frame = 0; inFrame = endPhase = false;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Input.keys.Clear();
            Application.quitRequested = false;
            Handheld.vibrations = 0;
        }

        public static void Frame(float dt)
        {
            frame++;
            inFrame = true; endPhase = false;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            try
            {
                var bs = new List<MonoBehaviour>();
                foreach (GameObject go in all.ToArray())
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) bs.Add(mb);

                foreach (MonoBehaviour b in bs)
                    if (!b.awoken && b && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake", null); }
                foreach (MonoBehaviour b in bs)
                    if (b.awoken && !b.started && b && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start", null); }
                // LateUpdate, FixedUpdate, OnEnable and OnDisable are never called by this loop.
                foreach (MonoBehaviour b in bs)
                    if (b.started && b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update", null);
                RunCoroutines(false);
                LeanTween.Tick(dt);
                endPhase = true;
                RunCoroutines(true);
            }
            finally
            {
                Input.keys.Clear();
                inFrame = endPhase = false;
            }
        }

        public static void SendCollision(GameObject target, Collider2D other) =>
            Send(target, "OnCollisionEnter2D", new Collision2D(other));
        public static void SendTrigger(GameObject target, Collider2D other) =>
            Send(target, "OnTriggerEnter2D", other);

        static void Send(GameObject target, string name, object arg)
        {
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour b && b && b.enabled) Call(b, name, arg);
        }

        static void RunCoroutines(bool endPhase)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && (!c.owner || c.Ready(endPhase))) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        // Unity messages by reflection, private or public, found through the class hierarchy and cached per type.
        static void Call(MonoBehaviour b, string name, object arg)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
                methods[(type, name)] = m;
            }
            if (m == null) return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            // Exceptions pass through unwrapped and end the rest of the frame, where Unity logs
            // them and goes on with the other scripts.
            m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
