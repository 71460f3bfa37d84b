/*
 * Keeps one SightModel per sighted entity: CreateModel makes it and lists it as a revealer, and
 * each UpdateSystem call recomputes every revealer's visibleIds from EntitySystem's entity list.
 * GetClosestEnemy reads those sets, so its answer is as of the last UpdateSystem call and it
 * should run after it. A model's id is its entity's id, so RemoveModel and the model manager key
 * on the entity's id.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Works out, for each living entity taking part (a revealer), which targetable entities it
    /// sees: within its sight radius, in its line of sight (walls block it, cover does not), and
    /// not hidden, unless close enough to be told apart anyway.
    /// </summary>
    public class SightSystem
    {
        /// <summary>
        /// Hidden entities are still seen this close.
        /// </summary>
        public const float HIDDEN_SIGHT_DISTANCE = 2f;

        [Inject]
        private EntitySystem _entitySystem;

        /// <summary>
        /// These are the models UpdateSystem recomputes. AddRevealer keeps each one at most once,
        /// so a model added twice is still updated once.
        /// </summary>
        private readonly List<SightModel> _revealers = new List<SightModel>();

        public ModelManager<SightModel> modelManager { get; private set; }

        public SightSystem()
        {
            modelManager = new ModelManager<SightModel>();
        }

        public SightModel CreateModel(SightController controller, EntityModel entityModel)
        {
            // The radius is a float copied at creation, so later changes to the controller's
            // sightRadius do not reach this model.
            var model = new SightModel { id = entityModel.id, entityModel = entityModel, controller = controller, radius = controller.sightRadius };
            modelManager.AddModel(model);
            AddRevealer(model);
            return model;
        }

        public void RemoveModel(int id)
        {
            // The model leaves the revealer list first, while the manager can still return it for
            // that id.
            _revealers.Remove(modelManager.GetModel(id));
            modelManager.RemoveModel(id);
        }

        public void AddRevealer(SightModel model)
        {
            if (!_revealers.Contains(model))
            {
                _revealers.Add(model);
            }
        }

        public void Clear()
        {
            _revealers.Clear();
            modelManager.Clear();
        }

        public void UpdateSystem()
        {
            // The line-of-sight test looks only at the Characters and Obstacles layers.
            LayerMask sightLayers = (1 << LayerMask.NameToLayer("Characters")) | (1 << LayerMask.NameToLayer("Obstacles"));
            List<EntityModel> entities = _entitySystem.modelManager.models;
            for (int i = 0; i < _revealers.Count; i++)
            {
                SightModel sight = _revealers[i];
                // The set is cleared before the checks below, so a dead revealer, or one with no
                // controller, sees nothing rather than keeping the ids of its last update.
                sight.visibleIds.Clear();
                if (sight.entityModel.state.GetActive(EEntityState.Dead) || sight.entityModel.controller == null)
                {
                    continue;
                }
                Vector3 position = sight.entityModel.controller.realEntityTransform.position;
                for (int j = 0; j < entities.Count; j++)
                {
                    EntityModel target = entities[j];
                    if (target == sight.entityModel || !target.IsTargetableType() || target.controller == null
                        || target.state.GetActive(EEntityState.Dead))
                    {
                        continue;
                    }
                    Vector3 targetPosition = target.controller.realEntityTransform.position;
                    Vector3 offset = targetPosition - position;
                    offset.y = 0f;
                    float distance = offset.magnitude;
                    // Distance is on the ground plane, since y was dropped above. With radius 12,
                    // a hidden target 1.5 away still goes on to the line test, one 3 away is
                    // skipped, and a visible target 3 away is tested.
                    if (distance > sight.radius || (!target.isVisible.Value && distance > HIDDEN_SIGHT_DISTANCE))
                    {
                        continue;
                    }
                    Transform cover;
                    // A target at the very same spot counts as seen without the line test.
                    if (distance == 0f || SkillUtil.IsInLineOfSight(targetPosition, target.id, position, sightLayers, out cover))
                    {
                        sight.visibleIds.Add(target.id);
                    }
                }
            }
        }

        /// <summary>
        /// The nearest targetable entity of another team within maxDistance that the observer
        /// sees; with onlyValidTargets, also alive and not hidden. Null if there is none.
        /// </summary>
        public EntityController GetClosestEnemy(SightModel observer, bool onlyValidTargets, float maxDistance)
        {
            EntityController closest = null;
            // Starting at maxDistance makes it the cutoff. The <= below lets a target exactly at
            // maxDistance win, and among equal distances the later entity in the list wins.
            float closestDistance = maxDistance;
            // The observer's entity must still have a controller, since its position is read here
            // without a check.
            Vector3 position = observer.entityModel.controller.realEntityTransform.position;
            List<EntityModel> entities = _entitySystem.modelManager.models;
            for (int i = 0; i < entities.Count; i++)
            {
                EntityModel target = entities[i];
                if (target.teamId == observer.entityModel.teamId || !target.IsTargetableType() || target.controller == null
                    || !observer.CanSee(target.id) || (onlyValidTargets && !IsValidTargetEntity.IsValidTarget(target, observer)))
                {
                    continue;
                }
                // Unlike UpdateSystem's ground-plane distance, this distance includes height.
                float distance = Vector3.Distance(position, target.controller.realEntityTransform.position);
                if (distance <= closestDistance)
                {
                    closestDistance = distance;
                    closest = target.controller;
                }
            }
            return closest;
        }
    }
}
