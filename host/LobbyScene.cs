using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using zaltanix.killshow;
using Zaltanix.Killshow.UI.Tweens;
using zaltanix;
using zaltanix.taskmanager;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The game's lobby, as the game's one scene holds it: the battle's scene (the lobby's systems,
    /// the menus) with the shop, the chat's party and the lobby's own bindings beside it. The
    /// player's data, the chat and the player's systems are the project context's, from the boot.
    /// </summary>
    public static class LobbyScene
    {
        /// <summary>
        /// Boots and goes to the lobby; null when the boot does not complete.
        /// </summary>
        public static SceneContext Start()
        {
            var boot = Scenes.Boot();
            if (!Loop.RunUntil(() => boot.bootCompleted, 60f))
            {
                return null;
            }
            return Enter();
        }

        /// <summary>
        /// From the booted game to the lobby.
        /// </summary>
        public static SceneContext Enter()
        {
            SceneManager.LoadScene("Game");
            PlayerLoop.RunFrame(BattleScene.FrameTime);
            SceneContext context = Build();
            Object.FindObjectOfType<SceneController>().enterTasks.StartTasks();
            return context;
        }

        /// <summary>
        /// Builds the game's scene once the kernel enters it (from the boot's scene, as the first
        /// commit's TestController does); the kernel runs its enter tasks.
        /// </summary>
        public static void BuildWhenEntered()
        {
            UnityAction<Scene, LoadSceneMode> build = null;
            build = (scene, mode) =>
            {
                if (scene.name == "Game")
                {
                    SceneManager.sceneLoaded -= build;
                    Build();
                }
            };
            SceneManager.sceneLoaded += build;
        }

        /// <summary>
        /// The objects and the context of the game's scene, run.
        /// </summary>
        private static SceneContext Build()
        {
            SceneContext context = BattleScene.Build();
            Scenes.AddInstaller<ShopInstaller>(context);
            Scenes.AddInstaller<PartyInstaller>(context);
            var lobby = Scenes.AddInstaller<LobbyInstaller>(context);
            lobby.flyingResourcesController = FlyingResources();
            var controller = new GameObject("SceneController").AddComponent<SceneController>();
            controller.enterTasks = new GameObject("EnterTasks").AddComponent<TaskManager>();
            controller.enterTasks.gameObject.AddComponent<TaskShowLobby>();
            context.GetComponent<BattleInstaller>().gameController.gameCamera.tag = "MainCamera";
            context.Run();
            return context;
        }

        /// <summary>
        /// The scene's flying resources: gold and gems fly to their bars on the top bar, each with
        /// its trail and its landing effect, on the tween of the scene's prefab.
        /// </summary>
        private static FlyingResourcesController FlyingResources()
        {
            var controller = new GameObject("FlyingResourcesController").AddComponent<FlyingResourcesController>();
            var tween = new GameObject("FlyingResourceTween");
            controller.tween = tween.AddComponent<KillshowFlyingResourceTween>();
            Engine.RegisterResource(tween.name, tween);
            controller.resourceFxList = new List<FlyingResourcesController.FlyingResource>();
            foreach (var type in new[] { FlyingResourcesController.FLYING_RESOURCES_TYPE.GOLD, FlyingResourcesController.FLYING_RESOURCES_TYPE.GEMS })
            {
                string id = type == FlyingResourcesController.FLYING_RESOURCES_TYPE.GOLD ? "gold" : "gems";
                controller.resourceFxList.Add(new FlyingResourcesController.FlyingResource
                {
                    _type = type,
                    resourceID = id,
                    fx = new GameObject(id + "Fx").AddComponent<ParticleSystem>(),
                    endFx = new GameObject(id + "EndFx").AddComponent<ParticleSystem>(),
                });
            }
            return controller;
        }
    }
}
