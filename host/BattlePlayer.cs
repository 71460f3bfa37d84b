using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using zaltanix.killshow;
using CharacterController = zaltanix.killshow.CharacterController;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// Plays the local player's part in the battle's scene, through the calls its screens make
    /// (the play button, the lobby, character selection, the loading and battle screens) and the
    /// joysticks: it fights the closest enemy it sees with its weapon, or walks to the middle of
    /// the map. The battle's progress and end go to the log.
    /// </summary>
    public class BattlePlayer : MonoBehaviour
    {
        [Inject]
        private MatchmakingController _matchmakingController;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private MasterClientSystem _masterClientSystem;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private GameController _gameController;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject(Id = "localplayer")]
        private GameDynamicModel _playerData;

        /// <summary>
        /// The character and cards the player takes.
        /// </summary>
        public string characterId = "blaze";
        public string[] arsenal = { "explosive_grenade", "heal_small" };

        /// <summary>
        /// Whether it moves and shoots once the match started.
        /// </summary>
        public bool fights = true;

        public bool isMatchStarted { get; private set; }

        public bool isBattleOver { get; private set; }

        /// <summary>
        /// True once the server answered the battle's end.
        /// </summary>
        public bool hasReply { get; private set; }

        private readonly HashSet<RoomPlayerModel> _dead = new HashSet<RoomPlayerModel>();

        private void Start()
        {
            _lobbySystem.closeLobbyCallback = () => _lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.LOBBY_READY);
            _lobbySystem.startCharacterSelectionCallback = () =>
            {
                _lobbySystem.SetPlayerCharacter(characterId, arsenal);
                _lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.CHARACTER_READY);
            };
            _lobbySystem.loadMatchCallback = () =>
            {
                _lobbySystem.InitializeLocalRoomPlayer();
                _lobbySystem.SendCallBattleStart();
                _lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.MATCH_LOADED);
            };
            _lobbySystem.matchLoadedCallback = () => StartCoroutine(ReadyMatch());
            _lobbySystem.showMapCallback = () => _battleController.StartBattle();
            _lobbySystem.startMatchCallback = StartMatch;

            _matchmakingController.waitMatchamakingHandler.Connect();
            Debug.Log("#battle# looking for a " + _battleConfig.gameModeId + " battle");
        }

        private IEnumerator ReadyMatch()
        {
            while (_battleConfig.battleStartDataReceived == BattleConfig.eDataStatus.WAITING)
            {
                yield return null;
            }
            if (_battleConfig.battleStartDataReceived != BattleConfig.eDataStatus.SUCCESS)
            {
                Debug.LogError("#battle# the server did not start the battle");
                isBattleOver = true;
                yield break;
            }
            _battleController.InitializeBattle();
            _lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.MATCH_READY);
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
            _battleController.mapController.startMatchColliders.SetActive(false);
            if (_masterClientSystem.wasMasterClient)
            {
                _masterClientSystem.EnableAI();
            }
            isMatchStarted = true;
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
            if (isBattleOver || !_battleController.isBattleRunning)
            {
                return;
            }
            FinishBattleMenuModel finish = _battleController.finishBattleMenuModel;
            if (finish != null)
            {
                Report(finish);
                _battleController.EndBattle();
                _matchmakingController.waitMatchamakingHandler.Disconnect();
                isBattleOver = true;
                return;
            }
            ReportDeaths();
            if (fights)
            {
                Fight();
            }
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
        /// Walks toward the closest enemy in sight until it is in the weapon's range, and holds
        /// the weapon's aim on it; with none in sight, walks to the middle.
        /// </summary>
        private void Fight()
        {
            CharacterController character = _inputSystem.localCharacter;
            if (character == null || character.entityController.model.state.GetActive(EEntityState.Dead))
            {
                _gameController.moveJoystick.StopSwipe();
                _gameController.aimJoystick.StopSwipe();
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

            SkillModel basic = character.entityController.model.skillModels[(int)ESkillType.Basic];
            if (enemy != null && toTarget.magnitude <= basic.GetRange() && basic.cooldownLeft.Value <= 0f && !attack.isCastingAttack)
            {
                // A tap on the basic skill's button: it goes toward the closest enemy.
                basic.doAutoAim = true;
                attack.selectedSkill = basic;
                attack.aiModel.attackState = EAttackInputState.Tap;
                return;
            }

            Vector3 move = inRange || toTarget.magnitude < 1f ? Vector3.zero : toTarget.normalized;
            _gameController.moveJoystick.StartSwipe(null);
            _gameController.moveJoystick.axis = new Vector2(move.x, move.z);

            if (inRange)
            {
                attack.selectedSkill = attack.weaponSkill;
                _gameController.aimJoystick.StartSwipe(Vector3.zero, null);
                _gameController.aimJoystick.axis = new Vector2(toTarget.x, toTarget.z).normalized;
            }
            else if (_gameController.aimJoystick.isSwiping)
            {
                // Lifting the finger off the weapon's button.
                _gameController.aimJoystick.StopSwipe();
                attack.aiModel.attackState = EAttackInputState.Tap;
                attack.selectedSkill = null;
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
            Debug.Log("#battle# the player's data: elo " + finish.previousElo + " -> " + reply.player.elo.Value + ", level " + (finish.previousLevel + 1)
                + " (xp " + finish.previousExperience + ") -> " + (finish.originalLevel + 1) + " (xp " + finish.originalExperience + "), gold " + gold);
        }
    }
}
