/*
 * Drives the in-game tutorial battle. StartTest configures a battle, connects the lobby, enters
 * scene index 2 and starts the battle, then places the player and plays a camera intro, after
 * which finishCallback runs. FinishTest ends the battle and enters another scene before calling
 * back. In between, outside code drives steps through public methods: move targets with a particle
 * arrow path, enemy waves, ultimate charging and input pausing. Most flows are coroutines on this
 * component, so StopAllCoroutines in Stop and the two move-location setters also cancels any intro
 * or spawn routine still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using zaltanix.kernel;
using zaltanix.killshow.actions;
using DoozyUI;
using Zenject;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace zaltanix.killshow
{
    public class IngameTutorialController : MonoBehaviour
    {
        [Inject]
        private RealtimeNetworkController realNetworkController;
        
        [Inject] 
        private Kernel _kernel;
        [Inject] 
        private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] 
        private GameDynamicModel _gameDynamicModel;
        [Inject]
        private RealtimeNetworkController _realtimeNetworkController;
        [Inject(Id = "localplayer")]
        private UserModel _userModel;
        [Inject]
        private CharacterWarehouse _characterWarehouse;
        
        [Inject]
        private MenuProvider menuProvider;
        
        [Inject]
        private GameController gameController;
        
        [Inject]
        private BattleConfig battleConfig;
        [Inject]
        private MatchmakingController matchmakingController;
        [Inject]
        private LobbySystem lobbySystem;
        [Inject]
        private BattleController battleController;
        [Inject]
        private EntitySystem entitySystem;
        [Inject]
        private InputSystem inputSystem;
        [Inject]
        private MenuController menuController;
        [Inject]
        private LobbySettings _lobbySettings;
        [Inject]
        private SupplyDropSystem _supplyDropSystem;

        /// <summary>
        /// Set by both StartTest and FinishTest, and each call replaces it. It is invoked at the
        /// end of CamInitGame, at once in InitTutorial when there is no local character, and at the
        /// end of EndBattle.
        /// </summary>
        private Action finishCallback;

        /// <summary>
        /// Created in InitTutorial. The move, particle and spawn methods all dereference it, so
        /// they need InitTutorial to have run first.
        /// </summary>
        private TutorialMapAssets tutorialMapAssets;

        private CharacterController player;
        
        /// <summary>
        /// Replaced by a new list on every SpawnEnemy call, so BotDead checks only the latest wave.
        /// </summary>
        private List<EntityController> bots;

        private Action moveCallback;
        /// <summary>
        /// Keeps UpdateMovePath looping. Both move-location setters set it, and EndMoveLocation
        /// clears it.
        /// </summary>
        private bool inMovePath;

        [Inject] 
        private ServerTimeController _serverTime;
        /// <summary>
        /// The point that the arrows face and that distances are measured to: moveTarget after
        /// SetMoveLocation, spawnBox after SetBoxMoveLocation.
        /// </summary>
        public Transform currentTarget;
        /// <summary>
        /// Number of passes between arrow lifetime refreshes in UpdateMovePath.
        /// </summary>
        public int UPDATE_ARROWS = 3;
        /// <summary>
        /// Distance in world units at or below which CheckDistance returns false, meaning the
        /// player has arrived.
        /// </summary>
        public float DISTANCE_MOVE = 0.7f;

        /// <summary>
        /// The start lifetime applied on the previous refresh. SetParticleLifeTime shifts live
        /// particles by the difference between this value and newLifetime.
        /// </summary>
        private float lastLifeTime;
        private float newLifetime;
        
        /// <summary>
        /// Unity does not serialize these fields, so code must assign them before use.
        /// timeIntroCamAnimation times both the camera intro and the enemy glide in SpawnRoutine.
        /// </summary>
        [NonSerialized] public float timeIntroCamAnimation;
        [NonSerialized] public float timeOutroCamAnimation;
        [NonSerialized] public float timeIntroPauseBetween;
        [NonSerialized] public float distanceIntro;
        [NonSerialized] public bool jumpIntro;

        private const string MINION_TEMPLATE_ID = "TutorialBot";
        /// <summary>
        /// Base id for spawned bots. SpawnRoutine adds createdEnemiesCount, which only ever grows,
        /// so ids stay distinct across waves: two waves of 3 use 10101010 to 10101012, then
        /// 10101013 to 10101015.
        /// </summary>
        private const int MINION_ENTITY_ID = 10101010;

        private int createdEnemiesCount = 0;

        private Action spawnCallback;

        /// <summary>
        /// Bots are created at this point and then moved onto their spawner points in the same
        /// frame, before SpawnRoutine first yields.
        /// </summary>
        private Vector3 spawnPosition = new Vector3(1000, 1000, 1000);

        /// <summary>
        /// Cancels every coroutine on this component, including the move path, camera intro, spawn
        /// and start or end flows. It leaves inMovePath unchanged.
        /// </summary>
        public void Stop()
        {
            StopAllCoroutines();
        }
        
        /// <summary>
        /// Pauses the input system and also ends any swipe already in progress on the move
        /// joystick. ResumeInput only resumes the system.
        /// </summary>
        public void StopInput()
        {
            inputSystem.Pause();
            var stickArea = inputSystem.moveJoystick;
            stickArea.StopSwipe();
        }

        public void ResumeInput()
        {
            inputSystem.Resume();
        }

        /// <summary>
        /// Clearing inMovePath ends UpdateMovePath on its next pass.
        /// </summary>
        public void EndMoveLocation()
        {
            inMovePath = false;
            tutorialMapAssets.EndMove();
        }

        /// <summary>
        /// StopAllCoroutines ensures that only one UpdateMovePath runs, but it also cancels any
        /// intro or spawn coroutine still active on this component.
        /// </summary>
        public void SetMoveLocation()
        {
            currentTarget = tutorialMapAssets.moveTarget;
            inMovePath = true;
            tutorialMapAssets.moveTargetFx.transform.position = tutorialMapAssets.moveTarget.position;
            tutorialMapAssets.StartMove(true);
            StopAllCoroutines();
            StartCoroutine(UpdateMovePath());
        }
        
        /// <summary>
        /// Works like SetMoveLocation, except that the target is spawnBox, a supply drop is created
        /// there, and StartMove receives false.
        /// </summary>
        public void SetBoxMoveLocation()
        {
            currentTarget = tutorialMapAssets.spawnBox;
            inMovePath = true;

            _supplyDropSystem.CreateSupplyDrop(currentTarget);
            
            tutorialMapAssets.StartMove(false);
            StopAllCoroutines();
            StartCoroutine(UpdateMovePath());
        }

        /// <summary>
        /// Refreshes the arrow lifetimes while inMovePath stays set. With UPDATE_ARROWS = 3, cont
        /// goes 0→1→2→3 over the first three passes, so the first refresh comes on the fourth pass
        /// and then every third pass after that.
        /// </summary>
        private IEnumerator UpdateMovePath()
        {
            int cont = 0;

            while (inMovePath)
            {
                if (cont >= UPDATE_ARROWS)
                {
                    cont = 0;
                    SetParticleLifeTime();
                }

                cont++;

                yield return null;
            }
        }

        IEnumerator CheckingDistance()
        {
            while (CheckDistance())
            {
                yield return null;
            }

            if(moveCallback != null)
            {
                moveCallback();
            }
        }

        /// <summary>
        /// The chest key is the position plus one, as text, so position 0 looks up chest "1".
        /// Returns true only when the player has that chest entry and the warehouse also finds its
        /// model.
        /// </summary>
        public bool CheckThereAreLoot(int _position)
        {
            ChestDynamicModel chestDynamicModel = _gameDynamicModel.GetPlayerChest((_position + 1).ToString());
            ChestModel chestModel = null; 
            if(chestDynamicModel != null) chestModel = _gameDynamicModel.chestWarehouse.Find(chestDynamicModel.id);

            return chestModel != null;
        }

        /// <summary>
        /// Returns true only when the chest exists, is marked as opening, and its finish time is
        /// still after the server time. For example, 30 s remaining gives true, while exactly 0 or
        /// a past time gives false.
        /// </summary>
        public bool CheckIsOpeningWithoutPay(int _position)
        {
            ChestDynamicModel chestDynamicModel = _gameDynamicModel.GetPlayerChest((_position + 1).ToString());
            ChestModel chestModel = null;
            
            if(chestDynamicModel != null) chestModel = _gameDynamicModel.chestWarehouse.Find(chestDynamicModel.id);
            if (chestModel == null) return false;
            DateTime local = _serverTime.GetServerTime();
            TimeSpan ts = chestModel.data.finishOpenTime - local;
            if (chestModel.data.isOpening && ts.TotalSeconds > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true while the player is still farther than DISTANCE_MOVE from currentTarget.
        /// For example, 1.0 away gives true, and 0.7 or less gives false.
        /// </summary>
        public bool CheckDistance()
        {
            if(Vector3.Distance(currentTarget.position, player.cachedTransform.position) > DISTANCE_MOVE)
            {
                return true;
            }
            return false;
        }

        public float GetCurrentDistance()
        {
            return Vector3.Distance(player.cachedTransform.position, currentTarget.position);
        }

        /// <summary>
        /// Called from UpdateMovePath. It needs both player and currentTarget to be set.
        /// </summary>
        public void SetParticleLifeTime()
        {
            float distanceTarget = GetCurrentDistance();

            lastLifeTime = newLifetime;
            // Lifetime scales linearly with the remaining distance. With lifeTimeParticle 2, a
            // reference distance of 10 and the player 5 away, the lifetime becomes 1.
            newLifetime = Mathf.Abs(distanceTarget * tutorialMapAssets.lifeTimeParticle / tutorialMapAssets.distance);

            // Turns the arrow root, which InitTutorial parented to the player view, to face the
            // target.
            tutorialMapAssets.pathRoot.LookAt(currentTarget);

            tutorialMapAssets.pathArrowsParticle.startLifetime = newLifetime;

            // The buffer is sized to maxParticles so that GetParticles can return every live
            // particle.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[tutorialMapAssets.pathArrowsParticle.maxParticles];
            int aliveCount = tutorialMapAssets.pathArrowsParticle.GetParticles(particles);

            for (int i = 0; i < aliveCount; i++)
            {
                // Moves each live particle by the same change as the start lifetime. Going from
                // 1.5 to 1 takes 0.5 s off each particle.
                particles[i].remainingLifetime += newLifetime - lastLifeTime;
            }

            tutorialMapAssets.pathArrowsParticle.SetParticles(particles, aliveCount);

        }

        /// <summary>
        /// Returns true when every bot in the latest wave is either in the Dead state or has no
        /// health model. An empty wave returns true, since 0 &gt;= 0. Requires SpawnEnemy to have
        /// run, because bots is created there.
        /// </summary>
        public bool BotDead()
        {
            int counter = 0;
            for (int i = 0; i < bots.Count; i++)
            {
                EntityController entity = bots[i];
                if (entity.healthController.model != null)
                {
                    if (entity.healthController.model.entityModel.state.GetActive(EEntityState.Dead))
                    {
                        counter++;
                    }
                }
                else
                {
                    counter++;
                }
            }

            return counter >= bots.Count;
        }

        /// <summary>
        /// Loads the TutorialMapAssets prefab from Resources at the origin and calls Init on it
        /// before anything else uses it.
        /// </summary>
        private void SetTutorialMapAssets()
        {
            var obj = (GameObject)GameObject.Instantiate(Resources.Load("TutorialMapAssets"), Vector3.zero, Quaternion.identity);
            tutorialMapAssets = obj.GetComponent<TutorialMapAssets>();
            tutorialMapAssets.Init();
        }

        private void InitTutorial()
        {
            
            SetTutorialMapAssets();

            if(inputSystem.localCharacter != null)
            {
                player = inputSystem.localCharacter;
                // The character view stays hidden until CamInitGame plays the intro effect, which
                // shows it again.
                player.entityController.meshController.viewContainer.SetActive(false);

                player.cachedTransform.position = tutorialMapAssets.spawnPlayer.position;
                player.cachedTransform.rotation = tutorialMapAssets.spawnPlayer.rotation;

                // The MoveController's view and rotation transforms are set as well, so that the
                // visible character starts at the spawn point along with the root transform.
                var controller = player.GetComponent<MoveController>();
                controller.characterViewTransform.position = tutorialMapAssets.spawnPlayer.position;
                controller.rotationTransform.rotation = tutorialMapAssets.spawnPlayer.rotation;

                // Parenting the arrow path root to the character view makes the arrows move with
                // the player.
                tutorialMapAssets.pathRoot.SetParent(controller.characterViewTransform);
                
                battleController.smoothFollow.TeleportToTarget();

                StartCoroutine(CamInitGame());
            }
            else
            {
                // With no local character, the intro is skipped and finishCallback runs at once.
                if(finishCallback != null)
                {
                    finishCallback();
                }
            }
        }

        private void PlayIntroFx()
        {
            var fx = (GameObject)GameObject.Instantiate(Resources.Load("FxTutorialIntro"), player.transform.position, Quaternion.identity);
            var ps = fx.GetComponent<ParticleSystem>();
            ps.Play();
        }

        /// <summary>
        /// Zooms the follow camera from its current distance to distanceIntro, then shows the
        /// player with an intro effect, waits timeIntroPauseBetween, and zooms back to the starting
        /// distance. Only then does it call finishCallback.
        /// </summary>
        private IEnumerator CamInitGame()
        {
            float startDistance = battleController.smoothFollow.distanceToTarget;
            float finalDistance = distanceIntro;
            float timeElapsed = 0;

            // INITIAL ZOOM
            if(!jumpIntro)
            {
                while (timeElapsed <= timeIntroCamAnimation)
                {
                    float t = timeElapsed / (timeIntroCamAnimation);
                    // An inverted cosine curve eases in, running t from 0 up to 1, so the camera
                    // starts at startDistance and moves toward finalDistance.
                    t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
                    battleController.smoothFollow.distanceToTarget = Mathf.Lerp(startDistance, finalDistance, t);

                    timeElapsed += Time.deltaTime;

                    yield return null;
                }
            }
            else 
            {
                // jumpIntro snaps to the intro distance but still waits the full intro time, so
                // the steps after it keep the same timing.
                battleController.smoothFollow.distanceToTarget = finalDistance;
                yield return new WaitForSeconds(timeIntroCamAnimation);
            }

            PlayIntroFx();

            player.entityController.meshController.viewContainer.SetActive(true);

            yield return new WaitForSeconds(timeIntroPauseBetween);

            // FINAL ZOOM
            finalDistance = startDistance;
            // The outro starts wherever the intro ended and returns to the distance from before
            // the intro. It uses a sine ease-out, which moves fast at first and slows near the
            // end.
            startDistance = battleController.smoothFollow.distanceToTarget;
            timeElapsed = 0;
            while (timeElapsed <= timeOutroCamAnimation)
            {
                float t = timeElapsed / (timeOutroCamAnimation);
                t = Mathf.Sin(t * Mathf.PI * 0.5f);
                battleController.smoothFollow.distanceToTarget = Mathf.Lerp(startDistance, finalDistance, t);

                timeElapsed += Time.deltaTime;

                yield return null;
            }

            if (finishCallback != null)
            {
                finishCallback();
            }
        }

        /// <summary>
        /// Writes _percent directly into the ultimate charge and into the cooldown of each skill
        /// from index 3 onward, and refills those skills' charges to their static maximum. Does
        /// nothing if InitTutorial found no player.
        /// </summary>
        public void ChargeUltimate(float _percent)
        {
            if(player != null)
            {
                AttackModel model = player.entityController.entityReferences.attackController.model;
                model.ultimateChargeLeft.Value = _percent;

                // Only skills at index 3 and above are changed; skills 0 to 2 keep their state.
                for(int i = 3; i < model.entityModel.skillModels.Length; i++)
                {
                    SkillModel skill = model.entityModel.skillModels[i];
                    skill.cooldownLeft.Value = _percent;
                    skill.chargesLeft.Value = skill.staticModel.charges;
                }
            }
        }

        /// <summary>
        /// Requires player to be set, which happens only when InitTutorial found a local character.
        /// </summary>
        public bool IsCastingAttack()
        {
            AttackModel model = player.entityController.entityReferences.attackController.model;

            return model.isCastingAttack;
        }

        /// <summary>
        /// Starts a new wave from the spawner of the given type and replaces both the bot list and
        /// spawnCallback. spawnCallback runs once the wave finishes gliding in.
        /// </summary>
        public void SpawnEnemy(float _life, int _quantity, TYPE_SPAWN_DRONES typeSpawn, Action _finishCallback)
        {
            spawnCallback = _finishCallback;

            bots = new List<EntityController>();
            
            var spawner = tutorialMapAssets.GetSpawners(typeSpawn);
            StartCoroutine(SpawnRoutine(spawner, _quantity, _life));
        }

        /// <summary>
        /// Creates _quantity minions with _life health, places each on its own spawn point, waits a
        /// frame, glides them along the path offset, and then calls spawnCallback.
        /// </summary>
        private IEnumerator SpawnRoutine(SpawnersTutorial spawner, int _quantity, float _life)
        {
            spawner.parent.position = spawner.startPath.position;
            for (int i = 0; i < _quantity; i++)
            {
                EntityModel entityModel = new EntityModel(_life, 10);
                entityModel.type = eEntityType.MINION;
                
                EntityController entityController = entitySystem.CreateEntity(MINION_ENTITY_ID + createdEnemiesCount,
                    entityModel, MINION_TEMPLATE_ID, spawnPosition, Quaternion.identity);
                entityController.SetAsOriginalMaterial();
                var fake = entityController.meshController;
                entityController.meshController = null;
                entityController.SetMeshController(fake);
                entityController.AddEntityHudWidget();
                entityController.ShowAsVisible();
                entityController.model.teamId = -1;
                bots.Add(entityController);
                createdEnemiesCount++;
            }

            for (int i = 0; i < bots.Count; i++)
            {
                // spawner.spawns needs at least _quantity entries, because bot i uses spawn point
                // i.
                Transform randomSpawn = spawner.spawns[i];
                EntityController entity = bots[i];
                var moveController = entity.entityReferences.moveController;
                moveController.cachedTransform.position = randomSpawn.position;
                moveController.cachedTransform.rotation = randomSpawn.rotation;
                moveController.characterViewTransform.position = randomSpawn.position;
                moveController.rotationTransform.rotation = randomSpawn.rotation;
            }

            yield return null;

            float timeElapsed = 0;

            // Vector3.Lerp clamps its factor to 0 through 1, and the factor here is elapsed
            // seconds. Each bot therefore reaches spawn + dir after one second: at 0.5 s it is
            // halfway. It then stays there until timeIntroCamAnimation runs out.
            while (timeElapsed <= timeIntroCamAnimation)
            {
                var initPos = spawner.startPath.position;
                var finalPos = spawner.endPath.position;

                // dir is recomputed on every pass from startPath to endPath.
                var dir = finalPos - initPos;
                for (int i = 0; i < bots.Count; i++)
                {
                    EntityController entity = bots[i];
                    Transform randomSpawn = spawner.spawns[i];

                    var moveController = entity.entityReferences.moveController;
                    var pos = Vector3.Lerp(randomSpawn.position, randomSpawn.position + dir, timeElapsed);
                    moveController.cachedTransform.position = pos;
                    moveController.characterViewTransform.position = pos;
                }

                timeElapsed += Time.deltaTime;

                yield return null;
            }
            
            if (spawnCallback != null)
            {
                spawnCallback();
            }
        }

        /// <summary>
        /// Stores the callback, switches to the "KillShow" quality level, marks the tutorial as
        /// running, prepares the battle menu, and runs DoStartTest on "ArenaMap" with the
        /// "tutorial" mode.
        /// </summary>
        public void StartTest(Action _finishCallback)
        {
            finishCallback = _finishCallback;

            UIUtil.SetQualityLevel("KillShow");

            lobbySystem.tutorialRunning = true;

            string sceneName = SceneManager.GetActiveScene().name;
            
            battleMenu.InitTutorial();

            StartCoroutine(DoStartTest("ArenaMap", "tutorial"));
        }

        /// <summary>
        /// Disconnects from matchmaking, clears the running flag, and restores the "KillShow_Menu"
        /// quality level before ending the battle in EndBattle.
        /// </summary>
        public void FinishTest(Action _finishCallback)
        {
            finishCallback = _finishCallback;
            matchmakingController.waitMatchamakingHandler.ForceDisconnect();

            lobbySystem.tutorialRunning = false;

            UIUtil.SetQualityLevel("KillShow_Menu");
            
            StartCoroutine(EndBattle());
        }

        private IEnumerator EndBattle()
        {
            battleController.EndBattle();

            var elements = UIManager.GetUiElements("EmptyLoadingScreen");
            var loadingScreen = elements[0].GetComponent<LoadingScreen>();

            int indexScene = SceneManager.GetSceneByName("Game").buildIndex;

            Debug.LogError($"CURRENT SCENE: {_kernel.currentScene.id}");
            indexScene = 1;

            _kernel.EnterScene(indexScene, null);

            // Waits until the kernel finishes the scene change before calling back.
            while (_kernel.changingMainScene) {				  				      
                yield return null;
            }

            if (finishCallback != null)
            {
                finishCallback();
            }
        }

        public BattleMenu battleMenu;
        /// <summary>
        /// Runs the whole battle start in order: configure battleConfig, connect to the lobby, wait
        /// for the connection and the Game scene, mark the player ready with a fixed character and
        /// two items, enter scene index 2, start the battle, and then call InitTutorial.
        /// </summary>
        public IEnumerator DoStartTest(string sceneName, string gameModeId)
        {
            this.battleConfig.Clear();
            this.battleConfig.sceneName = sceneName;
            this.battleConfig.gameModeId = gameModeId;
            this.battleConfig.gameMode = this._gameStaticModel.GetGameMode(this.battleConfig.gameModeId);
            this.battleConfig.waitTime = Time.realtimeSinceStartup;
            this.battleConfig.startMatchTime = Time.time;
            this.battleConfig.lobby = this._gameStaticModel.GetLobby(this._lobbySettings.IsTestMode());
            this.matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.ENTERING_ROOM;
            
            this.lobbySystem.Connect();
            
            
            RealtimeNetworkModel realtimeModel = _realtimeNetworkController.model;
            // Waits until the realtime network is connected, the current scene is "Game", and no
            // main scene change is in progress.
            while (!(realtimeModel.state == RealtimeNetworkModel.EState.Connected
                     && _kernel.currentScene.sceneName == "Game"
                     && !_kernel.changingMainScene))
            {
                yield return null;
            }
            
            
            // The lobby steps advance from LOBBY_READY through character selection to
            // CHARACTER_READY, and then the local room player is initialized.
            lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.LOBBY_READY);
            lobbySystem.SetPlayerCharacter("blaze", new [] {"explosive_grenade", "heal_small"});
            lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.CHARACTER_READY);
            lobbySystem.InitializeLocalRoomPlayer();
            
            var elements = UIManager.GetUiElements("SplashScreen");
            LoadingScreen loadingScreen = null;
            // loadingScreen stays null when no "SplashScreen" UI element exists, and EnterScene
            // receives that null.
            if(elements != null && elements.Count > 0)
                loadingScreen = elements[0].GetComponent<LoadingScreen>();

            int indexScene = 2;

            _kernel.EnterScene(indexScene, loadingScreen);

            while (_kernel.changingMainScene) {				  				      
                yield return null;
            }
            
            this.battleController.InitializeBattle();
            this.lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.MATCH_READY);
            this.matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.GAMEPLAY;
            this.battleController.StartBattle();
            
            // The battle menu is fetched asynchronously, and InitTutorial runs without waiting for
            // it.
            menuProvider.GetMenu<BattleMenu>("BattleMenu", (menu) => {
                menuController.ShowMainMenu(menu, true);        
            });
            
            gameController.uiBackground.SetActive(false);
            
            InitTutorial();
        }
    }
    
    
}
