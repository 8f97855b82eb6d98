// Stand-in for the Unity engine's Application, Time, Input, Screen, QualitySettings, Debug and
// the enums they use. Paths come from the env var UNITY_DATA_PATH (default ./unitydata); the
// frame clock and the input state are driven by the host through Engine.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1,
        HideInInspector = 2,
    }

    public static class Application
    {
        private static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(root)) root = "unitydata";
                return Folder(Path.GetFullPath(root).Replace('\\', '/').TrimEnd('/'));
            }
        }

        /// <summary>
        /// Here dataPath and streamingAssetsPath sit under persistentDataPath; in Unity they lie in
        /// the game's own data, apart from persistentDataPath.
        /// </summary>
        public static string dataPath { get { return Folder(persistentDataPath + "/Data"); } }

        public static string streamingAssetsPath { get { return Folder(persistentDataPath + "/StreamingAssets"); } }

        public static RuntimePlatform platform { get { return Engine.Platform; } }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only sets Engine.QuitRequested for the host to read, whereas Unity's Quit ends the
        /// player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Time
    {
        internal static float now;        // scaled game time
        internal static float realtime;   // unscaled time since the first frame
        internal static int frame;

        public static float time { get { return now; } }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frame++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            now += deltaTime;
            realtime += dt;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }

        public static bool GetKeyDown(KeyCode key) { return Engine.keysPressed.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return Engine.mouseButtonsPressed.Contains(button); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub, whereas Unity reports the real screen or
        /// window size.
        /// </summary>
        public static int width { get { return 1080; } }

        public static int height { get { return 1920; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }

        public static void LogWarning(object message) { Log("Warning: " + (message ?? "Null")); }

        public static void LogError(object message) { Log("Error: " + (message ?? "Null")); }
    }
}
