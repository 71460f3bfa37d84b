using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using StandInServer = Zaltanix.GameServer.Server;
using Zaltanix.Host;

namespace Zaltanix.Tests
{
    /// <summary>
    /// For a test that talks to the game server: a server stand-in of its own on a free loopback
    /// port, the host's scenes pointed at it, and PlayerPrefs in a folder of their own.
    /// </summary>
    public sealed class ServerSandbox : IDisposable
    {
        private readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "zaltanix-test-" + Guid.NewGuid().ToString("N"));

        public int Port { get; private set; }
        public StandInServer Server { get; private set; }

        public ServerSandbox(bool startServer = true)
        {
            PlayerLoop.Reset();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Scenes.ServerUrl = "http://127.0.0.1:" + Port;
            Engine.PersistentDataPath = _prefsFolder;
            if (startServer)
            {
                StartServer();
            }
        }

        public void StartServer()
        {
            Server = new StandInServer(Port);
            Server.Start();
        }

        /// <summary>
        /// Sends a command as another client would, and returns its reply.
        /// </summary>
        public JObject Post(string command, NameValueCollection parameters)
        {
            using (var client = new WebClient())
            {
                byte[] reply = client.UploadValues(Server.Url + command, parameters);
                return JObject.Parse(Encoding.UTF8.GetString(reply));
            }
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            Server?.Dispose();
            Scenes.ServerUrl = null;
            GooglePlayGames.StandIn.PlayGamesDevice.Account = null;
            Engine.PersistentDataPath = null;
            if (Directory.Exists(_prefsFolder))
            {
                Directory.Delete(_prefsFolder, true);
            }
        }
    }
}
