using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using zaltanix.input;
using zaltanix.killshow;
using zaltanix.killshow.actions;
using zaltanix.ui;
using Zenject;
using Object = UnityEngine.Object;

namespace Zaltanix.Host
{
    /// <summary>
    /// The tutorial as a player meets it after the first login: the game's scene (Game, the
    /// lobby's) holds the tutorial's object, with its controllers, its state machine
    /// (Scenes.MainTutorial unless given other states), the action injector, the mask over the
    /// screen and the filtered touch input; the tutorial's map, drones and intro effect are among
    /// the resources. The practice battle's map is the main scene ArenaMap, which the kernel enters
    /// over the game's scene.
    /// </summary>
    public static class TutorialScene
    {
        /// <summary>
        /// Seconds of play the tutorial may take before the run gives up.
        /// </summary>
        public const float MaxTime = 300f;

        /// <summary>
        /// From the start: boots and plays the tutorial as a player does up to its end (exit code
        /// 0), or finds it over.
        /// </summary>
        public static int Run()
        {
            KillshowTutorialController tutorial = Start();
            if (tutorial == null)
            {
                return 1;
            }
            var fsm = tutorial.GetComponent<PlayMakerFSM>();
            // The tutorial's controller starts it, or finds it over.
            PlayerLoop.RunFrame(BattleScene.FrameTime);
            if (!fsm.enabled)
            {
                Console.WriteLine("#host# the tutorial is over");
                return 0;
            }
            Play(tutorial);
            bool ended = BattleScene.Play(() => fsm.ActiveStateName == "End", MaxTime);
            Console.WriteLine(ended ? "#host# the tutorial is played to its end" : "#host# the tutorial stays in state " + fsm.ActiveStateName);
            return ended ? 0 : 1;
        }

        /// <summary>
        /// The player of the tutorial, in the game's scene.
        /// </summary>
        public static TutorialPlayer Play(KillshowTutorialController tutorial)
        {
            var player = new GameObject("TutorialPlayer").AddComponent<TutorialPlayer>();
            player.tutorial = tutorial;
            Object.FindObjectOfType<SceneContext>().Container.InjectGameObject(player.gameObject);
            return player;
        }

        /// <summary>
        /// Boots, enters the game's scene and adds the tutorial to it; the tutorial starts on the
        /// next frames. Null when the boot does not complete.
        /// </summary>
        public static KillshowTutorialController Start(Action<Fsm> states = null)
        {
            var boot = Scenes.Boot();
            if (!Loop.RunUntil(() => boot.bootCompleted, 60f))
            {
                Console.WriteLine("#host# boot did not complete");
                return null;
            }
            return Add(LobbyScene.Enter(), states);
        }

