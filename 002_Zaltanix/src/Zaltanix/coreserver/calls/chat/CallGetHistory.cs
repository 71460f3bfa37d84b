using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.chat
{
    /// <summary>
    /// Asks for a channel's stored messages; the reply holds them encoded, oldest first.
    /// </summary>
    public class CallGetHistory : CallSessionBinded
    {
        public string[] chat_history;

        public CallGetHistory()
        {
            command = "/Chat/GetHistory";
        }

        [JsonIgnore]
        public string channel
        {
            set { AddParameter("channel", value); }
        }

        public class Factory : CallCreator<CallGetHistory>
        {
        }
    }
}
