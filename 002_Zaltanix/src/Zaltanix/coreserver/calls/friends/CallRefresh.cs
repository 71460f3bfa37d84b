using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Asks for the player's friends, friend requests and suggested friends as they are now;
    /// the reply's game_data holds them.
    /// </summary>
    public class CallRefresh : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public CallRefresh()
        {
            command = "/Friends/Refresh";
        }

        public class Factory : CallCreator<CallRefresh>
        {
        }
    }
}
