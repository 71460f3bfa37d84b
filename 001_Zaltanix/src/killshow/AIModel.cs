using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The input of an entity, whoever gives it: the local player's joysticks or a bot's behaviour
    /// tree. attackState says how the selected skill is being used (a tap uses it once, a swipe
    /// keeps aiming or holding it).
    /// </summary>
    public class AIModel : IModelType
    {
        public int id { get; set; }
        public AIController controller;

        public EAttackInputState attackState;
        public ESkillInputType currentInputType;
        public Vector3 attackDirection = Vector3.forward;
        public Vector3 attackPosition;
        public Vector3 lookDirection = Vector3.forward;
        public Vector3 moveDirection;

        /// <summary>
        /// While on, the bot asks the bots of its team for help at helpPosition.
        /// </summary>
        public bool isLookingForHelp;
        public Vector3 helpPosition;
    }
}
