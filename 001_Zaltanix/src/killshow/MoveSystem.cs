/*
 * Each MoveModel ties an entity id to its MoveController and its EntityModel;
 * MoveController.SetModel creates it through CreateModel. UpdateSystem moves, one by one, only the
 * models whose entity's photonView is owned here. For each, Move reads the direction from the AI
 * model, sets the move values for this frame, calls SimpleMove, and then turns the transform
 * toward the look direction.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Moves the entities this client owns from their input (a player's joystick or a bot's path)
    /// at their MOVE_SPEED, slower while aiming. A stunned, frozen, shocked, rooted or dead entity
    /// does not move; a skill or a push may hold the movement (OnlyRotate, Skill, Buff).
    /// </summary>
    public class MoveSystem
    {
        [Inject]
        private AISystem _aiSystem;

        /// <summary>
        /// Holds one model per entity id; a new model with an id already kept replaces the old one.
        /// </summary>
        public ModelManager<MoveModel> modelManager { get; private set; }

        public MoveSystem()
        {
            modelManager = new ModelManager<MoveModel>();
        }

        public MoveModel CreateModel(MoveController controller, EntityModel entityModel)
        {
            var model = new MoveModel
            {
                id = entityModel.id,
                entityModel = entityModel,
                controller = controller,
                animationController = controller.GetComponent<EntityReferences>().animationController,
                lookDirection = controller.cachedTransform.forward
            };
            modelManager.AddModel(model);
            return model;
        }

        public MoveModel GetModel(int id)
        {
            return modelManager.GetModel(id);
        }

        public void RemoveModel(int id)
        {
            modelManager.RemoveModel(id);
        }

        public void Clear()
        {
            modelManager.Clear();
        }

        public static void Stop(MoveModel moveModel)
        {
            moveModel.moveDirectionThisFrame = Vector3.zero;
            moveModel.moveSpeedThisFrame = 0f;
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < modelManager.models.Count; i++)
            {
                MoveModel model = modelManager.models[i];
                // A null controller is left after MoveController.UnsetModel, and those models are
                // skipped.
                if (model.controller != null && model.entityModel.controller.photonView.isMine)
                {
                    Move(model);
                }
            }
        }

        private void Move(MoveModel model)
        {
            EntityModel entityModel = model.entityModel;
            // Cached on first use. While the AI system has no model, input stays null and the
            // lookup is tried again next frame.
            AIModel input = model.aiModel ?? (model.aiModel = _aiSystem.GetModel(model.id));
            EntityState state = entityModel.state;
            if (state.GetActive(EEntityState.Dead))
            {
                Stop(model);
                return;
            }

            bool aiming = model.speedState != ESpeedState.Normal;
            Vector3 direction = input != null ? input.moveDirection : Vector3.zero;
            direction.y = 0f;
            // Only lengths above 1 are cut down. A half-tilted stick, (0.5,0,0), at speed 6 moves
            // at 3 and sets moveSpeedThisFrame to 3.
            if (direction.sqrMagnitude > 1f)
            {
                direction.Normalize();
            }
            bool canMove = model.state == EMoveState.FollowPath && !state.GetActive(EEntityState.Stunned)
                && !state.GetActive(EEntityState.Frozen) && !state.GetActive(EEntityState.Shocked)
                && !state.GetActive(EEntityState.Rooted);

            // In Buff the previous frame's values are kept, not zeroed. States other than
            // FollowPath and Buff stop the entity without moving it.
            if (model.state != EMoveState.Buff)
            {
                Stop(model);
                if (canMove && direction.sqrMagnitude > 0f)
                {
                    float speed = entityModel.GetStatValue(KillShowStatType.MOVE_SPEED);
                    // For example, MOVE_SPEED 6 with aimMoveSpeed 2 and moveSpeed 4 gives 3. The
                    // moveSpeed check avoids dividing by zero.
                    if (aiming && entityModel.moveSpeed > 0f)
                    {
                        // Aiming slows the entity in the ratio of its aim speed to its speed.
                        speed *= entityModel.aimMoveSpeed / entityModel.moveSpeed;
                    }
                    model.controller.character.SimpleMove(direction * speed);
                    model.moveDirectionThisFrame = direction.normalized;
                    model.moveSpeedThisFrame = direction.magnitude * speed;
                }
            }

            // With no input, or a zero direction, the old look is kept. Stunned and frozen
            // entities can't turn, but shocked or rooted ones still can.
            Vector3 look = aiming && input != null ? input.attackDirection : model.moveDirectionThisFrame;
            look.y = 0f;
            if (look.sqrMagnitude > 0f && !state.GetActive(EEntityState.Stunned) && !state.GetActive(EEntityState.Frozen))
            {
                model.lookDirection = look.normalized;
                model.controller.cachedTransform.forward = model.lookDirection;
            }
        }
    }
}
