using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.quests
{
    /// <summary>
    /// Claims a completed quest of a group. The server gives the quest's rewards; the reply's
    /// game_data holds the player's resources as the server counts them and the quests left.
    /// </summary>
    public class CallQuestsClaim : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        /// <summary>
        /// The prizes of the chest the quest gives, if it gives one.
        /// </summary>
        public QuestGachaReward questGachaReward;

        public CallQuestsClaim()
        {
            command = "/Quests/Claim";
        }

        [JsonIgnore]
        public string QuestGroup
        {
            set { AddParameter("questGroup", value); }
        }

        [JsonIgnore]
        public string QuestId
        {
            set { AddParameter("questId", value); }
        }

        public class Factory : CallCreator<CallQuestsClaim>
        {
        }
    }
}
