using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// A battle on its map: InitializeBattle builds it (the game mode's spawn points, obstacles,
    /// pickups, death area, supply drops and, from the master client, the players' characters),
    /// StartBattle runs it, and once the local player's result is known the battle's end goes to
    /// the server and the reply is kept in finishBattleMenuModel for the finish screen. EndBattle
    /// takes it all down.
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

        public MapController mapController;
        public SmoothFollowing smoothFollow;

        private bool _isBattleEndSent;

        public float roundDuration { get; private set; }
        public bool isBattleInitialized { get; private set; }
        public bool isBattleRunning { get; private set; }

        /// <summary>
        /// What the finish screen shows, once the server answered the battle's end.
        /// </summary>
        public FinishBattleMenuModel finishBattleMenuModel { get; private set; }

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
            _serverBattleController.BattleEnd(OnBattleEndReply);
        }

        private void OnBattleEndReply(CallBattleEnd callBattleEnd)
        {
            finishBattleMenuModel = new FinishBattleMenuModel
            {
                localRoomPlayerModel = _lobbySystem.model.localPlayer,
                callBattleEnd = callBattleEnd,
                showResultAnimation = true
            };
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
