// Stand-in for the Unity player's frame loop: sends Awake/OnEnable/Start/Update/LateUpdate/OnGUI/
// OnDisable/OnDestroy to the scripts by name, runs Invoke timers, advances Time and
// does Destroy at the end of the frame. The host program drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static int suspended = 1; // no messages while the scene is being built
        public static bool quitRequested;

        private class Timer { public MonoBehaviour target; public string method; public float due; public float repeat; }

        /// <summary>Drops every object and timer: a fresh, empty scene (messages held until LoadScene).</summary>
        public static void Reset()
        {
            objects.Clear(); destroyQueue.Clear(); timers.Clear();
            suspended = 1; quitRequested = false;
            Time.Reset();
            Input.SetTouches();
            EventSystems.EventSystem.current = null;
        }

        /// <summary>Ends the building of the scene: Awake and OnEnable for every active script, in scene order.</summary>
        public static void LoadScene()
        {
            suspended = 0;
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList())
                if (root.activeInHierarchy) Activated(root);
        }

        internal static IDisposable Suspend() { suspended++; return new Resume(); }
        private class Resume : IDisposable { public void Dispose() { suspended--; } }

        internal static void Register(GameObject go) { objects.Add(go); }
        public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static void ComponentAdded(Component c)
        {
            if (suspended > 0 || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            if (suspended > 0) return;
            foreach (MonoBehaviour mb in Scripts(go, true)) if (mb.gameObject.activeInHierarchy && !mb.destroyed) Wake(mb);
        }

        internal static void Deactivated(GameObject go)
        {
            if (suspended > 0) return;
            foreach (MonoBehaviour mb in Scripts(go, true)) if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
        }

        private static List<MonoBehaviour> Scripts(GameObject go, bool deep)
        {
            List<MonoBehaviour> list = go.components.OfType<MonoBehaviour>().ToList();
            if (deep) foreach (Transform child in go.transform) list.AddRange(Scripts(child.gameObject, true));
            return list;
        }

        /// <summary>Calls a message method (public or private, no arguments) if the script has one.</summary>
        public static void Send(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), method, args.Length);
            if (m == null) return;
            try { m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static MethodInfo Find(Type t, string name, int argc)
        {
            if (methods.TryGetValue((t, name, argc), out MethodInfo found)) return found;
            for (Type x = t; x != null && found == null; x = x.BaseType)
                found = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return methods[(t, name, argc)] = found;
        }

        /// <summary>One frame: Start for new scripts, Update, timers, LateUpdate, OnGUI, then Destroy.</summary>
        /// <summary>eventSystem runs where the EventSystem's own Update would: after Start, before
        /// the other scripts' Update; what it activates waits for the next frame.</summary>
        public static void Frame(System.Action eventSystem = null)
        {
            Time.Advance();
            List<MonoBehaviour> live = LiveScripts();
            foreach (MonoBehaviour mb in live) if (!mb.started && Live(mb)) { mb.started = true; Send(mb, "Start"); }
            if (eventSystem != null)
            {
                try { eventSystem(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (MonoBehaviour mb in live) if (mb.started && Live(mb)) Send(mb, "Update");
            RunTimers();
            foreach (MonoBehaviour mb in LiveScripts()) if (mb.started && Live(mb)) Send(mb, "LateUpdate");
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in LiveScripts()) if (mb.started && Live(mb)) Send(mb, "OnGUI");
            FlushDestroy();
        }

        private static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }
        private static List<MonoBehaviour> LiveScripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToList()) if (c is MonoBehaviour mb && mb.awoken && Live(mb)) list.Add(mb);
            return list;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            timers.Add(new Timer { target = mb, method = method, due = Time.time + delay, repeat = repeat });
        }

        private static void RunTimers()
        {
            foreach (Timer t in timers.Where(t => t.due <= Time.time).ToList())
            {
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                if (t.target.destroyed) { timers.Remove(t); continue; }
                Send(t.target, t.method); // as in Unity, an Invoke still runs once its object is inactive
            }
            foreach (Action a in actions.Where(a => a.Item1 <= Time.time).ToList()) { actions.Remove(a); a.Item2(); }
        }

        // Callbacks that other stand-ins (DOTween) schedule on the frame loop.
        private class Action : Tuple<float, System.Action> { public Action(float due, System.Action a) : base(due, a) { } }
        private static readonly List<Action> actions = new List<Action>();
        public static void After(float seconds, System.Action action) { actions.Add(new Action(Time.time + seconds, action)); }

        internal static void QueueDestroy(Object obj) { if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        public static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivated(go);
                foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
                MarkDestroyed(go);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
            }
            else if (obj is Component c)
            {
                // This stub marks any component destroyed, the Transform included. Unity refuses
                // to destroy a Transform component and logs an error instead.
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Sends a message to every live script (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveScripts()) Send(mb, method, args);
        }
    }
}
