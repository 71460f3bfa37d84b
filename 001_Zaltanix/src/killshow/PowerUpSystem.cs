/*
 * Creates and drives the pickups for the current map game mode. Enable builds one pooled pickup
 * per health, speed and ultimate spawn point, and each pickup is registered in powerUps at the
 * index it was created with. UpdateSystem then refreshes the pickups until the match timer reaches
 * the health config's time_left_to_disable, and ActivePowerUp applies a pickup by index. Clear
 * returns the objects to the pool. Enable must run before UpdateSystem, because the cutoff reads
 * the reference config that Enable sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.RPG.Stats;

namespace zaltanix.killshow
{
    public class PowerUpSystem
    {
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private DeathAreaSystem _deathAreaSystem;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private BattleConfig _battleConfig;

        /// <summary>
        /// List position is the pickup index: each Create method takes the current Count as the new
        /// index before adding, so position and PowerUpController.index match until Clear.
        /// </summary>
        public List<PowerUpController> powerUps = new List<PowerUpController>();

        /// <summary>
        /// Health config, used only for the cutoff in UpdateSystem; it is null after Clear.
        /// </summary>
        private PowerUpStaticModel _referenceStaticModel;

        public void Enable()
        {
            _referenceStaticModel = _gameStaticModel.GetPowerUp("health");
            MapGameModeModel gameMode = _battleController.mapController.currentGameModeModel;

            // A game mode may leave any spawn array null, which adds no pickups of that type.
            if (gameMode.healthSpawns != null)
            {
                for (int healthIndex = 0; healthIndex < gameMode.healthSpawns.Length; healthIndex++)
                {
                    CreateHealthPowerUp(gameMode.healthSpawns[healthIndex]);
                }
            }

            if (gameMode.speedSpawns != null)
            {
                for (int speedIndex = 0; speedIndex < gameMode.speedSpawns.Length; speedIndex++)
                {
                    CreateSpeedPowerUp(gameMode.speedSpawns[speedIndex]);
                }
            }

            if (gameMode.ultimateSpawns != null)
            {
                for (int ultimateIndex = 0; ultimateIndex < gameMode.ultimateSpawns.Length; ultimateIndex++)
                {
                    CreateUltimatePowerUp(gameMode.ultimateSpawns[ultimateIndex]);
                }
            }
        }

        public void Clear()
        {
            _referenceStaticModel = null;

            for (int powerUpsIndex = 0; powerUpsIndex < powerUps.Count; powerUpsIndex++)
            {
                PowerUpController pUps = powerUps[powerUpsIndex];
                // Objects go back to the pool instead of being destroyed; the list is then
                // emptied, so new indices restart at 0.
                GameObjectPool.instance.unloadObject(pUps.gameObject);
            }
            powerUps.Clear();
        }

        public void UpdateSystem()
        {
            // At or under the cutoff no pickup is refreshed, so timers freeze and hidden pickups
            // stay hidden. For example, a cutoff of 30 stops refreshing from 30 s left.
            if (_goalSystem.timeLeft.Value <= _referenceStaticModel.time_left_to_disable)
            {
                return;
            }

            for (int powerUpsIndex = 0; powerUpsIndex < powerUps.Count; powerUpsIndex++)
            {
                PowerUpController pUps = powerUps[powerUpsIndex];
                pUps.Refresh();
            }
        }
        
        /// <summary>
        /// Takes a pooled object, resets its transform to the spawn position with unit scale and no
        /// rotation, gives it a fresh model over the health config, and registers it. The speed and
        /// ultimate methods repeat these steps with their own config key, pool name and component.
        /// </summary>
        public PowerUpController CreateHealthPowerUp(Transform spawnPoint)
        {
            PowerUpStaticModel staticModel = _gameStaticModel.GetPowerUp("health");
            Vector3 initialPos = spawnPoint.position;
            GameObject gameObject = GameObjectPool.instance.getObject("HealthPowerUp");

            var powerUp = gameObject.GetComponent<HealthPowerUpController>();
            Transform cachedTransform = powerUp.transform;
            cachedTransform.position = initialPos;
            cachedTransform.localScale = Vector3.one;
            cachedTransform.rotation = Quaternion.identity;

            var model = new PowerUpModel();
            model.staticModel = staticModel;

            int newIndex = powerUps.Count;
            powerUp.Init(model, newIndex);

            powerUps.Add(powerUp);
            return powerUp;
        }
        public PowerUpController CreateSpeedPowerUp(Transform spawnPoint)
        {
            PowerUpStaticModel staticModel = _gameStaticModel.GetPowerUp("speed");
            Vector3 initialPos = spawnPoint.position;
            GameObject gameObject = GameObjectPool.instance.getObject("SpeedPowerUp");

            var powerUp = gameObject.GetComponent<SpeedPowerUpController>();
            Transform cachedTransform = powerUp.transform;
            cachedTransform.position = initialPos;
            cachedTransform.localScale = Vector3.one;
            cachedTransform.rotation = Quaternion.identity;

            var model = new PowerUpModel();
            model.staticModel = staticModel;

            int newIndex = powerUps.Count;
            powerUp.Init(model, newIndex);

            powerUps.Add(powerUp);
            return powerUp;
        }
        public PowerUpController CreateUltimatePowerUp(Transform spawnPoint)
        {
            PowerUpStaticModel staticModel = _gameStaticModel.GetPowerUp("ultimate");
            Vector3 initialPos = spawnPoint.position;
            GameObject gameObject = GameObjectPool.instance.getObject("UltimatePowerUp");

            var powerUp = gameObject.GetComponent<UltimatePowerUpController>();
            Transform cachedTransform = powerUp.transform;
            cachedTransform.position = initialPos;
            cachedTransform.localScale = Vector3.one;
            cachedTransform.rotation = Quaternion.identity;

            var model = new PowerUpModel();
            model.staticModel = staticModel;

            int newIndex = powerUps.Count;
            powerUp.Init(model, newIndex);

            powerUps.Add(powerUp);
            return powerUp;
        }

        /// <summary>
        /// Out-of-range indices are ignored, so an index that arrives after Clear does nothing.
        /// </summary>
        public void ActivePowerUp(int powerUpIndex, EntityReferences entityRef)
        {
            if (powerUpIndex >= 0 && powerUpIndex < powerUps.Count)
            {
                powerUps[powerUpIndex].DoPowerUp(entityRef);
            }
        }
    }
}
