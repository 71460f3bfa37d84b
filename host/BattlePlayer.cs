using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using zaltanix.killshow;
using CharacterController = zaltanix.killshow.CharacterController;
using Zenject;
using zaltanix.ui;

namespace Zaltanix.Host
{
    /// <summary>
    /// Plays the local player's part in the battle once the screens (the lobby, character
    /// selection, loading) have taken it there: on the battle screen it presses the skills' and
    /// cards' buttons and moves the joysticks, fighting the closest enemy it sees, or walks to the
    /// middle of the map. The screens shown, the battle's progress and its end go to the log.
    /// </summary>
    public class BattlePlayer : MonoBehaviour
    {
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private GameController _gameController;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private MenuProvider _menuProvider;
        [Inject]
        private MenuController _menuController;
        [Inject]
        private zaltanix.kernel.Kernel _kernel;
        [Inject(Id = "localplayer")]
        private GameDynamicModel _playerData;

        /// <summary>
        /// Whether it moves and shoots once the match started.
        /// </summary>
        public bool fights = true;

        public bool isMatchStarted { get; private set; }

        public bool isBattleOver { get; private set; }

        /// <summary>
        /// True once the screens after the battle took the player back to the game's scene.
        /// </summary>
        public bool isBackInLobby { get; private set; }

        /// <summary>
        /// True once the server answered the battle's end.
        /// </summary>
        public bool hasReply { get; private set; }

        private readonly HashSet<RoomPlayerModel> _dead = new HashSet<RoomPlayerModel>();

        private readonly HashSet<string> _screensSeen = new HashSet<string>();

        private static readonly string[] Screens = { "LobbyMenu", "SelectCharacterMenu", "BattleLoadingMenu", "BattleMenu" };

        private BattleMenu _battleMenu;

        /// <summary>
        /// The button the player's finger holds down, if any.
        /// </summary>
        private BattleSkillWidget _held;

        private void ReportScreens()
        {
            foreach (string screen in Screens)
            {
                BasicMenu menu = _menuProvider.GetMenuNow<BasicMenu>(screen);
                if (menu != null && menu.isVisible && _screensSeen.Add(screen))
                {
                    Debug.Log("#battle# the " + screen + " screen shows");
                }
            }
        }

        private void ReportPlayers()
        {
            foreach (TeamModel team in _lobbySystem.model.teams)
            {
                foreach (RoomPlayerModel player in team.players)
                {
                    Debug.Log("#battle# " + Name(player) + (player.isBot ? ", a bot," : "") + " plays " + player.characterTemplateId.Value
                        + " at level " + (player.character.Level + 1));
                }
            }
        }

        private static string Name(RoomPlayerModel player)
        {
            return player.userName + " (team " + player.teamId + ")";
        }

        private void StartMatch()
        {
            isMatchStarted = true;
            ReportPlayers();
            Debug.Log("#battle# the match starts");
            foreach (RoomPlayerModel player in _lobbySystem.model.playersByRoomPlayerId.Values)
            {
                // A use starts the skill's cooldown from none; the weapon's rounds are not told.
                foreach (SkillModel skill in player.character.entityModel.skillModels.Skip(1).Where(skill => skill != null && skill.cooldown > 0f))
                {
                    RoomPlayerModel user = player;
                    SkillModel used = skill;
                    float last = 0f;
                    skill.cooldownLeft.Subscribe(left =>
                    {
                        if (last <= 0f && left > 0f)
                        {
                            Debug.Log("#battle# " + Name(user) + " uses " + used.type + " " + used.templateId + " at " + Mathf.FloorToInt(_goalSystem.elapsedTime) + "s");
                        }
                        last = left;
                    });
                }
            }
        }

        private void Update()
        {
            ReportScreens();
            _battleMenu = _battleMenu ?? _menuProvider.GetMenuNow<BattleMenu>("BattleMenu");
            if (!isMatchStarted && _battleMenu != null && _battleMenu.isMatchStarted)
            {
                StartMatch();
            }
            if (isBattleOver)
            {
                GoBack();
                return;
            }
            if (!isMatchStarted || !_battleController.isBattleRunning)
            {
                return;
            }
            FinishBattleMenuModel finish = _battleController.finishBattleMenuModel;
            if (finish != null)
            {
                Report(finish);
                isBattleOver = true;
                return;
            }
            ReportDeaths();
            if (fights)
            {
                Fight();
            }
        }

