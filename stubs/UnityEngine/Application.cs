// Stand-in for UnityEngine.Application: level loading, data paths, platform facts, quit and the log callback.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logHandler;

        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static bool isLoadingLevel { get { return Engine.LevelPending; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// The platform, system language and network reachability are fixed values here, whereas
        /// Unity reports those of the device it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// These paths lie under Engine.DataPath, and each read creates the folder, whereas Unity
        /// gives locations set by the platform.
        /// </summary>
        public static string persistentDataPath { get { return Dir(""); } }
        public static string dataPath { get { return Dir("Data"); } }
        public static string temporaryCachePath { get { return Dir("Cache"); } }

        static string Dir(string sub)
        {
            string d = Path.Combine(Engine.DataPath, sub).TrimEnd('/', '\\');
            Directory.CreateDirectory(d);
            return d;
        }

        public static void LoadLevel(string name) { Engine.RequestLevel(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLevel(name, op);
            return op;
        }

        public static void Quit() { Engine.Quit(); }

        /// <summary>
        /// Here the URL is only written to the log; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void RegisterLogCallback(LogCallback handler) { logHandler = handler; }

        // Scene names in a stable order; a scene's index is its place in this list.
        internal static string[] LevelNames()
        {
            string dir = Path.Combine(Engine.ContentPath, "Scenes");
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir, "*.scene").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            loadedLevel = -1;
            logHandler = null;
            targetFrameRate = -1;
        }
    }
}
