using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// A battle on its map: InitializeBattle builds it (the game mode's spawn points, obstacles,
    /// pickups, death area, supply drops and, from the master client, the players' characters),
    /// StartBattle runs it (the player's friends see it playing), and once the local player's
    /// result is known the battle's end goes to the server and the reply, kept in
    /// finishBattleMenuModel, is shown on the finish screen. EndBattle takes it all down.
    /// </summary>
    public class BattleController : MonoBehaviour
    {
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private SkillSystem _skillSystem;
        [Inject]
        private BuffSystem _buffSystem;
        [Inject]
        private MoveSystem _moveSystem;
        [Inject]
        private AttackSystem _attackSystem;
        [Inject]
        private HealthSystem _healthSystem;
        [Inject]
        private AISystem _aiSystem;
        [Inject]
        private AnimationSystem _animationSystem;
        [Inject]
        private SightSystem _sightSystem;
        [Inject]
        private HideSystem _hideSystem;
        [Inject]
        private ObstacleSystem _obstacleSystem;
        [Inject]
        private PowerUpSystem _powerUpSystem;
        [Inject]
        private DeathAreaSystem _deathAreaSystem;
        [Inject]
        private SupplyDropSystem _supplyDropSystem;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private NetworkSystem _networkSystem;
        [Inject]
        private MasterClientSystem _masterClientSystem;
        [Inject]
        private EntityHudSystem _entityHudSystem;
        [Inject]
        private OffScreenIndicatorSystem _offScreenIndicatorSystem;
        [Inject]
        private ServerBattleController _serverBattleController;
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;
        [Inject(Id = "localplayer")]
        private zaltanix.corebase.user.UserModel _userModel;
        [Inject]
        private zaltanix.ui.MenuProvider _menuProvider;
        [Inject]
        private zaltanix.ui.MenuController _menuController;
        [Inject]
        private zaltanix.core.game.chat.ChatController _chatController;

        public MapController mapController;
        public SmoothFollowing smoothFollow;

        private bool _isBattleEndSent;
        private FinishBattleMenuModel _before;

        public float roundDuration { get; private set; }
        public bool isBattleInitialized { get; private set; }
        public bool isBattleRunning { get; private set; }

        /// <summary>
        /// What the finish screen shows, once the server answered the battle's end.
        /// </summary>
        public FinishBattleMenuModel finishBattleMenuModel { get; private set; }

        /// <summary>
        /// A character for a menu's preview: its entity is made as a battle character's, of that
        /// team and player, at the origin; the caller places it.
        /// </summary>
        public CharacterController CreatePreviewCharacter(int teamId, CharacterModel characterModel, RoomPlayerModel roomPlayer)
        {
            int entityId = roomPlayer.nextEntityId++;
            characterModel.id = entityId;
            _characterSystem.AddModel(characterModel);
            EntityModel entityModel = _characterSystem.CreateCharacterEntityModel(entityId, characterModel, roomPlayer.roomPlayerId, teamId, true);
            _entitySystem.CreateEntity(entityId, entityModel, "CharacterEntity", Vector3.zero, Quaternion.identity);
            return characterModel.controller;
        }

        public void RemovePreviewCharacter(CharacterController characterController)
        {
            _entitySystem.RemoveEntity(characterController.model.entityModel);
        }

        public void InitializeBattle()
        {
            if (isBattleInitialized)
            {
                return;
            }
            isBattleInitialized = true;
            _isBattleEndSent = false;
            finishBattleMenuModel = null;
            mapController.SetCurrentGameModeId(_battleConfig.gameModeId);
            roundDuration = _battleConfig.gameMode.round_duration;

            _obstacleSystem.AddMapObstacles(mapController);
            _goalSystem.Enable(roundDuration);
            _powerUpSystem.Enable();
            _deathAreaSystem.Enable();
            _supplyDropSystem.Enable();
            if (PhotonNetwork.isMasterClient)
            {
                _lobbySystem.ServerCreateCharacterEntities();
            }
        }

        public void StartBattle()
        {
            isBattleRunning = true;
            _chatController.SetStatus((int)zaltanix.core.game.chat.ChatController.ChatStatus.PLAYING);
            _networkSystem.Enable();
            _masterClientSystem.Enable();
            _inputSystem.Enable();
            if (smoothFollow != null && _inputSystem.localCharacter != null)
            {
                EntityController local = _inputSystem.localCharacter.entityController;
                smoothFollow.targetToFollow = local.entityReferences.moveController.characterViewTransform;
                smoothFollow.entityToFollow = local.model;
                smoothFollow.TeleportToTarget();
            }
        }

        /// <summary>
        /// Called every frame while the battle runs: sends the battle's end once the local
        /// player's place is known.
        /// </summary>
        public void UpdateBattle()
        {
            if (_isBattleEndSent || !_goalSystem.isLocalFinished)
            {
                return;
            }
            _isBattleEndSent = true;
            _inputSystem.Disable();
            _aiSystem.DisableAll();
            var account = (CharacterDynamicModel)_gameDynamicModel.GetMainCharacter();
            _before = new FinishBattleMenuModel
            {
                previousLevel = account != null ? account.level : 0,
                previousExperience = account != null ? account.xp : 0,
                originalLevel = account != null ? account.level : 0,
                originalExperience = account != null ? account.xp : 0,
                previousElo = _userModel.elo.Value
            };
            _serverBattleController.BattleEnd(OnBattleEndReply);
        }

        /// <summary>
        /// The finish screen animates the account's experience from its level and experience
        /// before the battle (the "original" ones, and the "previous" ones it has shown so far)
        /// by the reply's experience; a victory's chest comes when a chest slot was free.
        /// </summary>
        private void OnBattleEndReply(CallBattleEnd callBattleEnd)
        {
            _before.localRoomPlayerModel = _lobbySystem.model.localPlayer;
            _before.callBattleEnd = callBattleEnd;
            _before.showResultAnimation = true;
            _before.thereAreFreeSlots = callBattleEnd.victoryChest != null;
            finishBattleMenuModel = _before;
            _menuProvider.GetMenu<FinishBattleMenu>("FinishBattleMenu", menu =>
            {
                menu.SetFinishBattleMenuModel(finishBattleMenuModel);
                _menuController.ShowMainMenu(menu);
            });
        }

        public void EndBattle()
        {
            if (!isBattleInitialized)
            {
                return;
            }
            isBattleInitialized = false;
            isBattleRunning = false;
            if (smoothFollow != null)
            {
                smoothFollow.ClearFollow();
            }
            _masterClientSystem.Disable();
            _inputSystem.Disable();
            _inputSystem.SetLocalCharacter(null);
            _offScreenIndicatorSystem.Clear();
            _skillSystem.Clear();
            _buffSystem.Clear();
            _entitySystem.Clear();
            _entityHudSystem.Clear();
            _networkSystem.Clear();
            _powerUpSystem.Clear();
            _supplyDropSystem.Clear();
            _deathAreaSystem.Clear();
            _hideSystem.Clear();
            _goalSystem.Clear();
        }
    }
}
