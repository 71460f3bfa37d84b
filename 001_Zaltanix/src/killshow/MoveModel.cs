using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// How an entity moves: its state, what it did this frame (sent to the other players and shown
    /// by its animation) and where it looks.
    /// </summary>
    public class MoveModel : IModelType
    {
        public int id { get; set; }
        public EntityModel entityModel;
        public MoveController controller;
        public AnimationController animationController;
        public AIModel aiModel;

        public EMoveState state = EMoveState.FollowPath;
        public ESpeedState speedState = ESpeedState.Normal;

        public Vector3 moveDirectionThisFrame;
        public float moveSpeedThisFrame;
        public Vector3 lookDirection = Vector3.forward;

        /// <summary>
        /// The last positive speed received from the network, used to glide toward a sample that
        /// came without one.
        /// </summary>
        public float lastValidMoveSpeed;
    }
}
