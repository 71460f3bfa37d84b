using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using BehaviorDesigner.Runtime;
using DoozyUI;
using FMODUnity;
using zaltanix.killshow;
using Zenject;
using zaltanix.corebase.user;
using zaltanix.ui;
using Object = UnityEngine.Object;
using CharacterController = zaltanix.killshow.CharacterController;

namespace Zaltanix.Host
{
    /// <summary>
    /// The battle's scene, built in code: the objects the scene file would hold (the game and
    /// battle controllers, the room objects, the pools, the loading screen, the preview cameras, the
    /// map of the Team2v2v2 and test modes with its spawn points and obstacles) and the prefabs the battle takes from Resources (the
    /// character entity, its look with the actions it plays, projectiles, effects, aim widgets,
    /// pickups, supply drops and HUD widgets). Nothing is drawn, so the looks have no meshes.
    /// </summary>
    public static class BattleScene
    {
        public const string GameModeId = "Team2v2v2";

        /// <summary>
        /// Seconds of battle the run may take before it gives up.
        /// </summary>
        public const float MaxBattleTime = 300f;

        /// <summary>
        /// From the start: boots, goes into a match the first commit's way, plays the battle to its
        /// end and goes through the screens after it back to the game's scene. The log shows how it
        /// went; the exit code is 0 once the server answered the battle's end and the player is
        /// back.
        /// </summary>
        public static int Run()
        {
            BattlePlayer player = Start();
            if (player == null)
            {
                return 1;
            }
            if (!Play(() => player.isBattleOver, MaxBattleTime))
            {
                Console.WriteLine("#host# the battle did not end");
            }
            else if (!Play(() => player.isBackInLobby, 60f))
            {
                Console.WriteLine("#host# the screens after the battle did not take the player back");
            }
            return player.hasReply && player.isBackInLobby ? 0 : 1;
        }

        /// <summary>
        /// Boots and takes the first commit's TestController's way into a match of the game mode
        /// (the kernel enters the game's scene, the matchmaking popup, the lobby's enter button,
        /// the first character and its select button, the loading screen); the player plays its
        /// part in the game's scene once it is there. Null when the boot does not complete.
        /// </summary>
        public static BattlePlayer Start(string gameModeId = GameModeId)
        {
            if (!Boot())
            {
                return null;
            }
            TestController test = Test();
            test.StartCoroutine(test.DoStartTest("ArenaMap", gameModeId, true));
            if (!Play(() => Object.FindObjectOfType<BattleInstaller>() != null, 10f))
            {
                Console.WriteLine("#host# the game's scene was not entered");
                return null;
            }
            var player = new GameObject("BattlePlayer").AddComponent<BattlePlayer>();
            Object.FindObjectOfType<BattleInstaller>().GetComponent<SceneContext>().Container.InjectGameObject(player.gameObject);
            return player;
        }

        /// <summary>
        /// Boots (false when the boot does not complete); the player has a nick, and the game's
        /// scene is built once the kernel enters it.
        /// </summary>
        public static bool Boot()
        {
            var boot = Scenes.Boot();
            if (!Loop.RunUntil(() => boot.bootCompleted, 60f))
            {
                Console.WriteLine("#host# boot did not complete");
                return false;
            }
            Nick();
            LobbyScene.BuildWhenEntered();
            return true;
        }

        /// <summary>
        /// A new player (a guest) first chooses its nick in the nick popup, as the game asks it to
        /// before it plays: it types one and presses the popup's accept button.
        /// </summary>
        private static void Nick()
        {
            UserModel user = ProjectContext.Instance.Container.Resolve<UserModel>("localplayer");
            if (user.nick.Value == UIUtil.GUEST_NICK)
            {
                var popup = Object.FindObjectOfType<MenuProvider>().GetMenuNow<NickPopup>("NickPopup");
                popup.Show();
                popup.inputField.text = "player" + user.id_user;
                Press(popup, "OnAcceptButtonClick");
                Play(() => user.nick.Value != UIUtil.GUEST_NICK, 10f);
            }
        }

