// Stand-in for the game server: the chat's stored history. A player's published message is kept
// in its channel as the client encoded it; the history answers a channel's messages oldest first.
using System.Collections.Generic;

namespace Zaltanix.GameServer.Commands
{
    public static class ChatCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["Chat/AddMessage"] = AddMessage;
            commands["Chat/GetHistory"] = GetHistory;
        }

        private static Dictionary<string, object> AddMessage(Request request)
        {
            request.SessionAccount();
            string channel = request.Get("channel");
            List<string> history;
            if (!request.State.ChatHistory.TryGetValue(channel, out history))
            {
                history = new List<string>();
                request.State.ChatHistory[channel] = history;
            }
            history.Add(request.Get("message"));
            return new Dictionary<string, object>();
        }

        private static Dictionary<string, object> GetHistory(Request request)
        {
            request.SessionAccount();
            List<string> history;
            request.State.ChatHistory.TryGetValue(request.Get("channel"), out history);
            return new Dictionary<string, object> { { "chat_history", history ?? new List<string>() } };
        }
    }
}
