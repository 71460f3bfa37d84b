// Stand-in for the Unity engine (UnityEngine): QualitySettings, the named quality levels of the
// build and the current one; nothing is rendered, so a level changes nothing else. The project
// settings are not in the repository: the levels are the two that the game's code names.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int s_Level;

        public static string[] names { get; } = { "KillShow_Menu", "KillShow" };

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            s_Level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }
}
