// Stand-in for the Unity engine: Object (Unity's null for destroyed objects, Instantiate, Destroy),
// GameObject, Component, Behaviour and MonoBehaviour with Unity's life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Unity's Destroy also has an overload taking a delay in seconds. This stub always queues
        /// the object for the end of the current Step.
        /// </summary>
        public static void Destroy(Object obj) { if (!(obj is null)) EngineHost.destroyQueue.Add(obj); }

        // Clones the whole object (or the object of a component) with its children and components.
        public static T Instantiate<T>(T original) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also clone other objects, such as a ScriptableObject. Here anything that
            // is neither a GameObject nor a Component throws ArgumentException.
            if (src == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = Clone(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            foreach (var (a, b) in pairs)
            {
                if (a is Behaviour ab) ((Behaviour)b)._enabled = ab._enabled;
                CopyFields(a, b, map);
            }
            root.Refresh();
            return (T)map[original];
        }

        static GameObject Clone(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var c = new GameObject(s.transform.GetType(), s.name) { active = s.active, tag = s.tag };
            map[s] = c; map[s.transform] = c.transform;
            var t = c.transform;
            t.localPosition = s.transform.localPosition; t.localRotation = s.transform.localRotation; t.localScale = s.transform.localScale;
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            foreach (var k in s.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(k.GetType(), true);
                n.gameObject = c; c.components.Add(n); map[k] = n; pairs.Add((k, n));
            }
            foreach (var ch in s.transform.children) Clone(ch.gameObject, t, map, pairs);
            return c;
        }

        // Engine parts copy all their state; scripts copy public and [SerializeField] fields as Unity serializes them.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(t)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    var v = f.GetValue(from);
                    if (engine) f.SetValue(to, v is Object o && map.TryGetValue(o, out var m) ? m : v);
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType)) f.SetValue(to, CloneValue(v, map));
                }
            }
        }

        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            bool system = t.Namespace != null && t.Namespace.StartsWith("System");
            // Any struct outside the System namespaces counts as serialized here, so its fields
            // are copied. Unity copies a custom struct only when it carries [Serializable].
            return !system && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false)) && !t.IsGenericType;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var r = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map), i);
                    return r;
                case IList l:
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) n.Add(CloneValue(x, map));
                    return n;
            }
            if (v.GetType().IsValueType) return v;
            var c = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, c, map);
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab;
        public Transform transform { get; }
        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] components)
            : this(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), name)
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            transform = (Transform)Activator.CreateInstance(transformType, true);
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene
        {
            get
            {
                for (var t = transform; !(t is null); t = t._parent) if (t.gameObject.prefab) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Refresh();
        }

        // Brings every script of this object and its children in line with its active state.
        internal void Refresh()
        {
            foreach (var c in components.ToArray()) (c as MonoBehaviour)?.Refresh();
            foreach (var ch in transform.children.ToArray()) ch.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            (c as MonoBehaviour)?.Refresh();
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // Calls the named method on every script of this object (the host delivers triggers and collisions this way).
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no script defines is dropped silently here, where Unity's default
            // options log an error. The message is also delivered while the object is inactive,
            // which Unity does not do.
            foreach (var m in components.OfType<MonoBehaviour>().ToArray()) EngineHost.Call(m, methodName, value);
        }
    }

    // As Unity, a destroyed component's object can't be reached any more.
    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject
        {
            get => destroyed ? throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.") : owner;
            internal set => owner = value;
        }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; (this as MonoBehaviour)?.Refresh(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;

        internal void Refresh()
        {
            bool live = !destroyed && gameObject.InScene && gameObject.activeInHierarchy;
            if (live && !awoken)
            {
                awoken = true;
                EngineHost.Call(this, "Awake");
                live = !destroyed && gameObject.InScene && gameObject.activeInHierarchy;
            }
            bool want = live && _enabled;
            if (!live) EngineHost.StopRoutines(this);
            if (want == on) return;
            on = want;
            EngineHost.Call(this, want ? "OnEnable" : "OnDisable");
        }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Pending { owner = this, method = methodName, due = EngineHost.time + time });
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(p => ReferenceEquals(p.owner, this) && p.method == methodName);
        /// <summary>
        /// Both overloads return nothing here. Unity returns a Coroutine that can later be passed
        /// to StopCoroutine.
        /// </summary>
        public void StartCoroutine(string methodName) => StartCoroutine(EngineHost.Call(this, methodName) as IEnumerator, methodName);
        public void StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        void StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return;
            if (!gameObject.activeInHierarchy) { Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return; }
            EngineHost.StartRoutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) => EngineHost.StopRoutines(this, methodName);
        public void StopAllCoroutines() => EngineHost.StopRoutines(this);
        public static void print(object message) => Debug.Log(message);
    }
}
