/*
 * Keeps one health model per entity, keyed by the entity's id and built over the HP and MAX_HP
 * stats that the entity model already holds, so changing them changes the entity's own stats.
 * HealthController creates and removes its model and queues a death when HP reaches 0.
 * UpdateSystem runs in two steps each frame: it first turns the queued ids into deaths, then
 * counts down the characters waiting to respawn.
 */
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The entities' lives. A death asked for during a frame happens on the next update: the
    /// entity is marked dead and, if a character, dies as CharacterSystem says; it comes back after
    /// the game mode's respawn time with full HP, or stays dead when the mode has none. A dead
    /// obstacle or minion is removed.
    /// </summary>
    public class HealthSystem
    {
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private NetworkSystem _networkSystem;
        [Inject]
        private BattleConfig _battleConfig;

        /// <summary>
        /// Entity ids queued by RequestDieEntity; a duplicate is dropped, so an entity hit twice in
        /// one frame dies once.
        /// </summary>
        private readonly List<int> _deathRequests = new List<int>();
        /// <summary>
        /// Dead characters waiting to respawn; filled only when respawn_time is above 0.
        /// </summary>
        private readonly List<HealthModel> _dead = new List<HealthModel>();

        public ModelManager<HealthModel> modelManager { get; private set; }

        public HealthSystem()
        {
            modelManager = new ModelManager<HealthModel>();
        }

        public HealthModel CreateModel(HealthController controller, EntityModel entityModel)
        {
            // The model's id is the entity's id, so GetModel and RequestDieEntity take entity ids;
            // the casts need the entity's HP and MAX_HP stats to be Stat instances.
            var model = new HealthModel
            {
                id = entityModel.id,
                entityModel = entityModel,
                controller = controller,
                currentHpStat = (Stat)entityModel.GetStat(StatType.HP),
                maxHpStat = (Stat)entityModel.GetStat(StatType.MAX_HP)
            };
            modelManager.AddModel(model);
            return model;
        }

        public HealthModel GetModel(int id)
        {
            return modelManager.GetModel(id);
        }

        public void RemoveModel(int id)
        {
            HealthModel model = modelManager.GetModel(id);
            // Taking the model off the respawn list keeps UpdateSystem from reviving an entity
            // whose model is gone.
            _dead.Remove(model);
            modelManager.RemoveModel(id);
        }

        public void Clear()
        {
            _deathRequests.Clear();
            _dead.Clear();
            modelManager.Clear();
        }

        public void RequestDieEntity(int id)
        {
            if (!_deathRequests.Contains(id))
            {
                _deathRequests.Add(id);
            }
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < _deathRequests.Count; i++)
            {
                HealthModel model = GetModel(_deathRequests[i]);
                // Each request is checked again: the model may have been removed since it was
                // queued, or the entity may already be dead, and Die must not run twice.
                if (model != null && !model.entityModel.state.GetActive(EEntityState.Dead))
                {
                    Die(model);
                }
            }
            _deathRequests.Clear();

            // Walking backwards lets RemoveAt drop a respawned model without skipping the next
            // one. With respawn_time 3 at 60 frames a second, a character waits about 180 updates.
            for (int i = _dead.Count - 1; i >= 0; i--)
            {
                HealthModel model = _dead[i];
                model.respawnTimeLeft -= Time.deltaTime;
                if (model.respawnTimeLeft <= 0f)
                {
                    _dead.RemoveAt(i);
                    Respawn(model);
                }
            }
        }

        private void Die(HealthModel model)
        {
            EntityModel entityModel = model.entityModel;
            entityModel.state.SetActive(EEntityState.Dead, true);
            switch (entityModel.type)
            {
                case eEntityType.CHARACTER:
                    _characterSystem.DieCharacter(model);
                    // A respawn_time of 0 or less leaves the character dead for the rest of the
                    // battle, which is the only case in which GoalSystem puts teams out.
                    float respawnTime = _battleConfig.gameMode.respawn_time;
                    if (respawnTime > 0f)
                    {
                        model.respawnTimeLeft = respawnTime;
                        _dead.Add(model);
                    }
                    break;
                case eEntityType.WALL:
                case eEntityType.COVER:
                case eEntityType.JUNGLE:
                    _networkSystem.DestroyObstacle(model.id);
                    _entitySystem.RequestRemoveEntity(model.id);
                    break;
                default:
                    _entitySystem.RequestRemoveEntity(model.id);
                    break;
            }
        }

        private void Respawn(HealthModel model)
        {
            // HP is refilled before the Dead flag clears, so the character never comes back alive
            // with 0 HP.
            model.currentHpStat.SetModifiedValue(model.maxHpStat.GetCurrentValue());
            model.entityModel.state.SetActive(EEntityState.Dead, false);
            _characterSystem.RespawnCharacter(model);
        }
    }
}
