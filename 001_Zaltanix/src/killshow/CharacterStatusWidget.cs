/*
 * Shows a character's minimap icon, team frame and live health bar, and turns the frame and icon
 * grey while the character is dead. Call SetCharacterModel and then Show. Show subscribes to the
 * max and current HP stats from HealthSystem. Hide disposes those subscriptions and clears the
 * model. Health colours are shared across instances: index 0 is used for the local team and index
 * 1 for everyone else.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.RPG.Stats;
using UniRx;
using UnityEngine.UI;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    public class CharacterStatusWidget : MonoBehaviour
    {
        public Image frame;
        public Image icon;

        public Slider healthSlider;
        public Image healthForeground;

        [Inject] private Zaltanix.Core.Game.AssetsProviders.IAssetProvider _assetProvider;
        [Inject] private HealthSystem _healthSystem;
        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private GameController _gameController;

        public CharacterModel model { get; private set; }

        private float _maxHp;
        /// <summary>
        /// Filled on the first Show of any instance from HealthBar's key list.
        /// </summary>
        private static Color[] _healthBarColors;
        private static bool _isStaticInitialized = false;

        /// <summary>
        /// Each Show adds two subscriptions, and Hide disposes all of them.
        /// </summary>
        private List<System.IDisposable> _subscriptions = new List<System.IDisposable>();
        private Material _originalUIMaterial;
        private bool _isDead = false;

        public void SetCharacterModel(CharacterModel newModel)
        {
            this.model = newModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;

                _healthBarColors = new Color[HealthBar.healthBarColorKeys.Length];
                for (int i = 0; i < HealthBar.healthBarColorKeys.Length; i++)
                {
                    _healthBarColors[i] = _colorLibrary.GetAssociatedColor(HealthBar.healthBarColorKeys[i]);
                }
            }

            // The frame's material is captured once, on the first Show before any grey swap, so it
            // can be restored later.
            if (_originalUIMaterial == null)
            {
                _originalUIMaterial = frame.material;
            }
            // Every Show starts from the normal material, with the dead flag cleared.
            ResetToOriginalMaterial();

            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.staticModel.icon + "_minimap");
            EntityModel entityModel = model.entityModel;
            EntityController.eTeam team = entityModel.controller.GetTeam();
            string iconFrameName = EntityController.GetMinimapIconFrameName(team, entityModel.teamId);
            if (team == EntityController.eTeam.PLAYER)
            {
                // Player-team frames use the "_simple" sprite variant.
                iconFrameName += "_simple";
            }
            frame.sprite = _assetProvider.ProvideResourceByName<Sprite>(iconFrameName);
            if (model.entityModel.isLocalTeam)
            {
                healthForeground.color = _healthBarColors[0];
            }
            else
            {
                healthForeground.color = _healthBarColors[1];
            }

            HealthModel healthModel = _healthSystem.GetModel(model.id);
            IStat maxHpStat = healthModel.maxHpStat;

            System.IDisposable subscription;

            // The max HP subscription is registered before the current HP one, because
            // SetCurrentHp divides by _maxHp.
            subscription = maxHpStat.SubscribeOnValueChange().Subscribe(x => SetMaxHp(x));
            _subscriptions.Add(subscription);

            Stat currentHpStat = healthModel.currentHpStat;
            // Negative HP is clamped to 0 so the slider never goes below empty.
            subscription = currentHpStat.SubscribeOnValueChange().Subscribe(x => SetCurrentHp(Mathf.Max(x, 0)));
            _subscriptions.Add(subscription);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            model = null;

            for (int i = 0; i < _subscriptions.Count; i++)
            {
                _subscriptions[i].Dispose();
            }
            _subscriptions.Clear();
        }

        private void SetMaxHp(float maxHp)
        {
            _maxHp = maxHp;
        }

        private void SetCurrentHp(float currentHp)
        {
            // For example, 30 current HP against 120 max sets the slider to 0.25.
            healthSlider.value = currentHp / _maxHp;

            // Refresh if dead
            RefreshMaterial();
        }

        private void RefreshMaterial()
        {
            // Death state is checked on every HP change, not only when HP reaches 0.
            bool mustHaveGrayMaterial = model.entityModel.state.GetActive(EEntityState.Dead);
            // _isDead makes the material swap happen only when the state changes, not on every
            // update.
            if (mustHaveGrayMaterial && !_isDead)
            {
                _isDead = true;
                frame.material = _gameController.grayUIMaterial;
                icon.material = _gameController.grayUIMaterial;
            }
            else if (!mustHaveGrayMaterial && _isDead)
            {
                ResetToOriginalMaterial();
            }
        }

        private void ResetToOriginalMaterial()
        {
            _isDead = false;

            frame.material = _originalUIMaterial;
            icon.material = _originalUIMaterial;
        }
    }
}
