/*
 * Binds a health bar to one entity. It colors the bar for the local player or by team, and keeps
 * the health slider in step with the entity's max and current HP through subscriptions. SetEntity
 * first drops the previous entity's subscriptions, and Clear drops them without binding a new
 * entity. Colors come from a static cache that is filled once from the ColorLibrary and shared by
 * all bars.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Utils;
using System.Collections.Generic;
using System;
using UniRx;

namespace zaltanix.killshow
{
    public class HealthBar : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is for the local player; indices 1 to 3 are used for team ids 0 to 2.
        /// </summary>
        public static string[] healthBarColorKeys = new string[] {"localHealthBar", "teamHealthBar0", "teamHealthBar1", "teamHealthBar2"};

        public RectTransform sliderContainer;
        public Slider healthSlider;
        public Slider armorSlider;
        public Slider shieldSlider;
        public GameObject coverIcon;
        public Image healthImage;

        private static Color[] _healthBarColors;
        private static bool _isStaticInitialized;

        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private LobbySystem _lobbySystem;

        private float _maxHp;
        private List<IDisposable> _subscriptions = new List<IDisposable>();

        private EntityController _entityController;

        public void SetEntity(EntityController entityController)
        {
            ClearSubscriptions();

            _entityController = entityController;
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _healthBarColors = new Color[healthBarColorKeys.Length];
                for (int n = 0; n < healthBarColorKeys.Length; n++)
                {
                    _healthBarColors[n] = _colorLibrary.GetAssociatedColor(healthBarColorKeys[n]);
                }
            }

            HealthModel healthModel = _entityController.healthController.model;

            // The local player's own entity gets color 0; every other entity uses teamId + 1, e.g.
            // teamId 1 gives index 2, "teamHealthBar1".
            if( _lobbySystem.model.localPlayer.roomPlayerId == entityController.model.roomPlayerId)
            {
                healthImage.color = _healthBarColors[0];
            }
            else
            {
                healthImage.color = _healthBarColors[entityController.model.teamId + 1];
            }

            IDisposable subscription;
            Zaltanix.RPG.Stats.IStat maxHpStat = healthModel.maxHpStat;
            // Max HP is subscribed before current HP, so if both emit on subscription, _maxHp is
            // already set when the first ratio is computed.
            subscription = maxHpStat.SubscribeOnValueChange().Subscribe(x => SetMaxHp(x));
            _subscriptions.Add(subscription);
            Zaltanix.RPG.Stats.Stat currentHpStat = healthModel.currentHpStat;
            // Negative HP is clamped to 0, so the slider never goes below empty.
            subscription = currentHpStat.SubscribeOnValueChange().Subscribe(x => SetCurrentHp(Mathf.Max(x, 0)));
            _subscriptions.Add(subscription);
        }

        private void SetMaxHp(float maxHp)
        {
            _maxHp = maxHp;
        }

        private void SetCurrentHp(float currentHp)
        {
            // Health as a fraction of max, e.g. 250 of 1000 gives 0.25. The armor and shield
            // sliders are reset to 0 on every update.
            healthSlider.value = currentHp/_maxHp;
            armorSlider.value = 0.0f;
            shieldSlider.value = 0.0f;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            coverIcon.SetActive(false);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Clear()
        {
            _entityController = null;
            ClearSubscriptions();
        }

        private void ClearSubscriptions()
        {
            IDisposable subscription;
            int subscriptionCount = _subscriptions.Count;
            // Every subscription is disposed before the list is emptied, so callbacks from a
            // previous entity no longer reach this bar.
            for (int n = 0; n < subscriptionCount; n++)
            {
                subscription = _subscriptions[n];
                subscription.Dispose();
            }

            _subscriptions.Clear();
        }

        public void ShowCover()
        {
            coverIcon.SetActive(true);
        }

        public void HideCover()
        {
            coverIcon.SetActive(false);
        }
    }
}
