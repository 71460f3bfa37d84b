// Stand-in for the game server: the console program. Listens on 127.0.0.1 at the port of its
// first argument (default 8085, the port of the client's CoreServerSettings) until it is stopped,
// serving the game of the static data file of its second argument (KillShow's by default).
using System;
using System.Threading;

namespace Zaltanix.GameServer
{
    public static class Program
    {
        public const int DefaultPort = 8085;

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            var server = new Server(port, args.Length > 1 ? args[1] : null) { Log = Console.Out };
            try
            {
                server.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("#gameserver# cannot listen on " + server.Url + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("#gameserver# listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
