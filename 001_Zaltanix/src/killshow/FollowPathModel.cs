using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The path a bot follows: its corners, the one it walks to, and whether it got to the end.
    /// With a target transform the path follows the target as it moves.
    /// </summary>
    public class FollowPathModel : IModelType
    {
        public int id { get; set; }
        public MoveModel moveModel;
        public AIModel aiModel;
        public FollowPathController controller;

        public Vector3[] corners;
        public int cornerIndex;
        public bool targetReached;
        public Vector3 destination;
        public Transform targetTransform;
    }
}
