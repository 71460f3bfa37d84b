using System;

namespace zaltanix.killshow
{
    /// <summary>
    /// An invitation to a party that the invite pop-up shows until it is answered: who sent it and
    /// when it ends, in server time.
    /// </summary>
    public class PartyInviteModel
    {
        public PartyPlayerModel senderPlayerModel { get; private set; }
        public ChatCommandController.ChatCommandType commandType { get; private set; }
        public DateTime endDate { get; private set; }

        public PartyInviteModel(PartyPlayerModel senderPlayerModel, ChatCommandController.ChatCommandType commandType, DateTime endDate)
        {
            this.senderPlayerModel = senderPlayerModel;
            this.commandType = commandType;
            this.endDate = endDate;
        }
    }
}
