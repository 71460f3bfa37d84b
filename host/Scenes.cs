using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Zenject;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Game;
using Zaltanix.Test.MVC;
using Zaltanix.Test.Statistics;
using Zaltanix.Tests.ExpirablePartialList;
using Zaltanix.Tests.Warehouses;
using Game.Scripts.Installers;
using Zaltanix.Tests.Chat;
using Zaltanix.Tests.Quests;
using Zaltanix.Tests.Seasons;
using Zaltanix.Test.TestSales;
using Zaltanix.Assets.Game.Scripts.Installers;
using Zaltanix.Game.Installers;
using zaltanix.ranking;
using TMPro;
using UnityEngine.UI;
using zaltanix.core.game.chat;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.engine;
using zaltanix.game;
using zaltanix.game.remotepush;
using zaltanix.kernel;
using zaltanix.taskmanager;
using zaltanix.ui;
using zaltanix.killshow;
using Zaltanix.Core.Game.Utils;
using HutongGames.PlayMaker;
using zaltanix.killshow.actions;
using Object = UnityEngine.Object;

namespace Zaltanix.Host
{
    /// <summary>
    /// The scenes Unity would load, built in code: the objects, components and references that
    /// the scene files would hold.
    /// </summary>
    public static class Scenes
    {
        public static readonly Dictionary<string, Action> TestScenes = new Dictionary<string, Action>
        {
            { "TestTasks", TestTasks },
            { "TestWebEngine", TestWebEngine },
            { "TestJson", () => { Project(); Scene().Run(); } },
            { "TestGameData", () => { Project(); Scene().Run(); } },
            { "TestStatistics", () => { Project(); Scene(typeof(DITestStatisticsInstaller), typeof(StatisticsInstaller)).Run(); } },
            { "TestExpirablePartialList", () => { Project(); Scene(typeof(DiExpirablePartialListTestInstaller)).Run(); } },
            { "TestItem", () => { Project(); GameScene().Run(); } },
            { "TestBuilding", () => { Project(); GameScene().Run(); } },
            { "TestChat", TestChat },
            { "TestQuests", TestQuests },
            { "TestSeasons", () => { Project(); Scene(typeof(DITestSeasonsInstaller)).Run(); } },
            { "TestSales", () => { Project(); Scene(typeof(DiTestSalesInstaller)).Run(); } },
            { "TestInBox", () => { Project(); Scene(typeof(DIInboxSystemInstaller)).Run(); } },
            { "TestGacha", () => { Project(); Scene(typeof(ShopInstaller)).Run(); } },
            { "TestBundles", TestBundles },
        };

        /// <summary>
        /// Scenes of the first commit whose tests are no DynamicTest: they run when something calls
        /// them (TestPooledController.DoTest, TestVideoSystem's buttons) or as boot tasks
        /// (TestChildBuildingWarehouseTask).
        /// </summary>
        public static readonly Dictionary<string, Action> OtherScenes = new Dictionary<string, Action>
        {
            { "TestMVC", TestMVC },
            { "TestWarehouses", TestWarehouses },
            { "TestVideoSystem", () => { Project(); new GameObject("TestVideoSystem").AddComponent<TestVideoSystem>(); Scene(typeof(ShopInstaller)).Run(); } },
        };

        /// <summary>
        /// Scenes the start can play to their end, after the boot; each returns the exit code.
        /// </summary>
        public static readonly Dictionary<string, Func<int>> PlayScenes = new Dictionary<string, Func<int>>
        {
            { "Battle", BattleScene.Run },
            { "Tutorial", TutorialScene.Run },
            { "Preview", PreviewScene.Run },
        };

        /// <summary>
        /// The game server's address, when not the one CoreServerSettings holds (env
        /// ZALTANIX_SERVER_URL).
        /// </summary>
        public static string ServerUrl = Environment.GetEnvironmentVariable("ZALTANIX_SERVER_URL");

