using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using StandInServer = Zaltanix.GameServer.Server;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Host;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.game;
using zaltanix.taskmanager;
using Zenject;

namespace Zaltanix.Tests
{
    /// <summary>
    /// For a test that talks to the game server: a server stand-in of its own on a free loopback
    /// port, the host's scenes pointed at it, and PlayerPrefs in a folder of their own.
    /// </summary>
    public sealed class ServerSandbox : IDisposable
    {
        private readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "zaltanix-test-" + Guid.NewGuid().ToString("N"));

        private readonly bool _sampleGame;

        public int Port { get; private set; }
        public StandInServer Server { get; private set; }

        /// <summary>
        /// With sampleGame, the server serves the sample game's data, as the framework's
        /// integration tests expect.
        /// </summary>
        public ServerSandbox(bool startServer = true, bool sampleGame = false)
        {
            _sampleGame = sampleGame;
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
            Server = new StandInServer(Port, _sampleGame ? Zaltanix.GameServer.StaticData.SamplePath : null);
            Server.Start();
        }

        /// <summary>
        /// The sample game's scene (the framework's integration tests'), its player logged in by
        /// the boot's login task and its warehouses filled as those tests fill them; answers the
        /// scene's container.
        /// </summary>
        public static DiContainer BootSampleGame()
        {
            PlayerLoop.Reset();
            Scenes.TestScenes["TestItem"]();
            DiContainer container = UnityEngine.Object.FindObjectsOfType<SceneContext>().Single().Container;
            var manager = new UnityEngine.GameObject("TaskManager").AddComponent<TaskManager>();
            new UnityEngine.GameObject("TaskLogin").AddComponent<TaskLogin>().transform.SetParent(manager.transform);
            container.InjectGameObject(manager.gameObject);
            manager.StartTasks();
            Xunit.Assert.True(Loop.RunUntil(() => manager.bootCompleted, 10f));
            var data = container.Resolve<IGameDynamicModel>("localplayer");
            var statics = container.Resolve<IGameStaticModel>();
            var items = container.Resolve<IWarehouse<Item>>();
            TaskInitWarehouses.InitCharacterWarehouse(data, statics, container.Resolve<IWarehouse<Character>>(),
                container.Resolve<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>());
            TaskInitWarehouses.InitItemWarehouse(data, statics, items, container);
            TaskInitWarehouses.InitInventoryWarehouse(data, statics, container.Resolve<IWarehouse<Inventory>>(), items, container);
            container.Resolve<BuildingSystem>().Init();
            return container;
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
