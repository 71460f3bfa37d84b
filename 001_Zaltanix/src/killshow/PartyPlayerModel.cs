using zaltanix.core.game.chat;
using zaltanix.coreserver.friends;

namespace zaltanix.killshow
{
    /// <summary>
    /// A player of the local player's party, as the party's slots show it: the friend it is, whether
    /// it confirmed joining and whether it leads the party. A player that is no friend of the local
    /// player is shown as the chat message that told of it describes its sender.
    /// </summary>
    public class PartyPlayerModel
    {
        public Friend friendModel { get; private set; }
        public bool isJoinConfirmed;
        public bool isPartyHost;

        public PartyPlayerModel(IChatMessage chatMessage, Friend friendModel)
        {
            this.friendModel = friendModel ?? new Friend { Nick = chatMessage.SenderId, Level = chatMessage.Level, elo = chatMessage.Elo };
        }
    }
}
