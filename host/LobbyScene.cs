using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using zaltanix.core.game.chat;
using zaltanix.killshow;
using Game.Scripts.Installers;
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
            context.Installers.Add((MonoInstaller)context.gameObject.AddComponent(Scenes.FriendSystemInstaller));
            Scenes.AddInstaller<PartyInstaller>(context);
            var lobby = Scenes.AddInstaller<LobbyInstaller>(context);
            lobby.gameDynamicModel = context.GetComponent<BattleInstaller>().gameDynamicModel;
            lobby.lobbySettings = ScriptableObject.CreateInstance<LobbySettings>();
            context.Run();
            var playerData = ProjectContext.Instance.Container.Resolve<zaltanix.corebase.IGameDynamicModel>("localplayer");
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(playerData), lobby.gameDynamicModel);

            chat.chatController.chatRegion = region;
            chat.chatController.Connect();
            return context;
        }
    }
}
