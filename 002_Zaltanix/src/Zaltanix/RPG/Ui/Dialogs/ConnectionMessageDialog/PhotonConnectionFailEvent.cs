using Zaltanix.Messaging;

namespace Zaltanix.RPG.Ui.Dialogs.ConnectionMessageDialog
{
    /// <summary>
    /// The realtime connection was lost, and why; the connection message dialog tells the player.
    /// </summary>
    public class PhotonConnectionFailEvent : IMessageBusEvent
    {
        public DisconnectCause cause { get; private set; }

        public PhotonConnectionFailEvent(DisconnectCause newCause)
        {
            cause = newCause;
        }
    }
}
