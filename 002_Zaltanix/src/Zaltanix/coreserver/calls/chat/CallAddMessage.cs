using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.chat
{
    /// <summary>
    /// Stores a published message, as sent to the chat, in its channel's history on the server.
    /// </summary>
    public class CallAddMessage : CallSessionBinded
    {
        public CallAddMessage()
        {
            command = "/Chat/AddMessage";
        }

        [JsonIgnore]
        public string message
        {
            set { AddParameter("message", value); }
        }

        [JsonIgnore]
        public string channel
        {
            set { AddParameter("channel", value); }
        }

        public class Factory : CallCreator<CallAddMessage>
        {
        }
    }
}
