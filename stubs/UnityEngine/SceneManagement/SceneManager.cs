// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager, the loaded scenes.
// Scenes have no content here: loading one makes an empty scene (the host builds what it should
// hold, e.g. from sceneLoaded); a single load first destroys the objects of the loaded scenes,
// except those kept with DontDestroyOnLoad. Unloading a scene destroys its objects.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string Name;
            public bool Loaded;
        }

        // Handle 1 holds the objects kept with DontDestroyOnLoad; it is not counted as loaded.
        internal const int DontDestroyOnLoadHandle = 1;
        private static readonly Dictionary<int, SceneInfo> s_Scenes = new Dictionary<int, SceneInfo>();
        private static readonly List<int> s_Loaded = new List<int>();
        private static int s_NextHandle;
        private static int s_Active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Back to one empty scene, named after the first scene in build or "Main".</summary>
        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Loaded.Clear();
            s_NextHandle = DontDestroyOnLoadHandle;
            s_Scenes[DontDestroyOnLoadHandle] = new SceneInfo { Name = "DontDestroyOnLoad", Loaded = true };
            s_Active = AddScene(Engine.ScenesInBuild.Count > 0 ? Engine.ScenesInBuild[0] : "Main");
        }

        internal static int ActiveHandle
        {
            get { return s_Active; }
        }

        internal static SceneInfo Info(int handle)
        {
            return s_Scenes.TryGetValue(handle, out SceneInfo info) ? info : null;
        }

        internal static Scene FromHandle(int handle)
        {
            return new Scene(handle);
        }

        private static int AddScene(string name)
        {
            int handle = ++s_NextHandle;
            s_Scenes[handle] = new SceneInfo { Name = name, Loaded = true };
            s_Loaded.Add(handle);
            return handle;
        }

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        /// <summary>The loaded scene of that name; an invalid Scene when none is loaded.</summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (int handle in s_Loaded)
            {
                if (s_Scenes[handle].Name == name)
                {
                    return new Scene(handle);
                }
            }
            return default(Scene);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.ScenesInBuild.Count)
            {
                Debug.LogError("Cannot load scene: build index " + sceneBuildIndex + " is not in the build (Engine.ScenesInBuild).");
                return;
            }
            LoadScene(Engine.ScenesInBuild[sceneBuildIndex], mode);
        }

        /// <summary>Loads at the end of the current frame (now between frames), then raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Debug.Log("SceneManager.LoadScene: " + sceneName + " (" + mode + ")");
            PlayerLoop.AtFrameEnd(() => Load(sceneName, mode));
        }

        /// <summary>Unloads the scene at the end of the current frame, destroying its objects.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var operation = new AsyncOperation();
            PlayerLoop.AtFrameEnd(() =>
            {
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    Object.DestroyImmediate(root);
                }
                if (s_Scenes.TryGetValue(scene.handle, out SceneInfo info))
                {
                    info.Loaded = false;
                }
                s_Loaded.Remove(scene.handle);
                operation.Complete();
            });
            return operation;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int handle in s_Loaded.ToArray())
                {
                    foreach (GameObject root in new Scene(handle).GetRootGameObjects())
                    {
                        Object.DestroyImmediate(root);
                    }
                    s_Scenes[handle].Loaded = false;
                }
                s_Loaded.Clear();
            }
            int loaded = AddScene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = loaded;
            }
            sceneLoaded?.Invoke(new Scene(loaded), mode);
        }
    }
}