        /// <summary>
        /// The boot scene: the project context with the kernel's, the server's and KillShow's
        /// bindings (the local player's data and systems, the chat), the scene's UI, and the task
        /// manager with the boot tasks, started once everything is injected. Sign-in comes first, so
        /// that it hears the login; the push token is asked for, the warehouses filled and the
        /// chat's region set once the player has a session and its data.
        /// </summary>
        public static ITaskManager Boot()
        {
            Project(true);

            var manager = new GameObject("TaskManager").AddComponent<TaskManager>();
            var authenticate = AddTask<TaskAuthenticate>(manager);
            var login = AddTask<TaskLogin>(manager);
            login.dependencies = new Task[] { authenticate };
            AddTask<TaskDemandToken>(manager).dependencies = new Task[] { login };
            AddTask<TaskInitControllers>(manager);
            var warehouses = AddTask<TaskInitWarehouses>(manager);
            warehouses.dependencies = new Task[] { login };
            AddTask<TaskInitRegionChat>(manager).dependencies = new Task[] { login };
            AddTask<TaskInitSales>(manager).dependencies = new Task[] { warehouses };

            var scene = Scene();
            UI(AddInstaller<UIInstaller>(scene));
            scene.Run();
            ProjectContext.Instance.Container.Resolve<zaltanix.kernel.Kernel>().tasks = manager;
            manager.StartTasks();
            return manager;
        }

        /// <summary>
        /// The scene's UI: the root that will hold the menus, with their provider and controller
        /// (the menus' prefabs among the resources), and the music system.
        /// </summary>
        internal static void UI(UIInstaller installer)
        {
            Prefabs.BuildMenus();
            var ui = new GameObject("UI");
            installer.menuProvider = ui.AddComponent<MenuProvider>();
            installer.menuController = ui.AddComponent<MenuController>();
            installer.audioSystem = new GameObject("FMODAudioSystem").AddComponent<FMODAudioSystem>();
        }