        /// <summary>
        /// A press on the button that calls the script's handler.
        /// </summary>
        public static void Press(MonoBehaviour script, string handler)
        {
            script.GetComponentsInChildren<PersistentCall>(true).First(call => call.target == script && call.handler == handler).button.onClick.Invoke();
        }

        /// <summary>
        /// The battle scene's TestController, as the scene keeps it: it starts when told to.
        /// </summary>
        public static TestController Test()
        {
            var go = new GameObject("TestController");
            go.SetActive(false);
            var test = go.AddComponent<TestController>();
            test.shouldAutoStart = false;
            go.SetActive(true);
            return test;
        }

        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Plays frames of a thirtieth of a second, as fast as they go, until the condition holds
        /// (true) or that many seconds of battle passed (false).
        /// </summary>
        public static bool Play(Func<bool> until, float seconds)
        {
            for (float time = 0f; !until(); time += FrameTime)
            {
                if (time >= seconds)
                {
                    return false;
                }
                PlayerLoop.RunFrame(FrameTime);
            }
            return true;
        }

        public static int CharactersLayer
        {
            get { return LayerMask.NameToLayer("Characters"); }
        }

        /// <summary>
        /// The scene's objects and its context, with the battle's installer; the caller runs the
        /// context once it added what it needs.
        /// </summary>
        public static SceneContext Build()
        {
            RegisterPrefabs();

            var gameController = new GameObject("GameController").AddComponent<GameController>();
            gameController.gameTransform = Child(gameController, "Game").transform;
            gameController.gameCamera = Child(gameController, "GameCamera").AddComponent<Camera>();
            gameController.gameCamera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
            gameController.minimapCamera = Child(gameController, "MinimapCamera").AddComponent<Camera>();
            var canvas = Child(gameController, "BattleCanvas").AddComponent<Canvas>();
            gameController.battleCanvasRect = canvas.GetComponent<RectTransform>();
            gameController.battleCanvasRect.sizeDelta = new Vector2(1280f, 720f);
            gameController.uiBackground = Child(gameController, "UIBackground");
            gameController.uiBackground.AddComponent<RectTransform>();
            gameController.uiBackground.AddComponent<Image>();
            gameController.grayUIMaterial = new Material((Shader)null) { name = "GrayUI" };
            gameController.moveJoystick = Child(gameController, "MoveJoystick").AddComponent<ETCJoystickWithArea>();
            gameController.aimJoystick = Child(gameController, "AimJoystick").AddComponent<ETCJoystickSwap>();
            // Its frame, which the battle's menu colours by what the aim does.
            gameController.aimJoystick.gameObject.AddComponent<Image>();

            new GameObject("GameObjectPool").AddComponent<GameObjectPool>();
            gameController.openGachaMenuCameraWidget = Prefabs.Build<OpenGachaMenuCameraWidget>("OpenGachaMenuCamera");
            gameController.openGachaMenuCameraWidget.transform.SetParent(gameController.transform, false);
            gameController.characterPreviewMenuCameraWidgets = new[] { CharacterPreviewCameras(gameController) };
            LoadingScreens(gameController);
            // The UI's event system, as a scene with UI holds one (EventSystem.current).
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            var widgetPool = new GameObject("WidgetPool").AddComponent<WidgetPool>();
            widgetPool.canvas = gameController.battleCanvasRect;

            var battleController = new GameObject("BattleController").AddComponent<BattleController>();
            battleController.mapController = BuildMap();
            // The game camera follows the local character.
            battleController.smoothFollow = gameController.gameCamera.gameObject.AddComponent<SmoothFollowing>();
            battleController.smoothFollow.targetToMove = gameController.gameCamera.transform;
            battleController.smoothFollow.distanceToTarget = 15f;
            battleController.smoothFollow.smoothTime = 0.2f;

            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            var installer = context.gameObject.AddComponent<BattleInstaller>();
            installer.gameController = gameController;
            installer.battleController = battleController;
            installer.serverBattleController = WithView<ServerBattleController>("ServerBattleController");
            installer.lobbySystem = WithView<LobbySystem>("LobbySystem");
            installer.masterClientSystem = WithView<MasterClientSystem>("MasterClientSystem");
            installer.matchmakingController = new GameObject("MatchmakingController").AddComponent<MatchmakingController>();
            installer.matchmakingController.gameModeId = GameModeId;
            context.Installers.Add(installer);
            var ui = context.gameObject.AddComponent<UIInstaller>();
            Scenes.UI(ui);
            context.Installers.Add(ui);
            return context;
        }

