/*
 * Enable picks the zone's centre and start radius from game-mode static data. UpdateSystem then
 * warns once, shrinks the radius by the goal timer and damages characters outside it, and Clear
 * switches it off. The static model doubles as the on/off flag, and each radius change is mirrored
 * onto the map's death area transform.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix.ui;
using zaltanix.killshow.api.static_data.model;

namespace zaltanix.killshow
{
    /// <summary>
    /// The safe circle of the game mode, around one of the map's death area centres. It starts
    /// shrinking start_time seconds into the match (the local player is warned WARNING_TIME
    /// seconds before); characters outside it lose HP every second, and their deaths count for no
    /// one.
    /// </summary>
    public class DeathAreaSystem
    {
        public const float WARNING_TIME = 10f;
        /// <summary>
        /// The attacker id of the death area's damage.
        /// </summary>
        public const int NO_ATTACKER_ID = -1;

        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private MenuProvider _menuProvider;

        private DeathAreaStaticModel _staticModel;
        private bool _isWarned;

        public Vector3 center { get; private set; }
        public float radius { get; private set; }

        public bool isEnabled
        {
            get { return _staticModel != null; }
        }

        public void Enable()
        {
            string deathAreaId = _battleConfig.gameMode.death_area;
            // An empty death_area id, or one that static data returns null for, leaves the system
            // disabled, so UpdateSystem does nothing.
            _staticModel = string.IsNullOrEmpty(deathAreaId) ? null : _gameStaticModel.GetDeathArea(deathAreaId);
            _isWarned = false;
            if (_staticModel == null)
            {
                return;
            }
            MapController map = _battleController.mapController;
            Transform[] centers = map.currentGameModeModel.deathAreaCenters;
            // One of the game mode's centres is chosen at random; if none are listed, the map's
            // deathAreaTarget is used.
            center = centers != null && centers.Length > 0 ? centers[Random.Range(0, centers.Length)].position : map.deathAreaTarget.position;
            SetRadius(_staticModel.start_radius);
        }

        public void Clear()
        {
            _staticModel = null;
        }

        public void UpdateSystem()
        {
            if (_staticModel == null || !_goalSystem.isRunning)
            {
                return;
            }
            float elapsed = _goalSystem.elapsedTime;
            // _isWarned makes the menu show once per Enable. With start_time 60 the warning fires
            // at 50 s with 10 s left; if the first update comes later, the time left is smaller,
            // or negative once start_time has passed.
            if (!_isWarned && elapsed >= _staticModel.start_time - WARNING_TIME)
            {
                _isWarned = true;
                float timeLeft = _staticModel.start_time - elapsed;
                _menuProvider.GetMenu<DeathAreaWarningMenu>("DeathAreaWarningMenu", menu =>
                {
                    menu.SetTimeLeft(timeLeft);
                    menu.Show();
                });
            }
            // The shrink fraction comes from the timer. With start_time 60 and shrink_duration 30,
            // at 75 s it is 0.5, halfway from start_radius to end_radius; it clamps to 0 before 60
            // s and to 1 after 90 s. A zero or negative duration jumps straight to end_radius at
            // start_time.
            float shrink = _staticModel.shrink_duration > 0f ? Mathf.Clamp01((elapsed - _staticModel.start_time) / _staticModel.shrink_duration) : (elapsed >= _staticModel.start_time ? 1f : 0f);
            SetRadius(Mathf.Lerp(_staticModel.start_radius, _staticModel.end_radius, shrink));

            List<CharacterModel> characters = _characterSystem.modelManager.models;
            for (int i = 0; i < characters.Count; i++)
            {
                EntityModel entityModel = characters[i].entityModel;
                if (entityModel == null || entityModel.controller == null || entityModel.state.GetActive(EEntityState.Dead))
                {
                    continue;
                }
                Vector3 offset = entityModel.controller.realEntityTransform.position - center;
                // Only horizontal distance counts, so a height difference never puts a character
                // outside the circle.
                offset.y = 0f;
                if (offset.magnitude > radius)
                {
                    // damage_per_second is scaled by frame time, so the HP lost per second does
                    // not depend on frame rate; NO_ATTACKER_ID credits the damage to no one.
                    entityModel.controller.healthController.ReceiveDamage(NO_ATTACKER_ID, _staticModel.damage_per_second * Time.deltaTime, false);
                }
            }
        }

        private void SetRadius(float newRadius)
        {
            radius = newRadius;
            MapController map = _battleController.mapController;
            if (map.deathAreaTransform != null)
            {
                map.deathAreaTransform.position = center;
                map.deathAreaTransform.localScale = new Vector3(radius * 2f, 1f, radius * 2f);
            }
        }
    }
}