        /// <summary>
        /// The main tutorial's state machine, as the tutorial's object in the game's scene holds
        /// it. The practice battle: it starts behind the splash, then each lesson shows its dialog
        /// and masks its control, and only that control takes input until the player lets go of
        /// it: move to the middle, shoot the drones that come in, fire the charged ultimate at the
        /// next wave, pick up the supply box; the battle ends. Back in the lobby, a player still
        /// called guest is asked for a nick until it has one. A player who left during the battle
        /// starts it again; one who left in the lobby comes back to the lobby's part.
        /// </summary>
        public static void MainTutorial(Fsm fsm)
        {
            const string done = Fsm.FinishedEvent, yes = "Acomplished", no = "NotAcomplished", released = "OnTouchUnhandled";
            fsm.AddState("StartBattle", new ProgressResumeStep { maxProgressLevel = 11 },
                new StartGameplay { action = GameplayActions.START_GAME, timeIntroCamAnimation = 1f, timeOutroCamAnimation = 1f, timeIntroPauseBetween = 0.5f });
            fsm.AddState("HideSplash", new HideSplash(), new SetInput { action = SET_INPUT_ACTIONS.DISABLE });
            fsm.AddState("MoveLesson", Lesson("TUTO_MOVE", TYPE_SIDE_DIALOG.LEFT, TYPE_FACE_ROBOT.HAPPY, TYPE_JOYSTICK_TUTORIAL.MOVEMENT, TYPE_MASKED_WIDGET.MOVEMENT_BUTTON, "MoveJoystick"));
            fsm.AddState("Move", new SetMovePosition { moveTarget = TYPE_MOVE_TARGET.CENTER });
            fsm.AddState("SpawnDrones", new SpawnEnemy { hitPoints = 200f, quantityBots = 2, typeSpawn = TYPE_SPAWN_DRONES.UP });
            fsm.AddState("AimLesson", Lesson("TUTO_AIM", TYPE_SIDE_DIALOG.RIGHT, TYPE_FACE_ROBOT.WOW, TYPE_JOYSTICK_TUTORIAL.AIM, TYPE_MASKED_WIDGET.BASIC_SHOOT_BUTTON, "AimJoystick"));
            fsm.AddState("KillDrones", new CheckBot { condition = BotCheckConditions.IS_DEAD, waitTime = 1f });
            fsm.AddState("SpawnWave", new SpawnEnemy { hitPoints = 200f, quantityBots = 3, typeSpawn = TYPE_SPAWN_DRONES.LEFT });
            var ulti = new System.Collections.Generic.List<FsmStateAction> { new ChargeUlti { percent = 0f } };
            ulti.AddRange(Lesson("TUTO_ULTI", TYPE_SIDE_DIALOG.LEFT, TYPE_FACE_ROBOT.LOVE, TYPE_JOYSTICK_TUTORIAL.ULTI, TYPE_MASKED_WIDGET.ULTI_BUTTON, "ultimateSkillWidget"));
            fsm.AddState("UltiLesson", ulti.ToArray());
            fsm.AddState("WaitUlti", new WaitCasting());
            fsm.AddState("KillWave", new CheckBot { condition = BotCheckConditions.IS_DEAD, waitTime = 1f });
            fsm.AddState("SupplyDrop", new HideMask(), Dialog("TUTO_SUPPLY", TYPE_SIDE_DIALOG.RIGHT, TYPE_FACE_ROBOT.HAPPY),
                new SetInput { action = SET_INPUT_ACTIONS.ENABLE }, new SetSupplyDropPosition());
            fsm.AddState("EndBattle", new HideDialog(), new BattleMenuAction { action = BATTLEMENU_ACTION.ENABLE_ALL },
                new StartGameplay { action = GameplayActions.END_GAME });
            fsm.AddState("Lobby", new ProgressResumeStep { maxProgressLevel = 16 }, new ShowMainMenu { closePopups = true });
            fsm.AddState("CheckNick", new CheckNick());
            fsm.AddState("NickLesson", Dialog("TUTO_NICK", TYPE_SIDE_DIALOG.CENTER, TYPE_FACE_ROBOT.NONE), new ShowPopup { menuName = "NickPopup", shouldShow = true });
            fsm.AddState("ChangeNick", new ChangeNick());
            fsm.AddState("End", new HideDialog());

            string[] order = { "StartBattle", "HideSplash", "MoveLesson", "Move", "SpawnDrones", "AimLesson", "KillDrones", "SpawnWave",
                "UltiLesson", "WaitUlti", "KillWave", "SupplyDrop", "EndBattle", "Lobby", "CheckNick" };
            string[] events = { done, done, released, yes, done, released, yes, done, released, done, yes, yes, done, done };
            for (int i = 0; i < events.Length; i++)
            {
                fsm.AddTransition(order[i], events[i], order[i + 1]);
            }
            fsm.AddTransition("KillDrones", no, "KillDrones");
            fsm.AddTransition("KillWave", no, "KillWave");
            fsm.AddTransition("CheckNick", yes, "End");
            fsm.AddTransition("CheckNick", no, "NickLesson");
            fsm.AddTransition("NickLesson", done, "ChangeNick");
            fsm.AddTransition("ChangeNick", yes, "End");
            fsm.AddTransition("ChangeNick", no, "NickLesson");
        }

        private static ShowDialog Dialog(string key, TYPE_SIDE_DIALOG side, TYPE_FACE_ROBOT face)
        {
            return new ShowDialog { dialogKey = key, position = side, support = TYPE_HEIGHT_DIALOG.BOTTOM, face = face, moreIcon = true };
        }

