// Stand-in for the Unity engine (UnityEngine.AI): NavMeshPath, the corners of a path that
// NavMesh.CalculatePath found, and NavMeshPathStatus, whether it reaches the target.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        public void ClearCorners()
        {
            m_Corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }
    }
}
