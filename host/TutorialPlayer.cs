using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.killshow;
using zaltanix.ui;
using Zenject;
using CharacterController = zaltanix.killshow.CharacterController;

namespace Zaltanix.Host
{
    /// <summary>
    /// Plays the tutorial as a new player does, doing what each step asks through the screens and
    /// the input: a lesson's control (the one the input lets through) is touched, the move target
    /// and the supply drop are walked to, each drone is aimed at and shot with the weapon until it
    /// dies, the ultimate is used on the wave (the lesson's touch), and a nick is typed into the
    /// nick popup and accepted. The ultimate's casting, what the drones lose and the nick the
    /// server took go to the log.
    /// </summary>
    public class TutorialPlayer : MonoBehaviour
    {
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private MenuProvider _menuProvider;
        [Inject(Id = "localplayer")]
        private UserModel _user;

        public KillshowTutorialController tutorial;

        private string _state;

        private bool _done;

        private string _casting;

        /// <summary>
        /// The skill the player cast last, whose hits the drones take.
        /// </summary>
        private string _used;

        /// <summary>
        /// The button the player's finger holds down, if any.
        /// </summary>
        private BattleSkillWidget _held;

        private readonly Dictionary<int, HealthModel> _drones = new Dictionary<int, HealthModel>();

        private readonly Dictionary<int, float> _health = new Dictionary<int, float>();

        private void Update()
        {
            string state = tutorial.GetComponent<PlayMakerFSM>().ActiveStateName;
            if (state != _state)
            {
                _state = state;
                _done = false;
                Release();
            }
            ReportCasting();
            ReportDrones();
            BattleMenu menu = tutorial.ingameController.battleMenu;
            switch (state)
            {
                case "MoveLesson":
                case "AimLesson":
                case "UltiLesson":
                    Touch();
                    break;
                case "Move":
                case "SupplyDrop":
                    Walk(menu, tutorial.ingameController.currentTarget.position);
                    break;
                case "KillDrones":
                    Shoot(menu);
                    break;
                case "ChangeNick":
                    Nick();
                    break;
            }
        }

        /// <summary>
        /// Once the lesson shows its control, a tap on it: the one object that the input lets through.
        /// </summary>
        private void Touch()
        {
            GameObject control = GameObject.Find(tutorial.inputModule.clickableObject);
            if (_done || control == null)
            {
                return;
            }
            _done = true;
            Debug.Log("#tutorial# the player touches " + control.name);
            tutorial.inputModule.PointerDown(control);
            tutorial.inputModule.PointerUp(control);
        }

        /// <summary>
        /// The move joystick pushed toward the target (the path's end) until the step ends.
        /// </summary>
        private void Walk(BattleMenu menu, Vector3 target)
        {
            CharacterController character = _inputSystem.localCharacter;
            Vector3 toTarget = target - character.cachedTransform.position;
            toTarget.y = 0f;
            if (!_done)
            {
                _done = true;
                Debug.Log("#tutorial# the player walks " + toTarget.magnitude.ToString("0.0") + " m to " + tutorial.ingameController.currentTarget.name);
            }
            if (!_inputSystem.moveJoystick.isSwiping)
            {
                menu.OnMoveJoystickPointerDown(null);
            }
            _inputSystem.moveJoystick.axis = new Vector2(toTarget.x, toTarget.z).normalized;
        }

        /// <summary>
        /// The weapon's button held down and the aim joystick on the closest drone alive, until
        /// none is left.
        /// </summary>
        private void Shoot(BattleMenu menu)
        {
            EntityModel drone = Drones().Where(Alive).OrderBy(Distance).FirstOrDefault();
            if (drone == null || !menu.weaponSkillWidget.gameObject.activeInHierarchy)
            {
                Release();
                return;
            }
            if (_held == null)
            {
                Debug.Log("#tutorial# the player holds the weapon's button down");
                _held = menu.weaponSkillWidget;
                _held.OnButtonPointerDown(null);
            }
            Vector3 toTarget = drone.controller.realEntityTransform.position - _inputSystem.localCharacter.cachedTransform.position;
            _inputSystem.aimJoystick.axis = new Vector2(toTarget.x, toTarget.z).normalized;
        }

        private void Release()
        {
            if (_held != null)
            {
                _held.OnButtonPointerUp();
                _held = null;
            }
        }

        /// <summary>
        /// The nick typed into the nick popup once it shows, and its accept button pressed.
        /// </summary>
        private void Nick()
        {
            var popup = _menuProvider.GetMenuNow<NickPopup>("NickPopup");
            if (_done || !popup.isVisible)
            {
                return;
            }
            _done = true;
            popup.inputField.text = "player" + _user.id_user;
            Debug.Log("#tutorial# the player types the nick " + popup.inputField.text + " and presses accept");
            _user.nick.Subscribe(nick =>
            {
                if (nick != UIUtil.GUEST_NICK)
                {
                    Debug.Log("#tutorial# the server accepted the nick " + nick);
                }
            });
            BattleScene.Press(popup, "OnAcceptButtonClick");
        }

        private void ReportCasting()
        {
            CharacterController character = _inputSystem.localCharacter;
            SkillUseModel use = character != null ? character.entityController.entityReferences.attackController.model.skillCastingThisFrame : null;
            string casting = use != null ? use.skillModel.type + " " + use.skillModel.templateId : null;
            if (casting != _casting)
            {
                Debug.Log("#tutorial# the player " + (casting != null ? "casts " + casting : "stops casting " + _casting));
                _casting = casting;
                _used = casting ?? _used;
            }
        }

        /// <summary>
        /// What each drone loses, read from its health, which stays once the dead drone has gone.
        /// </summary>
        private void ReportDrones()
        {
            foreach (EntityModel drone in Drones())
            {
                _drones[drone.id] = drone.controller.healthController.model;
            }
            foreach (int id in _drones.Keys)
            {
                float health = _drones[id].currentHpStat.GetCurrentValue();
                if (!_health.ContainsKey(id))
                {
                    _health[id] = health;
                }
                else if (health != _health[id])
                {
                    Debug.Log("#tutorial# drone " + id + " loses " + (_health[id] - health) + " hp (" + _health[id] + " -> " + health + ") to the player's " + _used);
                    _health[id] = health;
                }
            }
        }

        private IEnumerable<EntityModel> Drones()
        {
            return _entitySystem.modelManager.models.Where(model => model.type == eEntityType.MINION);
        }

        private static bool Alive(EntityModel drone)
        {
            return !drone.state.GetActive(EEntityState.Dead);
        }

        private float Distance(EntityModel drone)
        {
            return Vector3.Distance(drone.controller.realEntityTransform.position, _inputSystem.localCharacter.cachedTransform.position);
        }
    }
}
