// Stand-in for the Unity player loop: the host's entry (scenes, frames, input) and the scheduler of messages, coroutines, Invoke and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string ContentPath { get; set; } = AppContext.BaseDirectory;
        public static float FixedStep { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; private set; }

        // Raised once per frame after Update and LateUpdate.
        internal static event Action Ticked;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
        internal static int building, makingTemplate;
        static string pendingLevel;
        static AsyncOperation pendingOp;

        sealed class Invocation { public MonoBehaviour owner; public string name; public double at; public float repeat; public bool done; }

        // ---- host entry ----

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); timedDestroys.Clear();
            building = makingTemplate = 0;
            pendingLevel = null; pendingOp = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            WWW.Reset();
            Random.Reset();
        }

        public static void LoadScene(string name)
        {
            string file = Path.Combine(ContentPath, "Scenes", name + ".scene");
            if (!File.Exists(file))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = Array.IndexOf(Application.LevelNames(), name);
            Time.levelLoadTime = Time.now;
            foreach (GameObject root in SceneFile.Build(file, null)) Refresh(root);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
        }

        public static void Frame()
        {
            if (pendingLevel != null && (pendingOp == null || pendingOp.allowSceneActivation))
            {
                string level = pendingLevel;
                AsyncOperation op = pendingOp;
                pendingLevel = null; pendingOp = null;
                LoadScene(level);
                if (op != null) { op.isDone = true; op.progress = 1f; }
            }
            else if (pendingOp != null) pendingOp.progress = 0.9f;
            WWW.CompletePending();
            Input.BeginFrame();
            // Each frame advances time by exactly one FixedStep, whereas Unity's frame time varies
            // with how long frames take.
            Time.Advance(FixedStep);

            MonoBehaviour[] snap = behaviours.ToArray();
            foreach (MonoBehaviour mb in snap)
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    if (Messages.Invoke(mb, "Start", null, false, out _) is IEnumerator e) StartCoroutine(mb, e, null);
                }
            // FixedUpdate runs exactly once per frame here, while Unity may run it zero, one or
            // several times in a frame to keep up with fixed time.
            Broadcast(snap, "FixedUpdate");
            RunCoroutines(0);
            Broadcast(snap, "Update");
            RunInvokes();
            RunCoroutines(1);
            Broadcast(snap, "LateUpdate");
            // Subscribers such as Animation advance here, after LateUpdate, whereas Unity updates
            // legacy animation between Update and LateUpdate.
            try { Ticked?.Invoke(); } catch (Exception ex) { Debug.LogException(ex); }
            RunCoroutines(2);

            foreach (KeyValuePair<Object, double> kv in timedDestroys.ToArray())
                if (Time.now + 1e-6 >= kv.Value) { timedDestroys.Remove(kv); destroyQueue.Add(kv.Key); }
            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.done);
        }

        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FixedStep - 1e-4));
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            SendToAll("OnApplicationQuit", null, false);
        }

        // OnApplicationPause(paused) to every active script, as when the app goes to or returns from the background.
        public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused, true); }

        public static void SetMouse(Vector3 pos, bool down) { Input.Feed(pos, down); }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        internal static void RequestLevel(string name, AsyncOperation op) { pendingLevel = name; pendingOp = op; }

        internal static bool LevelPending { get { return pendingLevel != null; } }

        static void SendToAll(string message, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Messages.Call(mb, message, arg, hasArg);
        }

        static void Broadcast(MonoBehaviour[] snap, string message)
        {
            foreach (MonoBehaviour mb in snap)
                if (mb.live && mb.started && !mb.destroyed && Messages.Has(mb.GetType(), message)) Messages.Call(mb, message, null, false);
        }

        // ---- activation ----

        // Brings every script under root in line with its object's state: Awake on first activation, OnEnable/OnDisable on change.
        internal static void Refresh(GameObject root)
        {
            if (root.destroyed || root.template) return;
            foreach (Component t in root.Collect(typeof(Transform), true, true, false))
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour mb) UpdateState(mb);
        }

        internal static void UpdateState(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || go.template || go.destroyed || go.dying) return;
            bool act = go.activeInHierarchy;
            if (act && !mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake", null, false);
                if (mb.destroyed) return;
                act = go.activeInHierarchy;
            }
            if (!act) foreach (Coroutine c in mb.routines.ToArray()) StopCoroutine(c);
            bool want = act && mb.enabledFlag;
            if (want != mb.live)
            {
                mb.live = want;
                Messages.Call(mb, want ? "OnEnable" : "OnDisable", null, false);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (t > 0f) timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.dying) return;
                go.dying = true;
                List<Component> all = go.Collect(typeof(Transform), true, true, false);
                foreach (Component t in all)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb && mb.live) { mb.live = false; Messages.Call(mb, "OnDisable", null, false); }
                foreach (Component t in all)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy", null, false);
                foreach (Component t in all)
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) Kill(c);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable", null, false); }
                    if (mb.awoken) Messages.Call(mb, "OnDestroy", null, false);
                }
                Kill(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine r in mb.routines.ToArray()) StopCoroutine(r);
                CancelInvoke(mb, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            owner.routines.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.done = true;
            c.owner.routines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            c.stepFrame = Time.frameCount;
            c.waitingOn = null;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                StopCoroutine(c);
                foreach (Coroutine w in coroutines.ToArray()) if (!w.done && w.waitingOn == c) Step(w);
                return;
            }
            object y = c.current = c.routine.Current;
            if (y is WaitForSeconds ws) c.resumeAt = Time.now + ws.seconds;
            else if (y is IEnumerator e) c.waitingOn = StartCoroutine(c.owner, e, null);
            else if (y is Coroutine sub) c.waitingOn = sub;
        }

        // phase 0: after FixedUpdate, 1: after Update, 2: end of frame.
        static void RunCoroutines(int phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                if (c.waitingOn != null && !c.waitingOn.done) continue;
                object y = c.current;
                bool ready;
                if (phase == 0) ready = y is WaitForFixedUpdate;
                else if (phase == 2) ready = y is WaitForEndOfFrame;
                else if (c.stepFrame == Time.frameCount || y is WaitForFixedUpdate || y is WaitForEndOfFrame) ready = false;
                else if (y is WaitForSeconds) ready = Time.now + 1e-6 >= c.resumeAt;
                else if (y is AsyncOperation op) ready = op.isDone;
                else if (y is WWW www) ready = www.isDone;
                else ready = true;
                if (ready) Step(c);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, name = name, at = Time.now + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (Invocation i in invokes) if (i.owner == owner && (name == null || i.name == name)) i.done = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Exists(i => !i.done && i.owner == owner && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.done) continue;
                if (i.owner.destroyed) { i.done = true; continue; }
                if (Time.now + 1e-6 < i.at) continue;
                if (i.repeat > 0f) i.at += i.repeat; else i.done = true;
                if (!Messages.Call(i.owner, i.name, null, false))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
            }
        }
    }

    // Finds and calls script methods by name (private ones too), cached per type.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // [0] the parameterless overload, [1] the one-parameter overload (either may be null).
        static MethodInfo[] Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out MethodInfo[] r)) return r;
                r = new MethodInfo[2];
                for (Type t = type; t != null && !CloneValue.IsCore(t); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == name && n < 2 && !m.IsGenericMethodDefinition && r[n] == null) r[n] = m;
                    }
                if (r[0] == null && r[1] == null) r = Array.Empty<MethodInfo>();
                return cache[(type, name)] = r;
            }
        }

        internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

        internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            Invoke(mb, name, arg, hasArg, out bool found);
            return found;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            return Invoke(mb, name, arg, hasArg, out _);
        }

        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, out bool found)
        {
            MethodInfo[] ms = Find(mb.GetType(), name);
            found = ms.Length > 0;
            if (!found) return null;
            MethodInfo one = ms[1];
            if (one != null && arg != null && !one.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) one = null;
            MethodInfo m = hasArg ? one ?? ms[0] : ms[0] ?? one;
            if (m == null) { Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": argument does not match"); return null; }
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
    }
}
