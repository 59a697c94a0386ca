// Stand-in for the Unity engine (not rebuilt): Debug writes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        public static void Assert(bool condition, object message = null) { if (!condition) LogError("Assertion failed: " + message); }
    }

    public static class Application
    {
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string path && path.Length > 0
                ? path
                : System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");
        /// <summary>
        /// A fixed value here; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.QuitRequested = true;
    }
}
