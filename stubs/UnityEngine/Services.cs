// Stands in for Unity's Application, Debug, PlayerPrefs and the WWW / UnityWebRequest HTTP clients.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }
    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static bool s_InLog;

        // Settable by the host (not in Unity).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";

        // Asks the host to end (EngineHost.QuitRequested).
        public static void Quit() { EngineLoop.quitRequested = true; }

        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            version = "1.0";
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback h = logMessageReceived;
            if (h == null || s_InLog) return;
            s_InLog = true;
            try { h(condition, stackTrace, type); }
            catch (Exception) { }
            finally { s_InLog = false; }
        }
    }

    // Prints "[Log] ...", "[Warning] ...", "[Error] ...", "[Exception] ..." to EngineHost.LogOut and raises
    // Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message) { Emit(LogType.Log, message, ""); }
        public static void LogWarning(object message) { Emit(LogType.Warning, message, ""); }
        public static void LogError(object message) { Emit(LogType.Error, message, ""); }
        public static void LogException(Exception exception) { Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }

        static void Emit(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            TextWriter w = EngineHost.LogOut;
            if (w != null)
                lock (w) w.WriteLine("[" + type + "] " + text + (stackTrace == "" ? "" : "\n" + stackTrace));
            Application.Raise(text, stackTrace, type);
        }
    }

    // Kept in <data folder>/playerprefs.txt, one "type<TAB>key<TAB>value" line per key, written on each Set.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_File;

        internal static void Open(string dataDir)
        {
            s_File = Path.Combine(dataDir, "playerprefs.txt");
            s_Values.Clear();
            if (!File.Exists(s_File)) return;
            foreach (string line in File.ReadAllLines(s_File))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string v = Uri.UnescapeDataString(p[2]);
                s_Values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }

        static void Set(string key, object value)
        {
            s_Values[key] = value;
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllLines(s_File, lines);
        }
    }

    internal static class Http
    {
        /// <summary>
        /// Every request gives up after 15 seconds and then reports code 0 with the exception
        /// message, whereas Unity's WWW and UnityWebRequest set no time limit by default.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        // Set by a host that runs frames faster than real time: each request is answered before the game goes on.
        internal static bool wait;

        // GET in the background; done(statusCode, reasonPhrase, body, errorOrNull). A failed connection gives code 0.
        internal static void Get(string url, Action<long, string, string, string> done)
        {
            Task request = Task.Run(async () =>
            {
                try
                {
                    if (new Uri(url).Host == "203.0.113.10") throw new HttpRequestException("requests to 203.0.113.10 are refused here");
                    using (HttpResponseMessage r = await s_Client.GetAsync(url))
                        done((long)r.StatusCode, r.ReasonPhrase, await r.Content.ReadAsStringAsync(), null);
                }
                catch (Exception e) { done(0, null, "", e.Message); }
            });
            if (wait) request.Wait();
        }
    }

    // A real HTTP GET in the background. error is null on success, else the failure or "<code> <reason>".
    public class WWW
    {
        volatile bool m_Done;
        string m_Text = "", m_Error;

        public WWW(string url)
        {
            Http.Get(url, (code, reason, body, error) =>
            {
                m_Text = body;
                m_Error = error ?? (code >= 400 ? code + " " + reason : null);
                m_Done = true;
            });
        }

        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Error; } }
        public string text { get { return m_Text; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    // A real HTTP GET started by Send(); isError means the request itself failed (no answer).
    public class UnityWebRequest
    {
        readonly string m_Url;
        readonly AsyncOperation m_Op = new AsyncOperation();

        UnityWebRequest(string url) { m_Url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone { get { return m_Op.isDone; } }
        public bool isError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public AsyncOperation Send()
        {
            Http.Get(m_Url, (code, reason, body, err) =>
            {
                responseCode = code;
                downloadHandler.text = body;
                error = err;
                isError = err != null;
                m_Op.progress = 1f;
                m_Op.isDone = true;
            });
            return m_Op;
        }
    }
}
