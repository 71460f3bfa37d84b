// Stand-in for the Unity engine (UnityEngine): Application, facts about the running player. Its
// paths, version, platform and language come from UnityEngine.StandIn.Engine, which the host sets.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug entry, with its kind.</summary>
        public static event LogCallback logMessageReceived;

        public static string dataPath
        {
            get { return Engine.DataPath; }
        }

        /// <summary>A folder that survives restarts; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Engine.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version
        {
            get { return Engine.Version; }
        }

        public static RuntimePlatform platform
        {
            get { return Engine.Platform; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return Engine.SystemLanguage; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>No browser here: the URL goes to the log.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Sends OnApplicationQuit and asks the host to stop (PlayerLoop.QuitRequested).</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerLoop.Quit();
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null)
            {
                return;
            }
            try
            {
                handlers(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("[Exception] in a logMessageReceived handler: " + e);
            }
        }
    }
}
