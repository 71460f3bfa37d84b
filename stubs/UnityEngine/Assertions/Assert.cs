// Stand-in for the Unity engine (UnityEngine.Assertions): the namespace that the game's files
// name; none of its checks is called.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