        /// <summary>
        /// The tutorial's object in the game's scene, injected by its context, and what it refers
        /// to: the in-game controller (with the battle's menu), the mask, the touch input and, on
        /// the joysticks and the battle menu's ultimate button, the tutorial's handlers and masks;
        /// the dialog's animation events wired and the machine's actions injected.
        /// </summary>
        public static KillshowTutorialController Add(SceneContext context, Action<Fsm> states = null)
        {
            RegisterPrefabs();
            var go = new GameObject("MainTutorial");
            var tutorial = go.AddComponent<KillshowTutorialController>();
            var fsm = go.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "MainTutorial";
            fsm.enabled = false;
            go.AddComponent<PlayMakerActionInjector>();
            (states ?? Scenes.MainTutorial)(fsm.Fsm);

            tutorial.ingameController = new GameObject("IngameTutorialController").AddComponent<IngameTutorialController>();
            tutorial.maskFilterController = Prefabs.Build<TutorialMaskFilterController>("TutorialMask");
            tutorial.inputModule = new GameObject("EventSystem").AddComponent<FilteredInputModule>();

            var installer = context.GetComponent<BattleInstaller>();
            GameController game = installer.gameController;
            Handler(game.moveJoystick.gameObject, TYPE_JOYSTICK_TUTORIAL.MOVEMENT, TYPE_MASKED_WIDGET.MOVEMENT_BUTTON);
            Handler(game.aimJoystick.gameObject, TYPE_JOYSTICK_TUTORIAL.AIM, TYPE_MASKED_WIDGET.BASIC_SHOOT_BUTTON);
            // The map's tutorial mode: one player, at the tutorial's spawn, and nothing to pick up.
            MapController map = installer.battleController.mapController;
            Transform spawn = Child(map.transform, "TutorialSpawn", new Vector3(0f, 0f, -6f));
            var none = new Transform[0];
            map.gameModes = map.gameModes.Concat(new[]
            {
                new MapGameModeModel
                {
                    gameModeId = "tutorial", healthSpawns = none, ultimateSpawns = none, speedSpawns = none, supplyDropSpawns = none,
                    deathAreaCenters = none, teamSpawns = new[] { new TeamSpawnsModel { spawns = new[] { spawn }, respawn = spawn } }
                }
            }).ToArray();

            foreach (Component part in new Component[] { tutorial, tutorial.ingameController, tutorial.maskFilterController, tutorial.inputModule })
            {
                context.Container.InjectGameObject(part.gameObject);
            }
            var menus = context.Container.Resolve<MenuProvider>();
            BattleMenu battleMenu = tutorial.ingameController.battleMenu = menus.GetMenuNow<BattleMenu>("BattleMenu");
            // The battle menu's prefab: the joysticks' objects that the tutorial hides and shows, and on
            // the ultimate's control the tutorial's handler and mask beside the trigger that presses it.
            battleMenu.hiddenObjects = new List<BattleMenu.JoystickGameObject>
            {
                new BattleMenu.JoystickGameObject { typeJoystick = TYPE_JOYSTICK_TUTORIAL.MOVEMENT, go = battleMenu.fakeMoveJoystick },
                new BattleMenu.JoystickGameObject { typeJoystick = TYPE_JOYSTICK_TUTORIAL.AIM, go = battleMenu.weaponSkillWidget.gameObject },
                new BattleMenu.JoystickGameObject { typeJoystick = TYPE_JOYSTICK_TUTORIAL.ULTI, go = battleMenu.ultimateSkillWidget.gameObject }
            };
            BattleSkillWidget ulti = battleMenu.ultimateSkillWidget;
            Handler(ulti.gameObject, TYPE_JOYSTICK_TUTORIAL.ULTI, TYPE_MASKED_WIDGET.ULTI_BUTTON);
            Trigger(ulti.gameObject, EventTriggerType.PointerDown, ulti.OnButtonPointerDown);
            Trigger(ulti.gameObject, EventTriggerType.PointerUp, data => ulti.OnButtonPointerUp());
            Wire(menus.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup"));
            foreach (FsmState state in fsm.Fsm.States)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    tutorial.GetComponent<PlayMakerActionInjector>().Inject(action);
                }
            }
            return tutorial;
        }

        private static void Handler(GameObject joystick, TYPE_JOYSTICK_TUTORIAL type, TYPE_MASKED_WIDGET mask)
        {
            joystick.AddComponent<JoystickTutorialHandler>().type = type;
            var widget = joystick.AddComponent<MaskedTutorialWidget>();
            widget.typeWidget = mask;
            widget.rectToMask = joystick.GetComponent<RectTransform>();
            if (widget.rectToMask == null)
            {
                widget.rectToMask = joystick.AddComponent<RectTransform>();
            }
            widget.blackMaskEnable = true;
            widget.doAnimation = true;
        }

