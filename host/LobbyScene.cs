using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using zaltanix.core.game.chat;
using zaltanix.killshow;
using Zaltanix.Killshow.UI.Tweens;
using Game.Scripts.Installers;
using Zaltanix.Assets.Game.Scripts.Installers;
using Zaltanix.Game.Installers;
using zaltanix;
using zaltanix.game;
using zaltanix.taskmanager;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The game's lobby with its chat, as the game's one scene holds them: the battle's scene (the
    /// lobby's systems, the game's models, the menus) with the chat, its party, the friends and the
    /// lobby's own bindings beside it. The lobby's model of the player's data starts as the data
    /// the login brought. The boot's chat goes with the boot's scene; the lobby's connects to the
    /// same region, as the lobby connects it after a nick change.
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
            string region = Object.FindObjectOfType<ChatController>().chatRegion;
            SceneManager.LoadScene("Game");
            PlayerLoop.RunFrame(BattleScene.FrameTime);

            SceneContext context = BattleScene.Build();
            var chat = Scenes.AddInstaller<DIChatInstaller>(context);
            chat.chatSettings = ScriptableObject.CreateInstance<ChatSettings>();
            chat.chatController = new GameObject("ChatController").AddComponent<ChatController>();
            Scenes.AddInstaller<ChatSceneInstaller>(context);
            Scenes.AddInstaller<DIWarehousesInstaller>(context);
            Scenes.AddInstaller<StatisticsInstaller>(context);
            Scenes.AddInstaller<DIQuestsSystemInstaller>(context);
            Scenes.AddInstaller<DISeasonsInstaller>(context);
            Scenes.AddInstaller<DISalesInstaller>(context);
            Scenes.AddInstaller<DIInboxSystemInstaller>(context);
            context.Installers.Add((MonoInstaller)context.gameObject.AddComponent(Scenes.FriendSystemInstaller));
            Scenes.AddInstaller<ShopInstaller>(context);
            Scenes.AddInstaller<PartyInstaller>(context);
            var lobby = Scenes.AddInstaller<LobbyInstaller>(context);
            lobby.gameDynamicModel = context.GetComponent<BattleInstaller>().gameDynamicModel;
            lobby.lobbySettings = ScriptableObject.CreateInstance<LobbySettings>();
            lobby.flyingResourcesController = FlyingResources();
            var controller = new GameObject("SceneController").AddComponent<SceneController>();
            controller.enterTasks = new GameObject("EnterTasks").AddComponent<TaskManager>();
            Scenes.AddTask<TaskInitSales>(controller.enterTasks);
            context.GetComponent<BattleInstaller>().gameController.gameCamera.tag = "MainCamera";
            context.Run();
            var playerData = ProjectContext.Instance.Container.Resolve<zaltanix.corebase.IGameDynamicModel>("localplayer");
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(playerData), lobby.gameDynamicModel);
            controller.enterTasks.StartTasks();
            Loop.RunUntil(() => controller.enterTasks.bootCompleted, 10f);

            chat.chatController.chatRegion = region;
            chat.chatController.Connect();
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
            tween.SetActive(false);
            controller.tween = tween.AddComponent<KillshowFlyingResourceTween>();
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
