// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene, a handle to a loaded scene;
// LoadSceneMode, whether a load replaces the loaded scenes or adds to them.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        /// <summary>Whether this names a scene that is (or was) loaded; default(Scene) is not valid.</summary>
        public bool IsValid()
        {
            return SceneManager.Info(m_Handle) != null;
        }

        public string name
        {
            get { return SceneManager.Info(m_Handle)?.Name; }
        }

        /// <summary>Its place among the scenes in build, by its name (-1 when not in the build).</summary>
        public int buildIndex
        {
            get { return IsValid() ? StandIn.Engine.ScenesInBuild.IndexOf(name) : -1; }
        }

        /// <summary>The live root GameObjects of this scene, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (Object o in Object.FindAll(typeof(GameObject), true))
            {
                var go = (GameObject)o;
                if (go.m_Transform.parentRaw is null && go.m_SceneHandle == m_Handle)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }
}
