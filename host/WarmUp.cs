using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using zaltanix.coreserver;

namespace Zaltanix.Host
{
    /// <summary>
    /// Unity runs the integration tests in the editor, whose process has already run the game's
    /// code; the host's process starts cold, and Mono compiles each method at its first call: the
    /// first server call and the first read of the game's data take about a second, which short
    /// test timeouts (TestGachaSpin's 2 seconds) were not set for. Before the first timed test,
    /// the host makes those first calls untimed: a request to the game server's echo command
    /// (nothing when no server listens) and a read of the game's static data.
    /// </summary>
    public static class WarmUp
    {
        private static bool _done;

        public static void Once()
        {
            if (_done)
            {
                return;
            }
            _done = true;
            string server = Scenes.ServerUrl ?? ScriptableObject.CreateInstance<CoreServerSettings>().serverUrl;
            try
            {
                using (var client = new HttpClient())
                {
                    var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "voice", "warm" } });
                    client.PostAsync(server.TrimEnd('/') + "/echo", form).Result.Content.ReadAsStringAsync().Wait();
                }
            }
            catch (System.AggregateException)
            {
            }
            string data = Path.Combine(Application.dataPath, "Tests/GameData/game_data.json");
            if (File.Exists(data))
            {
                JsonConvert.PopulateObject(JObject.Parse(File.ReadAllText(data))["gameData"].ToString(), new Zaltanix.Game.GameStaticModel());
            }
        }
    }
}