        /// <summary>
        /// The cameras that show a character in the menus' previews: one per character of the game, hidden until a menu shows them.
        /// </summary>
        private static CharacterPreviewMenuCamerasWidget CharacterPreviewCameras(GameController gameController)
        {
            GameObject go = Child(gameController, "CharacterPreviewMenuCameras");
            var cameras = go.AddComponent<CharacterPreviewMenuCamerasWidget>();
            var characters = new List<CharacterPreviewCameraWidget>();
            foreach (string templateId in ProjectContext.Instance.Container.Resolve<GameStaticModel>().characters.Keys)
            {
                var camera = Prefabs.Build<CharacterPreviewCameraWidget>(templateId + "PreviewCamera");
                camera.transform.SetParent(go.transform, false);
                camera.characterTemplateId = templateId;
                characters.Add(camera);
            }
            cameras.cameraWidgets = characters.ToArray();
            cameras.Hide();
            return cameras;
        }

        /// <summary>
        /// The screens shown while the kernel changes the main scene, hidden: the battle's, which
        /// shows the battle's loading menu as it shows, and the plain one of the tutorial's end.
        /// </summary>
        private static void LoadingScreens(GameController gameController)
        {
            GameObject go = Child(gameController, "BattleLoadingScreen");
            var element = go.AddComponent<UIElement>();
            element.elementName = "BattleLoadingScreen";
            element.onInAnimationsStart.AddListener(go.AddComponent<BattleLoadingScreen>().OnBattleInAnimationStart);
            element.Hide();

            GameObject empty = Child(gameController, "EmptyLoadingScreen");
            empty.AddComponent<zaltanix.corebase.LoadingScreen>();
            var emptyElement = empty.AddComponent<UIElement>();
            emptyElement.elementName = "EmptyLoadingScreen";
            emptyElement.Hide();
        }

        private static T WithView<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<PhotonView>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A square arena of 40 by 40: the three teams start on a circle around the middle, the
        /// safe circle closes on the middle, and a wall, a crate and a bush stand between them.
        /// </summary>
        private static MapController BuildMap()
        {
            var map = new GameObject("Map").AddComponent<MapController>();
            map.mapObject = map.gameObject;
            map.navMeshOrigin = new Vector3(-20f, 0f, -20f);
            map.navMeshNodes = new Vector2(40f, 40f);
            map.deathAreaTransform = Child(map, "DeathArea").transform;
            map.deathAreaTarget = Child(map, "DeathAreaTarget").transform;
            map.deathAreaFxTransform = Child(map, "DeathAreaFx").transform;
            map.startMatchColliders = Child(map, "StartMatchColliders");

            var teamSpawns = new TeamSpawnsModel[3];
            for (int team = 0; team < teamSpawns.Length; team++)
            {
                Quaternion facing = Quaternion.Euler(0f, team * 120f + 180f, 0f);
                Vector3 center = Quaternion.Euler(0f, team * 120f, 0f) * new Vector3(0f, 0f, 12f);
                teamSpawns[team] = new TeamSpawnsModel
                {
                    spawns = new[]
                    {
                        Point(map, "Team" + team + "Spawn0", center - facing * Vector3.right, facing),
                        Point(map, "Team" + team + "Spawn1", center + facing * Vector3.right, facing)
                    },
                    respawn = Point(map, "Team" + team + "Respawn", center, facing)
                };
            }
            map.gameModes = new[]
            {
                new MapGameModeModel
                {
                    gameModeId = GameModeId,
                    teamSpawns = teamSpawns,
                    healthSpawns = new[] { Point(map, "Health", new Vector3(0f, 0f, 5f), Quaternion.identity) },
                    speedSpawns = new[] { Point(map, "Speed", new Vector3(-5f, 0f, -3f), Quaternion.identity) },
                    ultimateSpawns = new[] { Point(map, "Ultimate", new Vector3(5f, 0f, -3f), Quaternion.identity) },
                    supplyDropSpawns = new[] { Point(map, "SupplyDrop", Vector3.zero, Quaternion.identity) },
                    deathAreaCenters = new[] { Point(map, "DeathAreaCenter", Vector3.zero, Quaternion.identity) }
                },
                // The test mode that the preview plays: one player, at the first team's spawn.
                new MapGameModeModel
                {
                    gameModeId = "test", teamSpawns = new[] { teamSpawns[0] }, healthSpawns = new Transform[0], speedSpawns = new Transform[0],
                    ultimateSpawns = new Transform[0], supplyDropSpawns = new Transform[0], deathAreaCenters = new Transform[0]
                }
            };
            map.terrainObstacles = new[]
            {
                Obstacle(map, "wall", "Obstacles", new Vector3(0f, 1f, -8f), new Vector3(4f, 2f, 1f)),
                Obstacle(map, "crate", "Obstacles", new Vector3(-7f, 0.5f, 4f), new Vector3(2f, 1f, 2f)),
                Obstacle(map, "bush", "Jungle", new Vector3(7f, 0.5f, 4f), new Vector3(3f, 1f, 3f))
            };
            return map;
        }

