/*
 * While a battle runs and isn't debug-paused, Update steps the battle systems in a fixed order.
 * FixedUpdate runs the skill system's fixed step, and LateUpdate refreshes HUD widgets, off-screen
 * indicators and camera follow after everything has moved. Photon room callbacks and app pause go
 * to the MasterClientSystem whatever the battle state.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The battle scene's root: its cameras, canvas and joysticks, and the loop that updates the
    /// battle's systems every frame while a battle runs (not while paused for debugging). It hands
    /// the room's events to the master client logic.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        [Inject]
        private BattleController _battleController;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private AISystem _aiSystem;
        [Inject]
        private PathfindingSystem _pathfindingSystem;
        [Inject]
        private AttackSystem _attackSystem;
        [Inject]
        private MoveSystem _moveSystem;
        [Inject]
        private SkillSystem _skillSystem;
        [Inject]
        private BuffSystem _buffSystem;
        [Inject]
        private AnimationSystem _animationSystem;
        [Inject]
        private HealthSystem _healthSystem;
        [Inject]
        private SightSystem _sightSystem;
        [Inject]
        private HideSystem _hideSystem;
        [Inject]
        private CoverSystem _coverSystem;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private DeathAreaSystem _deathAreaSystem;
        [Inject]
        private SupplyDropSystem _supplyDropSystem;
        [Inject]
        private PowerUpSystem _powerUpSystem;
        [Inject]
        private NetworkSystem _networkSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private EntityHudSystem _entityHudSystem;
        [Inject]
        private OffScreenIndicatorSystem _offScreenIndicatorSystem;
        [Inject]
        private MasterClientSystem _masterClientSystem;

        public Camera gameCamera;
        public Camera minimapCamera;
        public Camera previewCamera;
        public OpenGachaMenuCameraWidget openGachaMenuCameraWidget;
        public CharacterPreviewMenuCamerasWidget[] characterPreviewMenuCameraWidgets;
        public RectTransform battleCanvasRect;
        public Transform gameTransform;
        public Material grayUIMaterial;
        public GameObject uiBackground;
        public ETCJoystickWithArea moveJoystick;
        public ETCJoystickSwap aimJoystick;

        public bool isDebugPaused;

        /// <summary>
        /// One gate serves all three loops, so a debug pause freezes the simulation, the fixed
        /// skill step and the HUD refresh together.
        /// </summary>
        private bool isUpdating
        {
            get { return _battleController.isBattleRunning && !isDebugPaused; }
        }

        private void Update()
        {
            if (!isUpdating)
            {
                return;
            }
            // The systems run in this fixed order each frame, so each one reads what the systems
            // above it wrote this frame; reordering changes which frame's data a system sees.
            _inputSystem.UpdateSystem();
            _aiSystem.UpdateSystem();
            _pathfindingSystem.UpdateSystem();
            _attackSystem.UpdateSystem();
            _moveSystem.UpdateSystem();
            // Skill and buff cooldowns advance before BuffSystem and SkillSystem update, so both
            // updates see this frame's cooldowns.
            _skillSystem.UpdateCooldowns();
            _buffSystem.UpdateCooldowns();
            _buffSystem.UpdateSystem();
            _skillSystem.UpdateSystem();
            _animationSystem.UpdateSystem();
            _healthSystem.UpdateSystem();
            _sightSystem.UpdateSystem();
            _hideSystem.UpdateSystem();
            // Cover and death area run after movement and health, so cover is found and zone
            // damage dealt at this frame's positions, and zone damage lands after HealthSystem has
            // already run for the frame.
            _coverSystem.UpdateSystem();
            _goalSystem.UpdateSystem();
            _deathAreaSystem.UpdateSystem();
            _supplyDropSystem.UpdateSystem();
            _powerUpSystem.UpdateSystem();
            _networkSystem.UpdateSystem();
            // Data is sent only after every simulation step of the frame; the entity system and
            // the battle update run after that.
            _networkSystem.SendData();
            _entitySystem.UpdateSystem();
            _battleController.UpdateBattle();
        }

        private void FixedUpdate()
        {
            if (isUpdating)
            {
                _skillSystem.FixedUpdateSystem();
            }
        }

        private void LateUpdate()
        {
            if (!isUpdating)
            {
                return;
            }
            _entityHudSystem.UpdateSystem();
            _offScreenIndicatorSystem.UpdateSystem();
            // The camera refresh is skipped when there is no smoothFollow; running it in
            // LateUpdate lets the camera follow positions set during Update.
            if (_battleController.smoothFollow != null)
            {
                _battleController.smoothFollow.Refresh();
            }
        }

        /// <summary>
        /// Unlike the private Photon callbacks below, this one is public; all of them forward even
        /// when no battle is running.
        /// </summary>
        public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            _masterClientSystem.MasterClientSwitched(newMasterClient);
        }

        private void OnPhotonPlayerConnected(PhotonPlayer player)
        {
            _masterClientSystem.PhotonPlayerConnected(player);
        }

        private void OnPhotonPlayerDisconnected(PhotonPlayer player)
        {
            _masterClientSystem.PhotonPlayerDisconnected(player);
        }

        private void OnApplicationPause(bool paused)
        {
            _masterClientSystem.ApplicationPause(paused);
        }
    }
}
