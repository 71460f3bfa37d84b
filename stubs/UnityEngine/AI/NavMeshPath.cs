// Stand-in for the Unity engine (UnityEngine.AI): NavMeshPath, the corners of a path that
// NavMesh.CalculatePath found.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }
    }
}
