/*
 * Schedules supply drops from the game mode's static data. Enable loads that data and resets the
 * count and the first drop time. UpdateSystem makes at most one drop per call, once the goal
 * system's elapsed time reaches the next drop time. ApplySupplyDrop gives a drop's reward to an
 * attacker and returns the drop to the pool. Drops stay in the SupplyDropModel list until they are
 * applied or Clear sends them back to GameObjectPool, and a game mode with no supply drop id gets
 * no drops.
 */
using UnityEngine;
using Zenject;
using zaltanix.killshow.api.static_data.model;

namespace zaltanix.killshow
{
    /// <summary>
    /// Drops supplies on the map as the game mode says: each lands after its fall time at one of
    /// the map's drop points, and the first character to touch it gets its cards' charges back and
    /// part of its ultimate's charge.
    /// </summary>
    public class SupplyDropSystem
    {
        private const string SUPPLY_DROP_PREFAB_NAME = "SupplyDrop";

        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private GoalSystem _goalSystem;

        private SupplyDropStaticModel _staticModel;

        public SupplyDropModel model { get; private set; }

        public SupplyDropSystem()
        {
            model = new SupplyDropModel();
        }

        public void Enable()
        {
            string supplyDropId = _battleConfig.gameMode.supply_drop;
            // A null static model is the no-drops state that UpdateSystem and the fallbacks below
            // test for.
            _staticModel = string.IsNullOrEmpty(supplyDropId) ? null : _gameStaticModel.GetSupplyDrop(supplyDropId);
            model.dropsCreated = 0;
            model.nextDropTime = _staticModel != null ? _staticModel.first_drop_time : 0f;
        }

        public void Clear()
        {
            for (int i = 0; i < model.supplyDrops.Count; i++)
            {
                // Each drop goes back to the pool before the list is emptied, so none is left in
                // the scene.
                GameObjectPool.instance.unloadObject(model.supplyDrops[i].gameObject);
            }
            model.supplyDrops.Clear();
            _staticModel = null;
        }

        public void UpdateSystem()
        {
            if (_staticModel != null && _goalSystem.isRunning && model.dropsCreated < _staticModel.max_drops
                && _goalSystem.elapsedTime >= model.nextDropTime)
            {
                Transform[] spawns = _battleController.mapController.currentGameModeModel.supplyDropSpawns;
                if (spawns != null && spawns.Length > 0)
                {
                    // Random.Range with ints excludes its upper bound, so any index from 0 to
                    // Length-1 can be picked.
                    CreateSupplyDrop(spawns[Random.Range(0, spawns.Length)]);
                }
                // The drop is counted even when the map has no spawn points, so it is used up
                // rather than retried.
                model.dropsCreated++;
                // The interval is added to the scheduled time, not to the elapsed time, so the
                // timetable does not drift: first_drop_time 30 and drop_interval 20 give drops at
                // 30, 50 and 70 until max_drops is reached.
                model.nextDropTime += _staticModel.drop_interval;
            }

            for (int i = 0; i < model.supplyDrops.Count; i++)
            {
                model.supplyDrops[i].Refresh();
            }
        }

        public SupplyDropController CreateSupplyDrop(Transform spawnPoint)
        {
            GameObject go = GameObjectPool.instance.getObject(SUPPLY_DROP_PREFAB_NAME);
            var supplyDrop = go.GetComponent<SupplyDropController>();
            supplyDrop.transform.SetPositionAndRotation(spawnPoint.position, Quaternion.identity);
            // Init gets the count before UpdateSystem increments it, so the first drop gets 0.
            // Without static data the drop falls for 0.1 seconds.
            supplyDrop.Init(model.dropsCreated, _staticModel != null ? _staticModel.fall_time : 0.1f);
            model.supplyDrops.Add(supplyDrop);
            return supplyDrop;
        }

        public void ApplySupplyDrop(SupplyDropController supplyDrop, AttackModel attackModel)
        {
            SkillModel[] skills = attackModel.entityModel.skillModels;
            for (int i = 0; i < skills.Length; i++)
            {
                SkillModel skill = skills[i];
                if (skill != null && skill.type == ESkillType.Arsenal && skill.requiresCharges)
                {
                    // Only card skills that use charges are refilled, each to its full static
                    // count.
                    skill.chargesLeft.Value = skill.staticModel.charges;
                }
            }
            float ultimateCharge = _staticModel != null ? _staticModel.ultimate_charge : 0f;
            // The charge left goes down and stops at 0: with 50 left and ultimate_charge 30, 20 is
            // left; with ultimate_charge 80, 0 is left.
            attackModel.ultimateChargeLeft.Value = Mathf.Max(attackModel.ultimateChargeLeft.Value - ultimateCharge, 0f);

            model.supplyDrops.Remove(supplyDrop);
            GameObjectPool.instance.unloadObject(supplyDrop.gameObject);
        }
    }
}