        /// <summary>
        /// A battle lesson: the dialog, the control shown and masked, input on, and only the
        /// control's joystick taking it; a press hides the mask and the dialog, the release ends it.
        /// </summary>
        private static FsmStateAction[] Lesson(string key, TYPE_SIDE_DIALOG side, TYPE_FACE_ROBOT face, TYPE_JOYSTICK_TUTORIAL joystick,
            TYPE_MASKED_WIDGET mask, string joystickName)
        {
            return new FsmStateAction[]
            {
                Dialog(key, side, face),
                new BattleMenuAction { action = BATTLEMENU_ACTION.ENABLE_OBJECT, joystick = joystick },
                new ShowMask { widgetToMask = mask },
                new SetInput { action = SET_INPUT_ACTIONS.ENABLE },
                new FilterJoystickInput { clickableObject = joystickName, joystickHandler = joystick, clickableWithoutCallbackObjects = new FsmString[0],
                    hideMaskWhenPress = true, hideDialogWhenPress = true }
            };
        }

        /// <summary>
        /// What the game does once the boot is done: the lobby (MainMenu) is asked for and shown as
        /// the main menu, with the top and side bars over it.
        /// </summary>
        public static void ShowLobby()
        {
            var provider = Object.FindObjectOfType<MenuProvider>();
            var controller = Object.FindObjectOfType<MenuController>();
            Debug.Log("#host# lobby asked for: MainMenu");
            provider.GetMenu<BasicMenu>("MainMenu", menu => controller.ShowMainMenu(menu, true));
            foreach (string bar in new[] { "TopWidgetBar", "SideWidgetBar" })
            {
                provider.GetMenuNow<BasicMenu>(bar)?.Show();
            }
        }

        /// <summary>
        /// The chat test's scene: its installer with the chat's scene object and settings asset
        /// (the code's defaults), and the warehouses and bindings the chat controller asks for.
        /// </summary>
        private static void TestChat()
        {
            Project();
            var scene = Scene(typeof(TestChatInstaller), typeof(DIWarehousesInstaller), typeof(ChatSceneInstaller));
            var chat = scene.GetComponent<TestChatInstaller>();
            chat.chatSettings = ScriptableObject.CreateInstance<ChatSettings>();
            chat.chatController = new GameObject("ChatController").AddComponent<ChatController>();
            scene.Run();
        }

        /// <summary>
        /// The game's scenes in the build, by build index: the boot's, the game's (where the lobby
        /// is shown) and the practice battle's map, which the kernel enters by index.
        /// </summary>
        public static readonly string[] InBuild = { "Main", "Game", "ArenaMap" };

        /// <summary>
        /// The project context and the objects of its prefab: the settings, the call engine, the
        /// local player, the push token service and the game's data.
        /// </summary>
        public static ProjectContext Project(bool game = false)
        {
            if (Engine.ScenesInBuild.Count == 0)
            {
                Engine.ScenesInBuild.AddRange(InBuild);
            }
            var project = new GameObject("ProjectContext").AddComponent<ProjectContext>();
            var server = project.gameObject.AddComponent<ServerInstaller>();
            server.serverSettings = ScriptableObject.CreateInstance<CoreServerSettings>();
            if (ServerUrl != null)
            {
                server.serverSettings.serverUrl = ServerUrl;
            }
            server.gameSettings = ScriptableObject.CreateInstance<GameSettings>();
            server.gameSettings.GOOGLE_SENDER_ID = "stand-in-sender";
            server.kernelSettings = ScriptableObject.CreateInstance<KernelSettings>();
            server.callEngine = Child(project, "WebCallEngine").AddComponent<WebCallEngine>();

            var user = Child(project, "LocalUser");
            var userController = user.AddComponent<UserController>();
            userController.InitialView = user.AddComponent<UserView>();
            server.localUserView = userController.InitialView;
            var userInstaller = project.gameObject.AddComponent<DIUserControllerInstaller>();
            userInstaller.userController = userController;

            Child(project, "PushTokenRRequestService").AddComponent<PushTokenRRequestService>();

            var kernelInstaller = project.gameObject.AddComponent<KernelInstaller>();
            kernelInstaller.kernel = Child(project, "Kernel").AddComponent<zaltanix.kernel.Kernel>();
            kernelInstaller.restartManager = kernelInstaller.kernel.gameObject.AddComponent<RestartManager>();
            project.Installers.Add(kernelInstaller);
            project.Installers.Add(server);
            project.Installers.Add(userInstaller);
            var uiSettings = project.gameObject.AddComponent<UISettingsInstaller>();
            uiSettings.colorLibrary = ScriptableObject.CreateInstance<ColorLibrary>();
            project.Installers.Add(uiSettings);
            var rankingSettings = project.gameObject.AddComponent<zaltanix.ranking.DIRankingInstaller>();
            rankingSettings.rankingSettings = ScriptableObject.CreateInstance<RankingSettings>();
            project.Installers.Add(rankingSettings);
            if (game)
            {
                Game(project);
            }
            else
            {
                project.Installers.Add(project.gameObject.AddComponent<DIGameDataInstaller>());
                project.Installers.Add(project.gameObject.AddComponent<Zaltanix.Game.DIRankingInstaller>());
            }
            project.Run();
            return project;
        }

