/*
 * Inspector-wired bundle of the components that make up one entity, so systems can reach its move,
 * attack, health, AI and other controllers from a single reference.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class EntityReferences : MonoBehaviour
    {
        public Collider collider;
        public GameObject entityObject;
		public MoveController moveController;
		public AttackController attackController;
        public HealthController healthController;
        public AnimationController animationController;
        public EntityController entityController;
		public CoverController coverController;
		public CharacterObserver characterObserver;
		public AIController aiController;
		public SightController sightController;
		public CharacterController characterController;
		public FollowPathController followPathController;
		public ObstacleController obstacleController;

		/// <summary>
		/// Looks the component up on every call and returns null when this GameObject has no
		/// ITarget.
		/// </summary>
		public ITarget GetITarget()
		{
			return GetComponent<ITarget>();
		}
    }
}