        /// <summary>
        /// After the battle, as a player does: on the finish screen the continue button once it
        /// shows, on the level-up screen its open button, on the gacha menu its close button once
        /// the prizes are shown; the rating screen takes the player back to the game's scene.
        /// </summary>
        private void GoBack()
        {
            if (isBackInLobby)
            {
                return;
            }
            foreach (string screen in After)
            {
                BasicMenu menu = _menuProvider.GetMenuNow<BasicMenu>(screen);
                if (menu != null && menu.isVisible && _screensSeen.Add(screen))
                {
                    Debug.Log("#battle# the " + screen + " screen shows");
                }
            }
            Press<FinishBattleMenu>("OnContinueButtonClick", menu => menu.continueButtonGroup.gameObject);
            Press<LevelUpMenu>("OnOpenButtonClick", menu => menu.rewardsWidget.gameObject);
            Press<OpenGachaMenu>("OnGachaCloseButtonClick", menu => menu.closeButton.gameObject);
            if (_screensSeen.Contains("EloChangeMenu") && !_kernel.changingMainScene && _kernel.currentScene.id == 1)
            {
                isBackInLobby = true;
                Debug.Log("#battle# back in the game's scene; the " + string.Join(", ", Visible()) + " screens show");
            }
        }

        private static readonly string[] After = { "FinishBattleMenu", "LevelUpMenu", "OpenGachaMenu", "EloChangeMenu" };

        private readonly HashSet<BasicMenu> _pressed = new HashSet<BasicMenu>();

        /// <summary>
        /// Presses the screen's button once, when the screen is the current one and the part that
        /// holds the button shows.
        /// </summary>
        private void Press<T>(string handler, System.Func<T, GameObject> holder) where T : BasicMenu
        {
            T menu = _menuProvider.GetMenuNow<T>(typeof(T).Name);
            if (menu == null || !menu.isVisible || !holder(menu).activeInHierarchy || _menuController.currentMenu != menu)
            {
                _pressed.Remove(menu);
                return;
            }
            if (_pressed.Add(menu))
            {
                Debug.Log("#battle# the player presses " + typeof(T).Name + "'s " + handler);
                BattleScene.Press(menu, handler);
            }
        }

        private IEnumerable<string> Visible()
        {
            return Object.FindObjectsOfType<BasicMenu>().Where(menu => menu.isVisible).Select(menu => menu.name);
        }

        private void ReportDeaths()
        {
            foreach (RoomPlayerModel player in _lobbySystem.model.playersByRoomPlayerId.Values)
            {
                EntityModel entity = player.character != null ? player.character.entityModel : null;
                if (entity == null || !entity.state.GetActive(EEntityState.Dead) || !_dead.Add(player))
                {
                    continue;
                }
                HealthModel health = entity.controller.healthController.model;
                RoomPlayerModel killer = null;
                foreach (RoomPlayerModel other in _lobbySystem.model.playersByRoomPlayerId.Values)
                {
                    if (other.character != null && other.character.id == health.killerId)
                    {
                        killer = other;
                    }
                }
                Debug.Log("#battle# " + (killer != null ? Name(killer) + " killed " : "") + Name(player)
                    + (killer != null ? "" : " died") + " at " + Mathf.FloorToInt(_goalSystem.elapsedTime) + "s; "
                    + _goalSystem.remainingPlayers.Value + " players left");
            }
        }

