// Stand-in for the Unity engine (UnityEngine): Caching, Unity's cache of downloaded AssetBundles.
// Nothing is cached here (every bundle request downloads), so the cache is always ready and empty.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }

        public static bool ClearCache()
        {
            return true;
        }
    }
}