        private static ObstacleController Obstacle(Component map, string templateId, string layer, Vector3 position, Vector3 size)
        {
            GameObject go = Child(map, "Obstacle_" + templateId);
            go.layer = LayerMask.NameToLayer(layer);
            go.transform.position = position;
            var collider = go.AddComponent<BoxCollider>();
            collider.size = size;
            var references = go.AddComponent<EntityReferences>();
            var entity = go.AddComponent<EntityController>();
            var health = go.AddComponent<HealthController>();
            var obstacle = go.AddComponent<ObstacleController>();
            go.AddComponent<PhotonView>();
            health.references = references;
            obstacle.templateId = templateId;
            obstacle.entityController = entity;
            references.collider = collider;
            references.entityObject = go;
            references.entityController = entity;
            references.healthController = health;
            references.obstacleController = obstacle;
            entity.collider = collider;
            entity.entityReferences = references;
            entity.rootTransform = go.transform;
            entity.rotationTransform = go.transform;
            entity.realEntityTransform = go.transform;
            return obstacle;
        }

        private static Transform Point(Component parent, string name, Vector3 position, Quaternion rotation)
        {
            Transform point = Child(parent, name).transform;
            point.SetPositionAndRotation(position, rotation);
            return point;
        }

        private static GameObject Child(Component parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static void Register(GameObject prefab)
        {
            Engine.RegisterResource(prefab.name, prefab);
        }

        private static void RegisterPrefabs()
        {
            Register(CharacterEntity());
            Register(CharacterView("BlazeView"));
            Register(Projectile("RevolverBullet", 0.5f));
            Register(GrenadeProjectile());
            Register(AimCircle("GrenadeAimWidget"));
            // The data's effects, and those the skills' code names.
            foreach (string fx in new[] { "FX_Hit", "FX_Heal", "FX_Speed", "FX_Ultimate", "FX_DamageBuff", "FX_HyperionUltimateCharge", "FX_HyperionSpawnBullet",
                "FX_HyperionImpactBullet", "FX_DuskUltimateFrenzy", "FX_DuskBerserkerIdle", "FX_DuskImpactBullet", "FX_AlikaSplashWaterAttack" })
            {
                var effect = new GameObject(fx);
                effect.AddComponent<ParticleSystem>();
                Register(effect);
            }
            var activity = new GameObject("FX_ActivityEnemy");
            activity.AddComponent<PooledParticle>().effect = activity.AddComponent<ParticleSystem>();
            Register(activity);
            Register(Projectile("HyperionUltimateFakeBullet", 0.5f));
            Register(AimCircle("HyperionUltimateAreaAimWidget"));
            Register(new GameObject("FX_TrailAlika", typeof(TrailRenderer)));
            Register(new GameObject("BoxTriggerStay", typeof(BoxCollider), typeof(PhysicsTriggerStay)));
            Register(PowerUp<HealthPowerUpController>("HealthPowerUp"));
            Register(PowerUp<SpeedPowerUpController>("SpeedPowerUp"));
            Register(PowerUp<UltimatePowerUpController>("UltimatePowerUp"));
            Register(SupplyDrop());
            Register(EntityHud());
            Register(OffScreenIndicator());
            // The chests' looks: the data's chest view and the one the shop's character offer names.
            foreach (string chest in new[] { "Loot_Box", "Loot_Box_Quantico" })
            {
                Register(new GameObject(chest, typeof(Animator)));
            }
        }

        /// <summary>
        /// A character of the battle: a capsule on the Characters layer that carries every part of
        /// the entity, its character (on a child, as the look hangs from there, with the movement
        /// and the animation beside it, where the tutorial and the preview find them) and a bot's
        /// behaviour tree.
        /// </summary>
        private static GameObject CharacterEntity()
        {
            var go = new GameObject("CharacterEntity") { layer = CharactersLayer };
            var references = go.AddComponent<EntityReferences>();
            var entity = go.AddComponent<EntityController>();
            go.AddComponent<PhotonView>();
            var capsule = go.AddComponent<UnityEngine.CharacterController>();
            capsule.center = new Vector3(0f, 1f, 0f);
            GameObject view = Child(go.transform, "View");
            GameObject characterGo = Child(go.transform, "Character");

            var move = characterGo.AddComponent<MoveController>();
            move.character = capsule;
            move.characterViewTransform = view.transform;
            move.rotationTransform = view.transform;
            move.directionMesh = Child(go.transform, "Direction").AddComponent<SpriteRenderer>();

            var ai = go.AddComponent<AIController>();
            ai.behaviorTree = go.AddComponent<BehaviorTree>();
            ai.entityController = entity;
            go.AddComponent<BotBehaviour>();

            var health = go.AddComponent<HealthController>();
            health.references = references;
            var attack = go.AddComponent<AttackController>();
            var sight = go.AddComponent<SightController>();
            var followPath = go.AddComponent<FollowPathController>();
            var animation = characterGo.AddComponent<AnimationController>();
            var cover = go.AddComponent<CoverController>();
            cover.entityController = entity;

            var observer = go.AddComponent<CharacterObserver>();
            observer.entityController = entity;
            observer.moveController = move;
            observer.healthController = health;
            observer.aiController = ai;

            var characterReferences = characterGo.AddComponent<EntityReferences>();
            characterReferences.entityController = entity;
            characterReferences.animationController = animation;
            var character = characterGo.AddComponent<CharacterController>();
            character.photonView = go.GetComponent<PhotonView>();
            character.FMODListener = Child(characterGo.transform, "Listener").AddComponent<StudioListener>();
            character.FMODListener.gameObject.SetActive(false);

            references.collider = capsule;
            references.entityObject = go;
            references.entityController = entity;
            references.moveController = move;
            references.attackController = attack;
            references.healthController = health;
            references.animationController = animation;
            references.coverController = cover;
            references.characterObserver = observer;
            references.aiController = ai;
            references.sightController = sight;
            references.characterController = character;
            references.followPathController = followPath;

            entity.collider = capsule;
            entity.entityReferences = references;
            entity.entityObserver = observer;
            entity.minimapIcon = Child(go.transform, "MinimapIcon").AddComponent<Image>();
            entity.rootTransform = go.transform;
            entity.rotationTransform = view.transform;
            entity.realEntityTransform = go.transform;
            return go;
        }

        /// <summary>
        /// A character's look: where its shots leave from and where its HUD hangs, and the actions
        /// it plays, with the time of each action's hit (when a skill acts) and end.
        /// </summary>
        private static GameObject CharacterView(string name)
        {
            var go = new GameObject(name);
            var mesh = go.AddComponent<MeshController>();
            mesh.animator = go.AddComponent<Animator>();
            mesh.animationTrigger = go.AddComponent<AnimationTrigger>();
            mesh.meshActionController = go.AddComponent<MeshActionController>();
            mesh.entityHudTransform = Point(go.transform, "Hud", new Vector3(0f, 2.5f, 0f), Quaternion.identity);
            mesh.viewContainer = Child(go.transform, "Model");
            mesh.renderers = new Renderer[] { mesh.viewContainer.AddComponent<MeshRenderer>() };
            Transform muzzle = Point(go.transform, "Muzzle", new Vector3(0f, 1f, 0.6f), Quaternion.identity);
            // The ultimate's shot goes up.
            Transform up = Point(go.transform, "UltimateMuzzle", new Vector3(0f, 1f, 0.6f), Quaternion.Euler(-90f, 0f, 0f));

            mesh.meshActionController.actions = new[]
            {
                Action(ActionModel.eType.Idle, null, 0f, 0f, null),
                Action(ActionModel.eType.Weapon, "Shoot", 0.05f, 0.25f, muzzle, "RevolverBullet"),
                Action(ActionModel.eType.BasicSkill, "Basic", 0.15f, 0.4f, muzzle, "RevolverBullet"),
                // The ultimate shoots once its aim delay (0.5 s in the data) has passed after the hit.
                Action(ActionModel.eType.Ultimate, "Ultimate", 0.2f, 0.8f, up, "RevolverBullet"),
                Action(ActionModel.eType.UseArsenal, "Throw", 0.15f, 0.4f, muzzle, "RevolverBullet"),
                Action(ActionModel.eType.Dead, "Die", 0f, 0f, null)
            };
            return go;
        }

        private static ActionModel Action(ActionModel.eType type, string trigger, float hitTime, float endTime, Transform spawn, string projectileName = null)
        {
            bool acts = spawn != null;
            return new ActionModel
            {
                type = type,
                animationTrigger = trigger,
                audioEvents = new AudioEventModel[0],
                endEvents = acts ? new[] { new EndEventModel { startTime = endTime } } : new EndEventModel[0],
                functionEvents = new FunctionEventModel[0],
                fxEvents = new FxEventModel[0],
                gameObjectEvents = new GameObjectEventModel[0],
                hitEvents = acts ? new[] { new HitEventModel { startTime = hitTime, spawnTransform = spawn, projectileName = projectileName } } : new HitEventModel[0],
                materialEvents = new MaterialEventModel[0],
                transformEvents = new TransformEventModel[0]
            };
        }

        private static GameObject Projectile(string name, float size)
        {
            var go = new GameObject(name);
            var view = go.AddComponent<ProjectileView>();
            view.trailRenderers = new TrailRenderer[0];
            view.trailFx = new ParticleSystem[0];
            view.hitFxName = "FX_Hit";
            view.hitFxOriginalSize = 1f;
            go.AddComponent<PhysicsTrigger>();
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(size, size, size);
            return go;
        }

        private static GameObject GrenadeProjectile()
        {
            GameObject go = Projectile("GrenadeProjectile", 0.3f);
            go.GetComponent<BoxCollider>().enabled = false;
            var visual = go.AddComponent<ProjectileVisual>();
            visual.view = go.GetComponent<ProjectileView>();
            visual.moreObjects = new List<ProjectileVisual.ParabolicObject>();
            return go;
        }

        private static GameObject AimCircle(string name)
        {
            var go = new GameObject(name);
            var aim = go.AddComponent<AimCircleWidget>();
            aim.widget = go.transform;
            aim.meshRenderers = new[] { go.AddComponent<MeshRenderer>() };
            return go;
        }

        private static GameObject PowerUp<T>(string name) where T : PowerUpController
        {
            var go = new GameObject(name);
            var powerUp = go.AddComponent<T>();
            powerUp.boxCollider = go.AddComponent<BoxCollider>();
            powerUp.boxCollider.isTrigger = true;
            powerUp.boxCollider.size = new Vector3(1f, 2f, 1f);
            powerUp.viewParticle = go.AddComponent<ParticleSystem>();
            return go;
        }

        private static GameObject SupplyDrop()
        {
            var go = new GameObject("SupplyDrop");
            var drop = go.AddComponent<SupplyDropController>();
            drop.boxCollider = go.AddComponent<BoxCollider>();
            drop.boxCollider.isTrigger = true;
            drop.boxCollider.size = new Vector3(1.5f, 2f, 1.5f);
            drop.targetTexture = Child(go.transform, "Target").transform;
            drop.model = Child(go.transform, "Crate");
            return go;
        }

        /// <summary>
        /// The bar over a character: name, level, kills, HP and ammo.
        /// </summary>
        private static GameObject EntityHud()
        {
            var go = new GameObject("EntityHudWidget");
            go.AddComponent<RectTransform>();
            var hud = go.AddComponent<EntityHudWidget>();
            hud.nameLabel = UiChild(go.transform, "Name").AddComponent<Text>();
            hud.levelFrame = UiChild(go.transform, "LevelFrame").AddComponent<Image>();
            hud.levelLabel = UiChild(go.transform, "Level").AddComponent<TextMeshProUGUI>();
            hud.killsLabel = UiChild(go.transform, "Kills").AddComponent<TextMeshProUGUI>();

            var healthBar = UiChild(go.transform, "HealthBar").AddComponent<HealthBar>();
            healthBar.sliderContainer = healthBar.gameObject.AddComponent<RectTransform>();
            healthBar.healthSlider = UiChild(healthBar.transform, "Health").AddComponent<Slider>();
            healthBar.armorSlider = UiChild(healthBar.transform, "Armor").AddComponent<Slider>();
            healthBar.shieldSlider = UiChild(healthBar.transform, "Shield").AddComponent<Slider>();
            healthBar.coverIcon = UiChild(healthBar.transform, "Cover");
            healthBar.healthImage = UiChild(healthBar.transform, "HealthFill").AddComponent<Image>();
            hud.healthBar = healthBar;

            var ammoBar = UiChild(go.transform, "AmmoBar").AddComponent<AmmoBar>();
            ammoBar.ammoSlidersLayout = ammoBar.gameObject.AddComponent<RectTransform>();
            ammoBar.ammoSliders = new Slider[8];
            for (int i = 0; i < ammoBar.ammoSliders.Length; i++)
            {
                ammoBar.ammoSliders[i] = UiChild(ammoBar.transform, "Ammo" + i).AddComponent<Slider>();
            }
            hud.ammoBar = ammoBar;

            var labels = UiChild(go.transform, "Labels").AddComponent<TemporaryLabelsWidget>();
            labels.temporaryLabelsContainer = labels.transform;
            labels.temporaryLabelPositions = new[] { Vector2.zero };
            hud.temporaryLabelsWidget = labels;
            return go;
        }

        private static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>
        /// A child of a widget, laid out by a RectTransform as UI objects are.
        /// </summary>
        private static GameObject OffScreenIndicator()
        {
            var go = new GameObject("OffScreenIndicator");
            go.AddComponent<RectTransform>();
            var indicator = go.AddComponent<OffScreenIndicator>();
            indicator.arrow = UiChild(go.transform, "Arrow").AddComponent<Image>();
            indicator.icon = UiChild(go.transform, "Icon").AddComponent<Image>();
            return go;
        }

        private static GameObject UiChild(Transform parent, string name)
        {
            GameObject child = Child(parent, name);
            child.AddComponent<RectTransform>();
            return child;
        }

        private static Transform Point(Transform parent, string name, Vector3 localPosition, Quaternion rotation)
        {
            Transform point = Child(parent, name).transform;
            point.localPosition = localPosition;
            point.localRotation = rotation;
            return point;
        }
    }
}
