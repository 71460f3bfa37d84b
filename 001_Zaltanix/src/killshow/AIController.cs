/*
 * Binds an entity to an input model held by AISystem, switches the entity's behaviour tree on and
 * off, and answers the tree's queries from the entity's transform and health and from the skill
 * and AI systems. SetModel creates the model under the entity's id; RemoveModel drops it from
 * AISystem, while UnsetModel only detaches this controller and leaves the model there. Enable
 * needs a model already set, because a later Disable writes to it. AISystem's frame update counts
 * generalCooldown down only while the controller is enabled.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Drives an entity that no player controls (a bot) through its behaviour tree, whose tasks
    /// read and write the AI model and ask the queries below.
    /// </summary>
    public class AIController : Controller
    {
        [Inject]
        private AISystem _aiSystem;
        [Inject]
        private SkillSystem _skillSystem;
        [Inject]
        private EntitySystem _entitySystem;

        public BehaviorTree behaviorTree;
        public EntityController entityController;

        /// <summary>
        /// Seconds before the bot launches another skill; LaunchSkill sets it to generalCdToSet.
        /// </summary>
        public float generalCooldown;
        /// <summary>
        /// Half a second unless changed on the component.
        /// </summary>
        public float generalCdToSet = 0.5f;

        public AIModel model { get; private set; }

        public bool isEnabled { get; private set; }

        public override void SetModel(int id)
        {
            model = _aiSystem.CreateModel(this, id);
        }

        /// <summary>
        /// Disables first so the tree stops before the model leaves AISystem.
        /// </summary>
        public override void RemoveModel()
        {
            if (model != null)
            {
                Disable();
                _aiSystem.RemoveModel(model.id);
                model = null;
            }
        }

        /// <summary>
        /// The model stays in AISystem with no controller; AISystem's loops skip such models.
        /// </summary>
        public override void UnsetModel()
        {
            if (model != null)
            {
                Disable();
                model.controller = null;
                model = null;
            }
        }

        public void Enable()
        {
            isEnabled = true;
            // A zero cooldown lets the bot launch a skill on its first tick.
            generalCooldown = 0f;
            // RestartWhenComplete makes the tree start over each time it finishes, so it keeps
            // running until Disable.
            behaviorTree.RestartWhenComplete = true;
            behaviorTree.EnableBehavior();
        }

        public void Disable()
        {
            // Returns early when already disabled, so repeated calls and calls before any Enable
            // never touch the model.
            if (!isEnabled)
            {
                return;
            }
            isEnabled = false;
            behaviorTree.DisableBehavior();
            // Clearing attack and move input stops the entity from acting on the last input the
            // tree left.
            model.attackState = EAttackInputState.None;
            model.moveDirection = Vector3.zero;
        }

        /// <summary>
        /// From this entity to the target, on the ground.
        /// </summary>
        public Vector3 GetAttackDirection(EntityController target)
        {
            // Example: target at (3,5,4), self at (0,0,0) gives (3,0,4), normalized to
            // (0.6,0,0.8).
            Vector3 direction = target.realEntityTransform.position - entityController.realEntityTransform.position;
            direction.y = 0f;
            // When both stand on the same ground point, the entity's own forward is returned
            // instead of a zero vector.
            return direction.sqrMagnitude > 0f ? direction.normalized : entityController.realEntityTransform.forward;
        }

        /// <summary>
        /// This entity's HP in percent of its maximum, 0 to 100.
        /// </summary>
        public float GetLifePercent()
        {
            HealthModel health = entityController.healthController.model;
            float maxHp = health.maxHpStat.GetCurrentValue();
            // Example: current 50, max 200 gives 25; a negative current counts as 0, and a max of
            // 0 gives 0 rather than dividing by zero.
            return maxHp > 0f ? Mathf.Max(health.currentHpStat.GetCurrentValue(), 0f) / maxHp * 100f : 0f;
        }

        /// <summary>
        /// Whether an area that an enemy card left covers the point.
        /// </summary>
        public bool ThereAreAreasInUseAtThisPoint(Vector3 point)
        {
            int teamId = entityController.model.teamId;
            foreach (SkillUseModel skillUse in _skillSystem.runningSkillUses)
            {
                // Only running area cards with an attack model from another team count; the team's
                // own areas are ignored.
                if (skillUse is BaseAreaCard && skillUse.attackModel != null && skillUse.attackModel.entityModel.teamId != teamId)
                {
                    Vector3 offset = point - skillUse.aimPosition;
                    offset.y = 0f;
                    // The distance is horizontal and the edge counts: aim (0,0,0), point (3,2,4)
                    // gives 5, inside a radius of 5.
                    if (offset.magnitude <= skillUse.GetDamageRadius())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void LookingForHelp(bool isLooking)
        {
            model.isLookingForHelp = isLooking;
            // The position is recorded on every call, also when the bot stops looking.
            model.helpPosition = entityController.realEntityTransform.position;
        }

        /// <summary>
        /// The nearest living teammate asking for help, or null.
        /// </summary>
        public EntityController GetClosestFriendsHelpSignal()
        {
            EntityController closest = null;
            float closestDistance = float.PositiveInfinity;
            Vector3 position = entityController.realEntityTransform.position;
            foreach (AIModel other in _aiSystem.modelManager.models)
            {
                // Skips this bot, bots not asking, and models whose controller has been unset.
                if (other == model || !other.isLookingForHelp || other.controller == null)
                {
                    continue;
                }
                EntityModel friend = other.controller.entityController.model;
                if (friend.teamId != entityController.model.teamId || friend.state.GetActive(EEntityState.Dead))
                {
                    continue;
                }
                // Measured to where the teammate stood when it asked, not to where it is now; with
                // equal distances, the first one found wins.
                float distance = Vector3.Distance(position, other.helpPosition);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = other.controller.entityController;
                }
            }
            return closest;
        }
    }
}
