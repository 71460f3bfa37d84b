using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using zaltanix.corebase;
using zaltanix.killshow;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The game's scene ("Game"), which the game enters after the boot to show the lobby: its
    /// controllers, the KillShow data and the UI as the battle's scene builds them, with the
    /// lobby's bindings, and the player's data as the login brought it.
    /// </summary>
    public static class LobbyScene
    {
        public static SceneContext Enter()
        {
            SceneManager.LoadScene("Game");
            PlayerLoop.RunFrame(BattleScene.FrameTime);
            SceneContext context = BattleScene.Build();
            var game = context.GetComponent<BattleInstaller>();
            var lobby = context.gameObject.AddComponent<LobbyInstaller>();
            lobby.gameDynamicModel = game.gameDynamicModel;
            lobby.lobbySettings = ScriptableObject.CreateInstance<LobbySettings>();
            context.Installers.Add(lobby);
            context.Run();
            var playerData = ProjectContext.Instance.Container.Resolve<IGameDynamicModel>("localplayer");
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(playerData), game.gameDynamicModel);
            return context;
        }
    }
}
