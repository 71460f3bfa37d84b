using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Published when the player has a session: after a register or a login succeeds.
    /// </summary>
    public class LoginOkEvent : IMessageBusEvent
    {
    }
}
