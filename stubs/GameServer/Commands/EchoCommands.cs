// Stand-in for the game server: "echo" answers the voice it was sent as its message.
using System.Collections.Generic;

namespace Zaltanix.GameServer.Commands
{
    public static class EchoCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["echo"] = request => new Dictionary<string, object> { { "message", request.Optional("voice") ?? string.Empty } };
        }
    }
}