        private static void Trigger(GameObject target, EventTriggerType type, UnityAction<BaseEventData> call)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(call);
            (target.GetComponent<EventTrigger>() ?? target.AddComponent<EventTrigger>()).triggers.Add(entry);
        }

        /// <summary>
        /// The dialog's prefab wires its elements' animation events to its widget's steps.
        /// </summary>
        private static void Wire(DialogTutorialPopup popup)
        {
            DialogTutorialWidget widget = popup.currentWidget;
            widget.uiElementDialog.onInAnimationsStart.AddListener(widget.StartDialogShowing);
            widget.uiElementDialog.onOutAnimationsFinish.AddListener(widget.FinishAnimDialogHiding);
            widget.currentUiElement.onInAnimationsStart.AddListener(widget.StartRobotShowing);
            widget.currentUiElement.onOutAnimationsFinish.AddListener(widget.FinishAnimRobotHiding);
        }

        /// <summary>
        /// The tutorial's map (the player's spawn, the middle to walk to, the box's place, the
        /// arrows' path and the drones' spawners on each side), its intro effect and its drone.
        /// </summary>
        private static void RegisterPrefabs()
        {
            var map = new GameObject("TutorialMapAssets").AddComponent<TutorialMapAssets>();
            map.collidersMain = Child(map.transform, "Colliders", Vector3.zero).gameObject;
            map.colliders = new System.Collections.Generic.List<BoxCollider>();
            map.spawnsMain = Child(map.transform, "Spawns", Vector3.zero).gameObject;
            map.spawnPlayer = Child(map.transform, "SpawnPlayer", new Vector3(0f, 0f, -6f));
            map.moveTarget = Child(map.transform, "MoveTarget", Vector3.zero);
            map.spawnBox = Child(map.transform, "SpawnBox", new Vector3(4f, 0f, 2f));
            map.pathRoot = Child(map.transform, "PathRoot", Vector3.zero);
            map.moveTargetFx = Child(map.transform, "MoveTargetFx", Vector3.zero).gameObject;
            map.pathArrowsParticle = map.pathRoot.gameObject.AddComponent<ParticleSystem>();
            map.spawners = new System.Collections.Generic.List<SpawnersTutorial>();
            Vector3[] sides = { Vector3.forward, Vector3.right, -Vector3.forward, -Vector3.right };
            foreach (TYPE_SPAWN_DRONES side in Enum.GetValues(typeof(TYPE_SPAWN_DRONES)))
            {
                Vector3 outward = sides[(int)side] * 12f;
                var spawner = new SpawnersTutorial { typeSpawner = side, spawns = new System.Collections.Generic.List<Transform>() };
                spawner.parent = Child(map.transform, side + "Drones", outward);
                spawner.startPath = Child(spawner.parent, "Start", outward);
                spawner.endPath = Child(spawner.parent, "End", outward * 0.5f);
                for (int i = 0; i < 3; i++)
                {
                    spawner.spawns.Add(Child(spawner.parent, "Spawn" + i, outward + Vector3.Cross(Vector3.up, outward).normalized * (i - 1) * 2f));
                }
                map.spawners.Add(spawner);
            }
            Engine.RegisterResource("TutorialMapAssets", map.gameObject);

            var intro = new GameObject("FxTutorialIntro");
            intro.AddComponent<ParticleSystem>();
            Engine.RegisterResource("FxTutorialIntro", intro);

            // A drone is an entity with no character, no mind of its own and nothing to send over
            // the network: it walks in and waits. Its look is part of it.
            var drone = Object.Instantiate(Resources.Load<GameObject>("CharacterEntity"));
            drone.name = "TutorialBot";
            var references = drone.GetComponent<EntityReferences>();
            Object.DestroyImmediate(references.characterController);
            Object.DestroyImmediate(drone.GetComponent<BotBehaviour>());
            Object.DestroyImmediate(drone.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>());
            Object.DestroyImmediate(references.aiController);
            Object.DestroyImmediate(references.followPathController);
            Object.DestroyImmediate(references.characterObserver);
            references.characterController = null;
            references.aiController = null;
            references.followPathController = null;
            references.characterObserver = null;
            references.entityController.entityObserver = null;
            var look = Object.Instantiate(Resources.Load<GameObject>("BlazeView"), drone.transform);
            references.entityController.meshController = look.GetComponent<MeshController>();
            Engine.RegisterResource("TutorialBot", drone);
        }

        private static Transform Child(Transform parent, string name, Vector3 position)
        {
            var child = new GameObject(name).transform;
            child.SetParent(parent, false);
            child.position = position;
            return child;
        }
    }
}
