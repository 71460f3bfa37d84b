/*
 * Base for battle buttons bound to an AttackModel. It holds the pointer-down, pointer-up and
 * cancel callbacks, the interactable flag, and flags for what the icon currently shows: cooldown,
 * ultimate charge, locked, or joystick. Subclasses change those flags and then call
 * RefreshIconStatus, which turns them into the icon's material, tint and group alpha. LockSkill
 * and UnlockSkill return true only when the lock state actually changes, so callers can skip
 * redundant refreshes. DeselectAttack asks the server controller to stop a hold attack for the
 * attack's entity, but only when this client owns that entity's PhotonView.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow {
    public class BattleButtonWidget : MonoBehaviour {
        public delegate void OnBattleButtonWidgetClick (BattleButtonWidget widget);
        public delegate void OnBattleButtonWidgetPointerDown (BattleButtonWidget widget, bool canBeHeld);

        /// <summary>
        /// Converted from Color32, so the alpha becomes 130/255, about 0.51.
        /// </summary>
        public static Color SKILL_ICON_COOLDOWN_COLOR = new Color32(255, 255, 255, 130);
        /// <summary>
        /// Only its alpha is used: 65/255, about 0.25, applied to the whole canvas group.
        /// </summary>
        public static Color SKILL_ICON_JOYSTICK_COLOR = new Color32(255, 255, 255, 65);

        [Inject] private GameController _gameController;
        [Inject] private ServerBattleController _serverBattleController;
        [Inject] protected InputSystem _inputSystem;

        public Button button;
        public CanvasGroup canvasGroup;
        public Image icon;

        protected bool _isSkillCancelled;
        protected OnBattleButtonWidgetPointerDown _pointerDownCallback;
        protected OnBattleButtonWidgetClick _pointerUpCallback;
        protected OnBattleButtonWidgetClick _cancelCallback;

        protected bool _isCooldownShown;
        protected bool _isUltimateChargeShown;
        protected bool _isSkillLocked;
        protected bool _isJoystickShown;
        protected bool _isPointerDown;
        protected float _downTime;
        /// <summary>
        /// In seconds. A press released sooner than this counts as a tap in subclasses.
        /// </summary>
        protected float _maxTimeForTap = 0.15f;

        /// <summary>
        /// Static and shared by all instances. The first icon refreshed records its material, and
        /// every instance restores that same material on unlock, so all button icons are assumed to
        /// start with one material.
        /// </summary>
        private static Material _originalUIMaterial;
        private static bool _isBattleStaticInitialized;
        public AttackModel attackModel { get; protected set; }
        public bool isInteractable { get; protected set; }

        public void SetAttackModel (AttackModel newAttackModel) {
            attackModel = newAttackModel;
        }

        public void SetInteractable (bool newInteractable) {
            isInteractable = newInteractable;
            button.interactable = isInteractable;
        }

        public void SetPointerDownCallback (OnBattleButtonWidgetPointerDown newPointerDownCallback) {
            _pointerDownCallback = newPointerDownCallback;
        }

        public void SetPointerUpCallback (OnBattleButtonWidgetClick newPointerUpCallback) {
            _pointerUpCallback = newPointerUpCallback;
        }
        public void SetCancelCallback (OnBattleButtonWidgetClick newCancelCallback) {
            _cancelCallback = newCancelCallback;
        }

        public void CancelSkill () {
            _isSkillCancelled = true;
        }

        public void ResumeSkill () {
            _isSkillCancelled = false;
        }

        public bool LockSkill () {
            if (_isSkillLocked) {
                return false;
            }

            _isSkillLocked = true;
            return true;
        }

        public bool UnlockSkill () {
            if (!_isSkillLocked) {
                return false;
            }

            _isSkillLocked = false;
            return true;
        }

        protected void RefreshIconStatus () {
            if (!_isBattleStaticInitialized) {
                _isBattleStaticInitialized = true;
                _originalUIMaterial = icon.material;
            }

            // Material tracks only the lock state. The tint and alpha below are chosen
            // independently of it.
            if (_isSkillLocked) {
                icon.material = _gameController.grayUIMaterial;
            } else {
                icon.material = _originalUIMaterial;
            }

            // While aiming, the icon stays white but the whole button fades to about 0.25 alpha.
            // Aiming wins over cooldown and ultimate charge.
            if (_isJoystickShown) {
                icon.color = Color.white;
                canvasGroup.alpha = SKILL_ICON_JOYSTICK_COLOR.a;
            } else if (_isCooldownShown || _isUltimateChargeShown) {
                icon.color = SKILL_ICON_COOLDOWN_COLOR;
                canvasGroup.alpha = 1f;
            } else {
                icon.color = Color.white;
                canvasGroup.alpha = 1f;
            }
        }

        protected void DeselectAttack () {
            EntityModel entityModel = attackModel.entityModel;
            PhotonView photonView = entityModel.controller.photonView;
            // Only the owning client sends the stop request, and an entity with no PhotonView
            // sends none.
            if (photonView != null && photonView.isMine) {
                _serverBattleController.StopHoldAttack(entityModel.id);
            }
        }
    }
}
