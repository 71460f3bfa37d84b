/*
 * Body of an inbox message: its text and its loot, which is empty by default.
 */
using zaltanix.coreserver.calls.gachas;

namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    public class MessageBody
    {
        public MessageText text;
        public GachaPrizesModel[] loot = new GachaPrizesModel[0];
    }
}