        /// <summary>
        /// KillShow's part of the project context: its installer with the one local player's data
        /// and the lobby's settings, and the player's systems that outlive the scenes (the chat
        /// with its calls, the friends, quests, seasons, sales and inbox).
        /// </summary>
        private static void Game(ProjectContext project)
        {
            var game = project.gameObject.AddComponent<DIGameInstaller>();
            game.lobbySettings = ScriptableObject.CreateInstance<LobbySettings>();
            project.Installers.Add(game);
            var chat = project.gameObject.AddComponent<DIChatInstaller>();
            chat.chatSettings = ScriptableObject.CreateInstance<ChatSettings>();
            chat.chatController = Child(project, "ChatController").AddComponent<ChatController>();
            project.Installers.Add(chat);
            foreach (Type type in new[] { typeof(ChatSceneInstaller), typeof(DIItemInstaller), typeof(StatisticsInstaller),
                typeof(DIQuestsSystemInstaller), typeof(DISalesInstaller), typeof(DIInboxSystemInstaller), FriendSystemInstaller })
            {
                project.Installers.Add((MonoInstaller)project.gameObject.AddComponent(type));
            }
            var installer = project.gameObject.AddComponent<ProjectInstaller>();
            installer.pooledByTypeController = Child(project, "PooledByTypeController").AddComponent<PooledByTypeController>();
            installer.realtimeNetworkController = Child(project, "RealtimeNetworkController").AddComponent<RealtimeNetworkController>();
            installer.realtimeNetworkController.realtimeSettings = ScriptableObject.CreateInstance<RealtimeSettings>();
            project.Installers.Add(installer);
        }

        /// <summary>
        /// The project and an empty scene: the tests talk to the server through the calls.
        /// </summary>
        private static void TestWebEngine()
        {
            Project();
            new GameObject("SceneContext").AddComponent<SceneContext>().Run();
        }

