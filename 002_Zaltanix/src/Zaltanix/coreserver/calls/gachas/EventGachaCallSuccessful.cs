using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls.gachas
{
    /// <summary>
    /// Prizes were won; they may be null.
    /// </summary>
    public class EventGachaCallSuccessful : IMessageBusEvent
    {
        public GachaPrizesModel[] prizes { get; private set; }

        public EventGachaCallSuccessful(GachaPrizesModel[] prizes)
        {
            this.prizes = prizes;
        }
    }
}
