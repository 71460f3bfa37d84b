/*
 * Skill button used in battle. On Show it loads the icon, then subscribes either to the ultimate
 * charge or to the cooldown and charges. It also subscribes to the entity's active state, so the
 * lock state, cooldown text and charge frame follow changes in those values. Hide disposes every
 * subscription and clears the models and callbacks, so SetAttackModel, SetSkillModel and the
 * callbacks must be set again before the next Show. Pointer-down starts aiming when the skill is
 * ready: it starts a swipe on the aim joystick for non-tap inputs and creates an aim widget.
 * Pointer-up turns a quick press into auto-aim, cancels on an invalid aim or a cancelled skill,
 * and otherwise reports the release through the pointer-up callback.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow {
    public class BattleSkillWidget : BattleButtonWidget {
        /// <summary>
        /// Indexed by charge count minus one, so a charged skill with a frame must have between 1
        /// and 6 charges.
        /// </summary>
        private static string[] emptyFrameSpriteNames = {
            "skill_button_1_empty",
            "skill_button_2_empty",
            "skill_button_3_empty",
            "skill_button_4_empty",
            "skill_button_5_empty",
            "skill_button_6_empty",
        };

        private static string[] fullFrameSpriteNames = {
            "skill_button_1_full",
            "skill_button_2_full",
            "skill_button_3_full",
            "skill_button_4_full",
            "skill_button_5_full",
            "skill_button_6_full",
        };

        [Inject] private EntitySystem _entitySystem;
        [Inject] private AttackSystem _attackSystem;
        [Inject] private IAssetProvider _assetProvider;

        public TextMeshProUGUI cooldownText;
        public RectTransform joystickTransform;
        public Image ultimateChargeSprite;
        public Image frame;
        public Image fullFrame;

        public SkillModel skillModel { get; private set; }

        /// <summary>
        /// Filled in Show and emptied in Hide. A second Show without a Hide in between adds another
        /// set of subscriptions.
        /// </summary>
        protected List<IDisposable> _subscriptions = new List<IDisposable>();
        private float _cooldownLeft;
        private RectTransform _cachedTransform;
        private bool _isUltimate;
        private float _ultimateChargeLeft;
        private bool _isUltimateChargeLeftShown;
        private int _chargesLeft;

        public void SetSkillModel (SkillModel newSkillModel) {
            skillModel = newSkillModel;
            // Hides any cooldown number left from the previous skill.
            HideCooldown();
        }

        public void SetIsUltimate (bool newIsUltimate) {
            _isUltimate = newIsUltimate;
        }

        public virtual void Show () {
            gameObject.SetActive(true);
            _isPointerDown = false;

            if (_cachedTransform == null) {
                _cachedTransform = GetComponent<RectTransform>();
            }

            // Arsenal skills load the icon name with "_1x" appended. A null icon name leaves the
            // previous sprite in place.
            if (skillModel.staticModel.icon != null) {
                string iconSpriteName;
                if (skillModel.type == ESkillType.Arsenal) {
                    iconSpriteName = skillModel.staticModel.icon + "_1x";
                } else {
                    iconSpriteName = skillModel.staticModel.icon;
                }

                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(iconSpriteName, false, CleanType.KeepOnScene);
            }

            // Starting with this flag true makes the next HideCooldown really hide the text and
            // return true, so the first refresh also updates the icon.
            _isCooldownShown = true;
            _isJoystickShown = false;
            _isUltimateChargeShown = false;

            IDisposable disposable;
            if (_isUltimate) {
                HideCooldown();
                // An ultimate shows its charge percentage in the cooldown text instead of a
                // cooldown.
                disposable = attackModel.ultimateChargeLeft.Subscribe((x) => {
                    _ultimateChargeLeft = x;
                    RefreshUltimateChargeLeft();
                });
                _subscriptions.Add(disposable);
            } else {
                HideUltimateChargeLeft();
                disposable = skillModel.cooldownLeft.Subscribe((x) => {
                    _cooldownLeft = x;
                    RefreshCooldown();
                });
                _subscriptions.Add(disposable);

                // The frame sprites are picked by charge count. With 3 charges, index 2 selects
                // the third empty and third full frame names. Without a fullFrame, charges are not
                // tracked here at all.
                if (skillModel.requiresCharges && fullFrame != null) {
                    int amountOfCharges = skillModel.staticModel.charges;
                    int index = amountOfCharges - 1;
                    frame.sprite = _assetProvider.ProvideResourceByName<Sprite>(emptyFrameSpriteNames[index], false, CleanType.KeepOnScene);
                    fullFrame.sprite = _assetProvider.ProvideResourceByName<Sprite>(fullFrameSpriteNames[index], false, CleanType.KeepOnScene);
                    disposable = skillModel.chargesLeft.Subscribe((x) => {
                        _chargesLeft = x;
                        RefreshCooldown();
                        RefreshArsenalCharges();
                    });
                    _subscriptions.Add(disposable);
                }
            }

            EntityState entityState = attackModel.entityModel.state;
            // The lock state is rechecked whenever the entity's active value changes.
            disposable = entityState.active.Subscribe((x) => {
                RefreshCooldown();
            });
            _subscriptions.Add(disposable);

            _isSkillCancelled = false;
        }

        public virtual void Hide () {
            HideCooldown();
            // Zeroed so the next Show starts with no cooldown or charge until the new
            // subscriptions report values.
            _cooldownLeft = 0f;
            _ultimateChargeLeft = 0f;
            for (int index = 0; index < _subscriptions.Count; index++) {
                _subscriptions[index].Dispose();
            }
            _subscriptions.Clear();

            attackModel = null;
            skillModel = null;
            _pointerDownCallback = null;
            _pointerUpCallback = null;
            _cancelCallback = null;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Makes a three-way choice. The skill is locked with the number hidden when charges are
        /// required and none are left, or when the entity cannot run skills. It is unlocked and
        /// shows the remaining seconds while the cooldown is above 0. Otherwise it is unlocked with
        /// the number hidden. Each call sits on the left of || so it always runs, and the icon is
        /// refreshed only if any of them changed something.
        /// </summary>
        private void RefreshCooldown () {
            bool shouldRefreshIcon = false;

            if ((skillModel.requiresCharges && _chargesLeft <= 0f) || !skillModel.attack.entityModel.BasicCanRunSkill()) {
                shouldRefreshIcon = LockSkill() || shouldRefreshIcon;
                shouldRefreshIcon = HideCooldown() || shouldRefreshIcon;
            } else if (_cooldownLeft > 0f) {
                shouldRefreshIcon = UnlockSkill() || shouldRefreshIcon;
                shouldRefreshIcon = ShowCooldown() || shouldRefreshIcon;
                SetCooldown(_cooldownLeft);
            } else {
                shouldRefreshIcon = UnlockSkill() || shouldRefreshIcon;
                shouldRefreshIcon = HideCooldown() || shouldRefreshIcon;
            }

            if (shouldRefreshIcon) {
                RefreshIconStatus();
            }
        }

        public bool ShowCooldown () {
            if (_isCooldownShown) {
                return false;
            }

            _isCooldownShown = true;
            cooldownText.gameObject.SetActive(true);

            return true;
        }

        public bool HideCooldown () {
            if (!_isCooldownShown) {
                return false;
            }

            _isCooldownShown = false;
            cooldownText.gameObject.SetActive(false);

            return true;
        }

        public void SetCooldown (float cooldown) {
            // Rounds up, so 2.3 shows "3" and 0.1 shows "1". It is called only while the cooldown
            // is above 0, so "0" never appears.
            cooldownText.text = Mathf.CeilToInt(cooldown).ToString();
        }

        private void RefreshUltimateChargeLeft () {
            // A remaining charge of 0 means the ultimate is ready, and the text is hidden.
            if (_ultimateChargeLeft > 0f) {
                ShowUltimateChargeLeft();
                SetUltimateChargeLeft(_ultimateChargeLeft);
            } else {
                HideUltimateChargeLeft();
            }
        }

        private void RefreshArsenalCharges () {
            int totalNumberOfCharges = skillModel.staticModel.charges;
            // Divides by the skill's own charge count. Two of two charges left gives a full fill.
            float amount = (float)_chargesLeft/(float)totalNumberOfCharges;

            // For example, one of three charges left fills about 0.33 of the frame.
            fullFrame.fillAmount = amount;
        }

        public void ShowUltimateChargeLeft () {
            if (_isUltimateChargeShown) {
                return;
            }

            _isUltimateChargeShown = true;
            // The same text object serves the cooldown and the ultimate charge, so the two
            // displays share its visibility.
            cooldownText.gameObject.SetActive(true);

            RefreshIconStatus();
        }

        public void HideUltimateChargeLeft () {
            if (!_isUltimateChargeShown) {
                return;
            }

            _isUltimateChargeShown = false;
            cooldownText.gameObject.SetActive(false);

            RefreshIconStatus();

            // Setting 0 leaves the text at "100%" and the fill at 1, so the ring is drawn full
            // when the ultimate is ready.
            SetUltimateChargeLeft(0f);
        }

        public void SetUltimateChargeLeft (float ultimateChargeLeft) {
            // The argument is the fraction still missing. A value of 0.25 gives floor(0.75 * 100)
            // = "75%" and a fill of 0.75.
            cooldownText.text = Mathf.FloorToInt((1 - ultimateChargeLeft) * 100) + "%";
            ultimateChargeSprite.fillAmount = 1 - ultimateChargeLeft;
        }
        
        public static void HandleSkillPointerDown (ESkillInputType inputType, Vector3 joystickPosition, PointerEventData pointerData, InputSystem inputSystem) {
            // Tap skills never touch the aim joystick. Other input types start a swipe from the
            // button's joystick position.
            if (inputType != ESkillInputType.Tap) {
                ETCJoystickSwap swapJoystick = inputSystem.aimJoystick;
                swapJoystick.StartSwipe(joystickPosition, pointerData);
            }
        }

        public static void HandleSkillPointerUp (ESkillInputType inputType, AttackModel attackModel, InputSystem inputSystem) {
            // Both branches reset the attack input state to Tap. Only non-tap inputs also stop the
            // joystick swipe.
            if (inputType != ESkillInputType.Tap) {
                ETCJoystickSwap swapJoystick = inputSystem.aimJoystick;
                swapJoystick.StopSwipe();
                attackModel.aiModel.attackState = EAttackInputState.Tap;
            } else {
                attackModel.aiModel.attackState = EAttackInputState.Tap;
            }
        }
        
        public void OnButtonPointerDown (BaseEventData eventData) {
            // Recorded before the readiness check, so a press on a button that is not ready still
            // sets autoAimTime on a quick release, even though the rest of the release is skipped.
            _downTime = Time.time;
            
            // A press does nothing while the button is not interactable, cooling down, out of
            // required charges, or, for an ultimate, not fully charged.
            if (!isInteractable ||
                skillModel.cooldownLeft.Value > 0f
                || (skillModel.requiresCharges && skillModel.chargesLeft.Value <= 0)
                || (_isUltimate && attackModel.ultimateChargeLeft.Value > 0f)
            ) {
                return;
            }

            // Cleared on every accepted press and set again on release only for a tap.
            skillModel.doAutoAim = false;

            _isPointerDown = true;

            PointerEventData pointerData = eventData as PointerEventData;
            HandleSkillPointerDown(skillModel.inputType, joystickTransform.position, pointerData,
                _inputSystem);
            attackModel.selectedSkill = skillModel;
            _attackSystem.CreateAimWidget(attackModel);
            _isJoystickShown = true;
            RefreshIconStatus();
            if (_pointerDownCallback != null) {
                _pointerDownCallback(this, skillModel.canBeHeld);
            }
        }

        public void OnButtonPointerUp () {
            float currentTime = Time.time;
            // A press at 10.00 released at 10.10 lasts 0.10, which is under 0.15, so it counts as
            // a tap.
            bool isTap = (currentTime - _downTime) < _maxTimeForTap;
            if(isTap) {
                skillModel.autoAimTime = Time.time;
            }
            if (!_isPointerDown) {
                return;
            }

            _isPointerDown = false;

            _isJoystickShown = false;
            RefreshIconStatus();
            HandleSkillPointerUp(skillModel.inputType, attackModel, _inputSystem);
            if (isTap) {
                skillModel.doAutoAim = true;
            }
            // Auto-aimed taps skip the cancel checks and always reach the pointer-up callback.
            if (!skillModel.doAutoAim) {
                if (_isSkillCancelled
                    || (skillModel.inputType != ESkillInputType.Tap
                        && !_inputSystem.aimJoystick.IsValidPosition())
                    ) {
                    DeselectSkill();
                    if (_cancelCallback != null) {
                        _cancelCallback(this);
                    }

                    return;
                }
            }

            // A skill that can be held is deselected on release after manual aiming, but the
            // release is still reported through the pointer-up callback.
            if (!skillModel.doAutoAim && skillModel.canBeHeld && attackModel.selectedSkill == skillModel) {
                DeselectSkill();
            }

            if (_pointerUpCallback != null) {
                _pointerUpCallback(this);
            }
        }
        
        /// <summary>
        /// Clears the selected skill and frees the aim widget. For skills that can be held, it also
        /// asks the server to stop the hold attack through DeselectAttack.
        /// </summary>
        private void DeselectSkill () {
            attackModel.selectedSkill = null;
            _attackSystem.FreeAimWidget(attackModel);

            if (skillModel.canBeHeld) {
                DeselectAttack();
            }
        }
    }
}
