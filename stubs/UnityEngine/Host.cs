// Stands in for the player's host side (not a Unity API): start the engine, step frames, and turn test or console commands into input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        static ETCJoystick s_Joystick;

        // Where Debug prints; null = silent.
        public static TextWriter LogOut { get; set; } = Console.Out;
        // For a host that runs frames faster than real time: every WWW or UnityWebRequest is answered before the game goes on.
        public static bool WaitForRequests { get { return Http.wait; } set { Http.wait = value; } }
        public static float DeltaTime { get { return Time.deltaTime; } set { Time.deltaTime = value; } }
        public static string ResourcesDir { get { return AssetDb.dir; } }
        public static string DataDir { get; private set; }
        public static string ActiveScene { get { return EngineLoop.activeScene; } }
        public static bool QuitRequested { get { return EngineLoop.quitRequested; } }

        // Resets the engine (objects, coroutines, pending loads, time, input, Application settings, a new random seed),
        // reads the manifest and PlayerPrefs, and builds the first scene. Defaults: <app folder>/Resources and
        // $RALTERIX_DATA, else ~/.ralterix.
        public static void Start(string resourcesDir = null, string dataDir = null)
        {
            EngineLoop.Reset();
            Input.Reset();
            Random.Reset();
            Application.Reset();
            s_Joystick = null;
            AssetDb.Open(resourcesDir ?? Path.Combine(AppContext.BaseDirectory, "Resources"));
            ReloadScripts();
            DataDir = dataDir ?? Environment.GetEnvironmentVariable("RALTERIX_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ralterix");
            PlayerPrefs.Open(DataDir);
            EngineLoop.LoadNow(AssetDb.FirstScene);
        }

        static Dictionary<FieldInfo, object> s_Statics;

        // Unity reloads the scripts' domain when play starts: on every Start the game's static fields go back to the
        // values they had before the first one (an empty collection becomes a new empty one).
        static void ReloadScripts()
        {
            if (s_Statics == null)
            {
                s_Statics = new Dictionary<FieldInfo, object>();
                Assembly game = AssetDb.GameAssembly();
                var types = (game == null ? Type.EmptyTypes : game.GetTypes())
                    .SelectMany(t => { var chain = new List<Type>(); for (; t != null && !t.IsGenericTypeDefinition; t = t.BaseType) chain.Add(t); return chain; })
                    .Where(t => t.Assembly != typeof(Object).Assembly && t.Assembly != typeof(object).Assembly).Distinct();
                foreach (Type t in types)
                {
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) s_Statics[f] = f.GetValue(null);
                }
                return;
            }
            foreach (var kv in s_Statics)
                kv.Key.SetValue(null, kv.Value is System.Collections.ICollection ? Activator.CreateInstance(kv.Value.GetType()) : kv.Value);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) EngineLoop.Frame();
        }

        public static void RunSeconds(float seconds) { Step((int)Math.Ceiling(seconds / DeltaTime - 1e-4)); }

        // Steps until cond holds (checked before each frame) or maxSeconds of game time have passed.
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            for (int i = (int)Math.Ceiling(maxSeconds / DeltaTime); i > 0; i--)
            {
                if (cond()) return true;
                EngineLoop.Frame();
            }
            return cond();
        }

        // The object at a slash path from a root ("Canvas/Panel/Button"); an active match wins over an inactive one.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (bool activeOnly in new[] { true, false })
                foreach (GameObject root in EngineLoop.roots.ToArray())
                {
                    GameObject g = root.name == parts[0] ? Walk(root.transform, parts, 1, activeOnly) : null;
                    if (g != null) return g;
                }
            return null;
        }

        static GameObject Walk(Transform t, string[] parts, int i, bool activeOnly)
        {
            if (i == parts.Length) return !activeOnly || t.go.activeInHierarchy ? t.go : null;
            foreach (Transform c in t.children.ToArray())
                if (c.go.name == parts[i])
                {
                    GameObject g = Walk(c, parts, i + 1, activeOnly);
                    if (g != null) return g;
                }
            return null;
        }

        public static string PathOf(GameObject g)
        {
            Transform p = g.transform.m_Parent;
            return p is null ? g.name : PathOf(p.go) + "/" + g.name;
        }

        // Input handlers run like the event system runs them: an exception is logged and the run goes on.
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static T Live<T>(string path) where T : Behaviour
        {
            GameObject g = Find(path);
            T c = g == null || !g.activeInHierarchy ? null : g.Get(typeof(T)) as T;
            return c != null && c.enabled && (!(c is Selectable s) || s.interactable) ? c : null;
        }

        // Invokes the Button's onClick when the object is active and the button enabled and interactable. No frame is stepped.
        public static bool Click(string path)
        {
            Button b = Live<Button>(path);
            if (b != null) Guard(b.onClick.Invoke);
            return b != null;
        }

        public static bool SetSlider(string path, float value)
        {
            Slider s = Live<Slider>(path);
            if (s != null) Guard(() => s.value = value);
            return s != null;
        }

        // Sets the InputField's text, then fires onEndEdit.
        public static bool TypeText(string path, string text)
        {
            InputField f = Live<InputField>(path);
            if (f != null) Guard(() => { f.text = text; f.onEndEdit.Invoke(text); });
            return f != null;
        }

        public static bool PointerDown(string path) { return Pointer<IPointerDownHandler>(path, h => h.OnPointerDown(new PointerEventData())); }
        public static bool PointerUp(string path) { return Pointer<IPointerUpHandler>(path, h => h.OnPointerUp(new PointerEventData())); }
        public static bool PointerClick(string path) { return Pointer<IPointerClickHandler>(path, h => h.OnPointerClick(new PointerEventData())); }

        // Sends the event to the handlers on the active object, or on its nearest parent that has one.
        static bool Pointer<T>(string path, Action<T> send) where T : class
        {
            GameObject g = Find(path);
            if (g == null || !g.activeInHierarchy) return false;
            for (Transform t = g.transform; t is object; t = t.m_Parent)
            {
                T[] handlers = t.go.GetComponents<T>();
                foreach (T h in handlers) Guard(() => send(h));
                if (handlers.Length > 0) return true;
            }
            return false;
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        // Pushes the first active ETCJoystick: onMoveStart if it was at rest, axes set; each frame it then fires onMove,
        // and the onDown event of the dominant direction when that direction changes. (0, 0) releases it.
        public static bool Joystick(float x, float y)
        {
            if (x == 0f && y == 0f) { ReleaseJoystick(); return true; }
            ETCJoystick j = Object.FindObjectOfType<ETCJoystick>();
            if (j == null) return false;
            if (s_Joystick != null && s_Joystick != j) ReleaseJoystick();
            s_Joystick = j;
            Guard(() => j.Hold(x, y));
            return true;
        }

        // Axes back to 0 and onMoveEnd.
        public static void ReleaseJoystick()
        {
            ETCJoystick j = s_Joystick;
            s_Joystick = null;
            if (j != null) Guard(j.Release);
        }

        // Path -> text of every active, enabled Text.
        public static List<KeyValuePair<string, string>> Texts()
        {
            var list = new List<KeyValuePair<string, string>>();
            EngineLoop.Visit(c =>
            {
                if (c is Text t && t.enabled) list.Add(new KeyValuePair<string, string>(PathOf(t.gameObject), t.text ?? ""));
                return false;
            });
            return list;
        }

        // Sends OnApplicationQuit to every script, as Unity does when the player ends.
        public static void Quit()
        {
            EngineLoop.QuitAll();
            EngineLoop.quitRequested = true;
        }
    }
}
