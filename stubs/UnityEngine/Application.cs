// Stand-in for Unity's Application, Screen and Debug (headless).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Network state as Unity reports it.</summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>Paths and events of the running app (Unity's Application).</summary>
    public static class Application
    {
        /// <summary>Raised when the app quits (Engine.Quit).</summary>
        public static event Action quitting;

        /// <summary>The folder of the running program; the resources root is dataPath + "/Resources".</summary>
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else ~/.config/unity3d/SydaTia/Game.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "SydaTia", "Game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The host is taken to be online.</summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        internal static void RaiseQuitting()
        {
            if (quitting != null)
            {
                quitting();
            }
        }
    }

    /// <summary>The screen: 720 x 1280 pixels, portrait.</summary>
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    /// <summary>Logging (Unity's Debug): every line goes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        /// <summary>A scene-view line; nothing to draw headless.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }
}
