// Stand-in for the Unity engine: the frame loop (EngineHost, the host's few calls), Time and touch Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Pending { public MonoBehaviour owner; public string method; public double due; }
        internal class Routine { public MonoBehaviour owner; public string method; public IEnumerator it; public long frame; public bool dead; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Routine> routines = new List<Routine>();
        static List<Action> posts = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static double time, fixedTime;
        internal static float deltaTime;
        internal static bool inFixed;
        internal static long frame;
        internal static Touch? touch;

        public static event Action Resetting;

        public static void Step(float dt = 0.02f)
        {
            frame++;
            deltaTime = dt;
            time += dt;
            var due = posts;
            posts = new List<Action>();
            foreach (var a in due)
                try { a(); } catch (Exception e) { LogException(e); }

            for (int pass = 0; pass < 10; pass++)
            {
                var starting = Running().Where(m => !m.started).ToList();
                if (starting.Count == 0) break;
                foreach (var m in starting)
                    if (m.on && !m.started) { m.started = true; Call(m, "Start"); }
            }

            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixed = true;
                foreach (var m in Running()) if (m.on && m.started) Call(m, "FixedUpdate");
                foreach (var g in objects.Where(g => g.InScene && g.activeInHierarchy).ToList())
                    foreach (var r in g.GetComponents<Rigidbody>()) r.Integrate(Time.fixedDeltaTime);
                inFixed = false;
            }

            foreach (var m in Running()) if (m.on && m.started) Call(m, "Update");

            foreach (var p in invokes.Where(p => p.due <= time + 1e-6).OrderBy(p => p.due).ToList())
            {
                invokes.Remove(p);
                if (!p.owner.destroyed) Call(p.owner, p.method);
            }
            foreach (var r in routines.ToList())
                if (!r.dead && r.frame <= frame) Advance(r);
            routines.RemoveAll(r => r.dead);

            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject g) { g.transform._parent?.children.Remove(g.transform); Kill(g); }
                else if (o is Component c && !(c is Transform)) { Kill(c); c.owner.components.Remove(c); }
                else o.destroyed = true;
            }
        }

        public static void Run(int frames, float dt = 0.02f) { for (int i = 0; i < frames; i++) Step(dt); }
        public static void SetTouch(TouchPhase phase, Vector2 screenPosition) => touch = new Touch { phase = phase, position = screenPosition };
        public static void ClearTouch() => touch = null;
        public static void MarkPrefab(GameObject go) => go.prefab = true;
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void Quit() => Broadcast("OnApplicationQuit", null);
        public static void Post(Action action) => posts.Add(action);

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear(); posts.Clear();
            time = fixedTime = 0; deltaTime = 0; frame = 0; touch = null; inFixed = false;
            Time.fixedDeltaTime = 0.02f;
            Physics.Clear();
            Resetting?.Invoke();
        }

        static List<MonoBehaviour> Running() => objects.Where(g => g.InScene && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.on).ToList();

        static void Broadcast(string message, object arg)
        {
            foreach (var g in objects.Where(g => g.InScene && g.activeInHierarchy).ToList())
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                    if (m.awoken) Call(m, message, arg);
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToList()) Kill(c);
            foreach (var ch in g.transform.children.ToList()) Kill(ch.gameObject);
            g.destroyed = true;
            objects.Remove(g);
        }
        static void Kill(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (m.on) { m.on = false; Call(m, "OnDisable"); }
                if (m.awoken) Call(m, "OnDestroy");
                StopRoutines(m);
                invokes.RemoveAll(p => ReferenceEquals(p.owner, m));
            }
            c.destroyed = true;
        }

        internal static void StartRoutine(MonoBehaviour m, IEnumerator it, string method = null)
        {
            var r = new Routine { owner = m, method = method, it = it };
            routines.Add(r);
            Advance(r);
        }
        static void Advance(Routine r)
        {
            try { if (!r.it.MoveNext()) r.dead = true; }
            catch (Exception e) { r.dead = true; LogException(e); }
            // Whatever the routine yields, whether null, a nested IEnumerator or any other value,
            // it resumes on the next frame in this stub. Unity would first wait for the yield
            // instruction or run the yielded enumerator to its end.
            r.frame = frame + 1;
        }
        internal static void StopRoutines(MonoBehaviour m, string method = null)
        {
            foreach (var r in routines) if (ReferenceEquals(r.owner, m) && (method == null || r.method == method)) r.dead = true;
        }

        // Calls a message method by name whatever its access, as Unity does; a value goes to a one-parameter method.
        internal static object Call(MonoBehaviour m, string name, object arg = null)
        {
            var f = Find(m.GetType(), name, 1);
            object[] args = { arg };
            if (f == null) { f = Find(m.GetType(), name, 0); args = null; }
            if (f == null) return null;
            try { return f.Invoke(m, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }
        static MethodInfo Find(Type type, string name, int count)
        {
            if (methods.TryGetValue((type, name, count), out var f)) return f;
            for (var t = type; f == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                f = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
            return methods[(type, name, count)] = f;
        }

        // As Unity, an exception in a script is logged and the frame goes on.
        static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    /// <summary>
    /// Unity's Time also has timeScale and unscaled times. Here time always advances by the step
    /// passed to Step, with no scaling.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => EngineHost.inFixed ? fixedDeltaTime : EngineHost.deltaTime;
        public static float time => (float)(EngineHost.inFixed ? EngineHost.fixedTime : EngineHost.time);
        public static float fixedTime => (float)EngineHost.fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Unity's Touch also carries fingerId, deltaPosition, tapCount and more. This stub keeps only
    /// phase and position.
    /// </summary>
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// At most one touch exists here, set by the host through SetTouch. Unity's Input also reads
    /// the mouse, keys and several fingers.
    /// </summary>
    public static class Input
    {
        public static int touchCount => EngineHost.touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index) =>
            index == 0 && EngineHost.touch.HasValue ? EngineHost.touch.Value : throw new ArgumentException("Index out of bounds.");
    }
}