        /// <summary>
        /// On the battle screen, as a player's fingers do: the move joystick walks toward the
        /// closest enemy in sight until it is in the weapon's range, or to the middle; a tap on a
        /// ready skill's button (the ultimate, the basic skill, the cards) uses it on the closest
        /// enemy in its range (a card with no range once hurt); the weapon's button is held down
        /// with the aim joystick on the enemy while it is in range.
        /// </summary>
        private void Fight()
        {
            CharacterController character = _inputSystem.localCharacter;
            if (character == null || character.entityController.model.state.GetActive(EEntityState.Dead))
            {
                Release();
                _battleMenu.OnMoveJoystickPointerUp();
                return;
            }
            AttackModel attack = _inputSystem.localCharacterAttackModel;
            SightController sight = character.entityController.entityReferences.sightController;
            EntityController enemy = sight.sightSystem.GetClosestEnemy(sight.model, true, float.PositiveInfinity);
            Vector3 position = character.entityController.realEntityTransform.position;
            Vector3 toTarget = (enemy != null ? enemy.realEntityTransform.position : Vector3.zero) - position;
            toTarget.y = 0f;
            float range = attack.weaponSkill.GetRange();
            bool inRange = enemy != null && toTarget.magnitude <= range * 0.9f;
            HealthModel health = character.entityController.entityReferences.healthController.model;
            bool hurt = health.currentHpStat.GetCurrentValue() < health.maxHpStat.GetCurrentValue() * 0.6f;

            if (!attack.isCastingAttack)
            {
                foreach (BattleSkillWidget widget in new[] { _battleMenu.ultimateSkillWidget, _battleMenu.skillWidgets[0] }.Concat(_battleMenu.arsenalCardWidgets))
                {
                    SkillModel skill = widget.skillModel;
                    if (skill == null || !Ready(widget, attack) || !(skill.GetRange() > 0f ? enemy != null && toTarget.magnitude <= skill.GetRange() : hurt))
                    {
                        continue;
                    }
                    Release();
                    widget.OnButtonPointerDown(null);
                    widget.OnButtonPointerUp();
                    return;
                }
            }

            Vector3 move = inRange || toTarget.magnitude < 1f ? Vector3.zero : toTarget.normalized;
            if (!_gameController.moveJoystick.isSwiping)
            {
                _battleMenu.OnMoveJoystickPointerDown(null);
            }
            _gameController.moveJoystick.axis = new Vector2(move.x, move.z);

            if (inRange)
            {
                if (_held == null)
                {
                    _held = _battleMenu.weaponSkillWidget;
                    _held.OnButtonPointerDown(null);
                }
                _gameController.aimJoystick.axis = new Vector2(toTarget.x, toTarget.z).normalized;
            }
            else
            {
                Release();
            }
        }

        /// <summary>
        /// Whether the button shows its skill ready: off cooldown, a charge left, the ultimate
        /// charged.
        /// </summary>
        private bool Ready(BattleSkillWidget widget, AttackModel attack)
        {
            SkillModel skill = widget.skillModel;
            return widget.isInteractable && skill.cooldownLeft.Value <= 0f && (!skill.requiresCharges || skill.chargesLeft.Value > 0)
                && (widget != _battleMenu.ultimateSkillWidget || attack.ultimateChargeLeft.Value <= 0f);
        }

        /// <summary>
        /// Lifts the finger off the weapon's button.
        /// </summary>
        private void Release()
        {
            if (_held != null)
            {
                _held.OnButtonPointerUp();
                _held = null;
            }
        }

        private void Report(FinishBattleMenuModel finish)
        {
            CallBattleEnd reply = finish.callBattleEnd;
            Debug.Log("#battle# the battle is over: place " + _battleConfig.position + ", " + _battleConfig.kills + " kills, "
                + Mathf.FloorToInt(_battleConfig.damagePoints) + " damage, " + _battleConfig.stuns + " stuns");
            if (reply == null)
            {
                Debug.LogError("#battle# the server did not answer the battle's end");
                return;
            }
            hasReply = true;
            Debug.Log("#battle# the server's reply: position " + reply.position + ", elo " + reply.eloDelta.ToString("+0;-0;0")
                + ", xp " + reply.xpDelta + " (finish " + reply.finishXP + ", win " + reply.winXP + ", kills " + reply.killXP
                + ", damage " + reply.damageXP + ", time " + reply.timeXP + "), gold " + reply.goldEarned
                + ", chest " + (reply.victoryChest ?? "none"));
            int gold;
            _playerData.GetPlayer(_playerData.Players.First()).resources.TryGetValue("gold", out gold);
            var account = (CharacterDynamicModel)_playerData.GetMainCharacter();
            Debug.Log("#battle# the player's data: elo " + finish.previousElo + " -> " + reply.player.elo.Value + ", level " + (finish.previousLevel + 1)
                + " (xp " + finish.previousExperience + ") -> " + (account.level + 1) + " (xp " + account.xp + "), gold " + gold
                + (reply.prizes != null ? ", level-up prizes " + string.Join(", ", reply.prizes.Select(prize => prize.value + " " + prize.json)) : ""));
        }
    }
}
