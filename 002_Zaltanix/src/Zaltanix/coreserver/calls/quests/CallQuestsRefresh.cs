using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.quests
{
    /// <summary>
    /// Asks the server for the player's quests and quest groups as they are now; the reply's
    /// game_data fills them into the player's data.
    /// </summary>
    public class CallQuestsRefresh : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public CallQuestsRefresh()
        {
            command = "/Quests/Refresh";
        }

        public class Factory : CallCreator<CallQuestsRefresh>
        {
        }
    }
}
