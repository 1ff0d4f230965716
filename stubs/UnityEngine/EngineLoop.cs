// Stands in for the Unity player loop: life-cycle messages, coroutines, 2D triggers, deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal object wait;
        internal bool done;
        internal int steppedFrame;
        internal double until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_Done;
        internal string scene;

        public bool isDone { get { return m_Done; } internal set { m_Done = value; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    internal static class EngineLoop
    {
        internal static List<GameObject> roots = new List<GameObject>();
        static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static List<Collider2D> colliders = new List<Collider2D>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static Dictionary<long, Collider2D[]> contacts = new Dictionary<long, Collider2D[]>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string pendingScene, activeScene;
        internal static int frame;
        internal static double time;
        internal static bool quitRequested;

        // Forgets the whole world; objects still referenced by the game's statics now equal null.
        internal static void Reset()
        {
            foreach (GameObject g in roots) MarkDestroyed(g);
            roots = new List<GameObject>();
            scripts = new List<MonoBehaviour>();
            pendingStart = new List<MonoBehaviour>();
            colliders = new List<Collider2D>();
            coroutines = new List<Coroutine>();
            doomed = new List<KeyValuePair<Object, double>>();
            contacts = new Dictionary<long, Collider2D[]>();
            loads = new List<AsyncOperation>();
            pendingScene = activeScene = null;
            frame = 0;
            time = 0;
            quitRequested = false;
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = g.destroying = true;
            foreach (Component c in g.components) c.destroyed = c.destroying = true;
            foreach (Transform t in g.transform.children) MarkDestroyed(t.go);
        }

        internal static bool IsLive(GameObject g)
        {
            while (g.transform.m_Parent is object) g = g.transform.m_Parent.go;
            return !g.template;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) scripts.Add(mb);
            else if (c is Collider2D col) colliders.Add(col);
        }

        // Walks the active objects of the scene in hierarchy order until f returns true.
        internal static bool Visit(Func<Component, bool> f)
        {
            for (int i = 0; i < roots.Count; i++)
                if (Visit(roots[i], f)) return true;
            return false;
        }

        static bool Visit(GameObject g, Func<Component, bool> f)
        {
            if (g.destroyed || !g.active) return false;
            for (int i = 0; i < g.components.Count; i++)
                if (f(g.components[i])) return true;
            List<Transform> ch = g.transform.children;
            for (int i = 0; i < ch.Count; i++)
                if (Visit(ch[i].go, f)) return true;
            return false;
        }

        // ---- messages ----

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = type; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (MethodInfo mi in k.GetMethods(all))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            return methods[(type, name)] = m;
        }

        internal static object Call(Object target, string name, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

        internal static void AwakeOne(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
            mb.awoken = true;
            pendingStart.Add(mb);
            // Awake is sent here but OnEnable never is. Unity sends OnEnable right after Awake and
            // again each time the script is enabled or its object becomes active again.
            Call(mb, "Awake");
        }

        // Runs Awake on every script below g that is active now and has not woken yet.
        internal static void Awaken(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) AwakeOne(mb);
            foreach (Transform t in g.transform.children.ToArray()) Awaken(t.go);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now == was) return;
            // A script that wakes again here gets Start only once, through pendingStart, and gets
            // no OnEnable. Unity sends OnEnable each time the object comes back into the active
            // hierarchy.
            if (now) Awaken(g);
            else
            {
                StopCoroutines(c => !c.owner.go.activeInHierarchy);
                Disable(g);
            }
        }

        // OnDisable on every woken, enabled script below g that has just left the active hierarchy.
        static void Disable(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Call(mb, "OnDisable");
            foreach (Transform t in g.transform.children.ToArray())
                if (t.go.active) Disable(t.go);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            Input.NewFrame();
            RunStarts();
            // Only trigger messages are simulated. Unity also runs FixedUpdate on a fixed timestep
            // before Update, which no code here calls.
            Triggers();
            foreach (MonoBehaviour mb in scripts.ToArray())
                if (mb.started && Runs(mb)) Call(mb, "Update");
            Resume(false);
            foreach (MonoBehaviour mb in scripts.ToArray())
                if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
            Resume(true);
            DestroyDue();
            foreach (AsyncOperation op in loads.ToArray())
            {
                // Load progress moves up by a fixed 0.3 per frame (0, 0.3, 0.6, 0.9) and then
                // waits for allowSceneActivation. In Unity, progress follows the real loading work
                // and only the hold at 0.9 is the same.
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    LoadNow(op.scene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadNow(s);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8 && pendingStart.Count > 0; pass++)
            {
                pendingStart.RemoveAll(mb => mb.destroyed);
                List<MonoBehaviour> now = pendingStart.FindAll(Runs);
                if (now.Count == 0) return;
                pendingStart.RemoveAll(Runs);
                foreach (MonoBehaviour mb in now)
                {
                    if (!Runs(mb)) { pendingStart.Add(mb); continue; }
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object arg)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            var co = new Coroutine { owner = mb, name = name, routine = (IEnumerator)Call(mb, name, arg) };
            if (co.routine == null) return null;
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines)
                if (which(co)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = frame;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.until = time + w.seconds;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                object w = co.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || co.steppedFrame == frame) ready = false;
                else if (w is WaitForSeconds) ready = time >= co.until - 1e-9;
                else if (w is Coroutine inner) ready = inner.done;
                else if (w is WWW www) ready = www.isDone;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null || obj.destroying || !(obj is GameObject || obj is Component)) return;
            GameObject g = obj as GameObject ?? ((Component)obj).go;
            if (!IsLive(g)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            doomed.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        static void DestroyDue()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= time + 1e-9);
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.Value <= time + 1e-9);
                foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
            }
        }

        // OnDestroy runs for every woken script of the object and its children; then all of them equal null.
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroying) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            var comps = new List<Component>();
            GameObject g = obj as GameObject;
            if (g is object) Collect(g, comps);
            else comps.Add((Component)obj);
            foreach (Component c in comps)
            {
                c.destroying = true;
                if (g is object) c.go.destroying = true;
            }
            foreach (Component c in comps)
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            foreach (Component c in comps)
            {
                c.destroyed = true;
                if (g is object) c.go.destroyed = true;
            }
            if (g is object) g.transform.Detach();
            else ((Component)obj).go.components.Remove((Component)obj);
            StopCoroutines(c => c.owner.destroyed);
            scripts.RemoveAll(s => s.destroyed);
            colliders.RemoveAll(s => s.destroyed);
        }

        static void Collect(GameObject g, List<Component> into)
        {
            into.AddRange(g.components);
            foreach (Transform t in g.transform.children) Collect(t.go, into);
        }

        // ---- scenes ----

        internal static void LoadNow(string name)
        {
            LitJson.JsonData objects = AssetDb.Scene(name);
            if (objects == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the manifest."); return; }
            foreach (GameObject g in roots.ToArray())
                if (!g.keep) DestroyNow(g);
            activeScene = name;
            AssetDb.BuildScene(objects);
        }

        // ---- 2D triggers ----

        struct Body { public Collider2D c; public float x, y, r; }

        // Every pair of enabled colliders on active objects closer than the sum of their radii touches.
        static void Triggers()
        {
            // Every enabled collider takes part, and every touching pair gets the trigger
            // messages. Unity sends OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D only
            // when one collider is a trigger and a Rigidbody2D is involved. For non-trigger pairs,
            // Unity sends OnCollisionEnter2D and the other collision messages instead, which are
            // never sent here.
            var bodies = new List<Body>(colliders.Count);
            float maxR = 0;
            foreach (Collider2D c in colliders)
            {
                if (c.destroyed || !c.enabled || !c.go.activeInHierarchy) continue;
                Vector3 p = c.transform.position;
                // A Collider2D that is not a CircleCollider2D counts as a circle of radius 0.3.
                // Unity tests box and polygon colliders against their real shape.
                float r = c is CircleCollider2D cc ? cc.radius : 0.3f;
                bodies.Add(new Body { c = c, x = p.x, y = p.y, r = r });
                maxR = Math.Max(maxR, r);
            }
            bodies.Sort((a, b) => a.x.CompareTo(b.x));
            var now = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Body a = bodies[i];
                for (int j = i + 1; j < bodies.Count && bodies[j].x - a.x < a.r + maxR; j++)
                {
                    Body b = bodies[j];
                    float dx = b.x - a.x, dy = b.y - a.y, rr = a.r + b.r;
                    // Two colliders on the same GameObject never touch here, whatever their size
                    // or position.
                    if (a.c.go == b.c.go || dx * dx + dy * dy >= rr * rr) continue;
                    bool order = a.c.id < b.c.id;
                    Collider2D lo = order ? a.c : b.c, hi = order ? b.c : a.c;
                    now[((long)lo.id << 32) | (uint)hi.id] = new[] { lo, hi };
                }
            }
            Dictionary<long, Collider2D[]> before = contacts;
            contacts = now;
            foreach (KeyValuePair<long, Collider2D[]> kv in now)
                Touch(kv.Value, before.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (KeyValuePair<long, Collider2D[]> kv in before)
                if (!now.ContainsKey(kv.Key)) Touch(kv.Value, "OnTriggerExit2D");
        }

        static void Touch(Collider2D[] pair, string message)
        {
            Send(pair[0].go, message, pair[1]);
            Send(pair[1].go, message, pair[0]);
        }

        static void Send(GameObject g, string message, Collider2D other)
        {
            if (g.destroyed) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Call(c, message, other);
        }

        internal static void QuitAll()
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
                if (mb.awoken && !mb.destroyed) Call(mb, "OnApplicationQuit");
        }
    }
}
