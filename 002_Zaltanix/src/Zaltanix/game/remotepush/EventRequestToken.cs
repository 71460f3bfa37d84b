/*
 * Message bus event with no data; PushTokenRRequestService answers it by requesting push
 * registration.
 */
namespace zaltanix.game.remotepush
{
    using Zaltanix.Messaging;

    public class EventRequestToken: IMessageBusEvent
    {
    }
}