        private static GameObject Child(Component parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>
        /// Two task managers: four TestTasks where 1 and 2 wait for 0 and 3 waits for 1 and 2;
        /// and a task that runs once beside one that runs on every boot.
        /// </summary>
        private static void TestTasks()
        {
            var manager = new GameObject("TestTaskManager").AddComponent<TaskManager>();
            var tasks = new TestTask[4];
            for (int i = 0; i < tasks.Length; i++)
            {
                tasks[i] = AddTask<TestTask>(manager);
                tasks[i].taskId = i;
            }
            tasks[1].dependencies = new Task[] { tasks[0] };
            tasks[2].dependencies = new Task[] { tasks[0] };
            tasks[3].dependencies = new Task[] { tasks[2], tasks[1] };

            var cacheable = new GameObject("TestTaskManagerCacheable").AddComponent<TaskManager>();
            AddTask<TestTaskCacheable>(cacheable);
            AddTask<TestTaskCacheableDefault>(cacheable);
        }

        /// <summary>
        /// The animals and lasers of test/MVC: a pool for each, a by-type pool for cats, dogs and
        /// monkeys, and the TestPooledController that shows them.
        /// </summary>
        private static void TestMVC()
        {
            Project();
            var laserView = new GameObject("LaserView").AddComponent<LaserView>();
            laserView.Particles = laserView.gameObject.AddComponent<ParticleSystem>();
            var lasers = Pool<LaserController>("LaserController", Asset(laserView), null);
            var animals = Pool<AnimalsController>("AnimalsController", Asset(AnimalView<AnimalView>("AnimalView")), null);
            var catView = AnimalView<CatView>("CatView");
            catView.ExtraText = new GameObject("ExtraText").AddComponent<TextMesh>();
            catView.ExtraText.transform.SetParent(catView.transform);
            var generics = new[]
            {
                Pool<GenericPooledController>("CatPool", Asset(catView), "Cat"),
                Pool<GenericPooledController>("DogPool", Asset(AnimalView<AnimalView>("DogView")), "Dog"),
                Pool<GenericPooledController>("MonkeyPool", Asset(AnimalView<AnimalView>("MonkeyView")), "Monkey"),
            };
            var byType = new GameObject("PooledByTypeController").AddComponent<PooledByTypeController>();
            byType.Controllers = generics;

            var test = new GameObject("TestPooledController").AddComponent<TestPooledController>();
            test.Controller = byType;
            test.AnimalsController = animals;
            test.LaserController = lasers;
            test.GenericControllers = generics;
            test.ByTypeControllers = new[] { byType };
            test.AnimalAmount = 2;
            test.CatAmount = 2;
            test.DogAmount = 1;
            test.MonkeyAmount = 1;

            var context = Scene(typeof(DIAnimalsInstaller));
            var installer = context.GetComponent<DIAnimalsInstaller>();
            installer.AnimalsController = animals;
            installer.LaserController = lasers;
            context.Run();
        }

        /// <summary>
        /// The warehouses of the game with the test's child warehouses, and the task that asks for
        /// the building warehouse.
        /// </summary>
        private static void TestWarehouses()
        {
            Project();
            var manager = new GameObject("TaskManager").AddComponent<TaskManager>();
            AddTask<TestChildBuildingWarehouseTask>(manager);
            Scene(typeof(DIWarehousesInstaller), typeof(DIChildWarehousesInstaller)).Run();
            manager.StartTasks();
        }

        /// <summary>
        /// The game's scene: its warehouses, items, players, statistics, quests, seasons, sales,
        /// inbox, friends, shop and own objects.
        /// </summary>
        private static SceneContext GameScene()
        {
            var context = Scene(typeof(DIWarehousesInstaller), typeof(DIItemInstaller), typeof(DIPlayerInstaller),
                typeof(StatisticsInstaller), typeof(GameInstaller), typeof(DIQuestsSystemInstaller), typeof(DISeasonsInstaller),
                typeof(DISalesInstaller), typeof(DIInboxSystemInstaller), FriendSystemInstaller, typeof(ShopInstaller));
            context.GetComponent<GameInstaller>().pooledByTypeController =
                new GameObject("PooledByTypeController").AddComponent<PooledByTypeController>();
            return context;
        }

        /// <summary>
        /// The friends' installer, which is internal to the game's assembly: Unity finds it by name.
        /// </summary>
        internal static readonly Type FriendSystemInstaller =
            typeof(DIQuestsSystemInstaller).Assembly.GetType("Zaltanix.Assets.Game.Scripts.Installers.DIFriendSystemInstaller", true);

        /// <summary>
        /// The quests' test scene: its installer with the scene's quest and quest group pools and
        /// the quests menu, and the warehouses and statistics the quests system asks for.
        /// </summary>
        private static void TestQuests()
        {
            Project();
            var questView = new GameObject("QuestView").AddComponent<QuestView>();
            Inspector.Set(questView, "_backgroundImage", questView.gameObject.AddComponent<Image>());
            Inspector.Set(questView, "_titleLabel", Label(questView, "Title"));
            Inspector.Set(questView, "_definitionLabel", Label(questView, "Definition"));
            Inspector.Set(questView, "_rewardsLabel", Label(questView, "Rewards"));
            Inspector.Set(questView, "_progressLabel", new[] { Label(questView, "Progress") });
            Inspector.Set(questView, "_progressBar", new[] { Child(questView, "ProgressBar").AddComponent<Slider>() });
            var groupView = new GameObject("QuestsGroupView").AddComponent<QuestsGroupView>();
            Inspector.Set(groupView, "_titleLabel", Label(groupView, "Title"));
            Inspector.Set(groupView, "_questsContainer", Child(groupView, "Quests").transform);
            var menu = new GameObject("QuestsMenu").AddComponent<QuestsMenu>();
            Inspector.Set(menu, "_groupsContainer", menu.transform);

            var context = Scene(typeof(DIQuestsTestInstaller), typeof(StatisticsInstaller), typeof(DIWarehousesInstaller));
            var installer = context.GetComponent<DIQuestsTestInstaller>();
            Inspector.Set(installer, "_questController", Pool<QuestController>("QuestController", Asset(questView), null));
            Inspector.Set(installer, "_questsGroupController", Pool<QuestsGroupController>("QuestsGroupController", Asset(groupView), null));
            Inspector.Set(installer, "_questsMenu", menu);
            context.Run();
        }

        /// <summary>
        /// The bundles' test scene: the assets that the demo bundle was built from, the bundles'
        /// web host (bundles.example) pointed at the game server, which serves them, and the
        /// project and scene contexts with an asset provider reading the bundles.
        /// </summary>
        private static void TestBundles()
        {
            var icon = new GameObject("redGoldIcon");
            var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            sprite.name = "GoldIcon";
            icon.AddComponent<SpriteRenderer>().sprite = sprite;
            Engine.RegisterResource("assets/demobundle/icons/redgoldicon.prefab", icon);
            WebHosts.Map("bundles.example", (ServerUrl ?? ScriptableObject.CreateInstance<CoreServerSettings>().serverUrl) + "/bundles");
            Project();
            Scene(typeof(BundlesInstaller)).Run();
        }

        private static TextMeshProUGUI Label(Component parent, string name)
        {
            return Child(parent, name).AddComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// A scene context with these installers; the caller runs it once the scene's objects are
        /// in place.
        /// </summary>
        private static SceneContext Scene(params Type[] installers)
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            foreach (Type installer in installers)
            {
                context.Installers.Add((MonoInstaller)context.gameObject.AddComponent(installer));
            }
            return context;
        }

        internal static T AddInstaller<T>(SceneContext context) where T : MonoInstaller
        {
            var installer = context.gameObject.AddComponent<T>();
            context.Installers.Add(installer);
            return installer;
        }

        /// <summary>
        /// Takes the object out of the scene, as a prefab.
        /// </summary>
        private static T Asset<T>(T prefab) where T : Component
        {
            Engine.RegisterResource(prefab.name, prefab.gameObject);
            return prefab;
        }

        private static T AnimalView<T>(string name) where T : AnimalView
        {
            var view = new GameObject(name).AddComponent<T>();
            view.Renderer = view.gameObject.AddComponent<SpriteRenderer>();
            view.Text = view.gameObject.AddComponent<TextMesh>();
            return view;
        }

        private static T Pool<T>(string name, View prefab, string type) where T : GenericPooledController
        {
            var pool = new GameObject(name).AddComponent<T>();
            pool.Prefab = prefab;
            pool.Type = type;
            pool.InitialSize = 1;
            return pool;
        }

        internal static T AddTask<T>(TaskManager manager) where T : Task
        {
            var task = new GameObject(typeof(T).Name);
            task.transform.SetParent(manager.transform);
            return task.AddComponent<T>();
        }
    }
}
