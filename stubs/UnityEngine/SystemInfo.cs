// Stand-in for the Unity engine (UnityEngine): SystemInfo, facts about the device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Stand-in (" + System.Environment.OSVersion.Platform + ")"; }
        }
    }
}
