// Stand-in for the Unity engine (UnityEngine.AI): NavMesh, the walkable surface of a scene. There is
// no baked surface here: every point is walkable, so a path is the straight line from source to
// target.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_Corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}
