// Stand-in for the Unity engine (UnityEngine): the player's settings that Unity takes from the
// build and the device. Not Unity's API: the host and the tests set the persistent data path and
// register resources; Application, Debug and Resources read them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private static string s_DataPath;
        private static string s_PersistentDataPath;
        private static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();

        /// <summary>Application.dataPath: env ZALTANIX_DATA_PATH, else &lt;base dir&gt;/Assets.</summary>
        public static string DataPath
        {
            get { return s_DataPath ?? (s_DataPath = FromEnvironment("ZALTANIX_DATA_PATH", "Assets")); }
        }

        /// <summary>Application.persistentDataPath: env ZALTANIX_PERSISTENT_PATH, else &lt;base dir&gt;/persistent.</summary>
        public static string PersistentDataPath
        {
            get { return s_PersistentDataPath ?? (s_PersistentDataPath = FromEnvironment("ZALTANIX_PERSISTENT_PATH", "persistent")); }
            set { s_PersistentDataPath = value; }
        }

        public static SystemLanguage SystemLanguage { get; } = SystemLanguage.English;

        public static string Version { get; } = "1.0";

        /// <summary>Debug.isDebugBuild: a development build by default.</summary>
        public static bool IsDebugBuild { get; } = true;

        public static RuntimePlatform Platform { get; } = PlatformOfThisMachine();

        /// <summary>The scenes of the build, in build-index order (SceneManager's build indexes).</summary>
        public static readonly List<string> ScenesInBuild = new List<string>();

        private static string FromEnvironment(string variable, string folder)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder) : value;
        }

        private static RuntimePlatform PlatformOfThisMachine()
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT: return RuntimePlatform.WindowsPlayer;
                case PlatformID.MacOSX: return RuntimePlatform.OSXPlayer;
                default: return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// Makes asset loadable with Resources.Load(path). It leaves the scene: a GameObject becomes
        /// a prefab, found by no Find and run by no loop; Instantiate makes live copies of it.
        /// </summary>
        public static void RegisterResource(string path, Object asset)
        {
            var go = asset as GameObject;
            bool wasActive = go != null && go.activeInHierarchy;
            go?.m_Transform.SetParentRaw(null);
            asset.m_IsAsset = true;
            if (wasActive)
            {
                Scripts.HierarchyActivationChanged(go, false);
            }
            s_Resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            return s_Resources.TryGetValue(path, out Object asset) && asset ? asset : null;
        }

        internal static void ClearResources()
        {
            s_Resources.Clear();
        }
    }
}
