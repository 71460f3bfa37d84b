// Stand-in for the game server: answers each POST to a command's path (and each GET of a bundle
// file). The form parameters go to the command's handler, whose fields become the JSON reply with
// result 1 (OK) and errorCode 99 (None); a refused call answers result 2 and its error code; an
// unknown command or a failure of the server answers result 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Zaltanix.GameServer.Commands;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer
{
    public delegate Dictionary<string, object> Handler(Request request);

    public class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Handler> _commands = new Dictionary<string, Handler>();

        public ServerState State { get; }

        public string Url { get; private set; }

        /// <summary>
        /// Where each command and its result are written; null for none.
        /// </summary>
        public TextWriter Log { get; set; }

        /// <summary>
        /// Serves the game of that static data file (KillShow's when none).
        /// </summary>
        public Server(int port, string staticDataPath = null)
        {
            State = new ServerState(staticDataPath ?? StaticData.DefaultPath);
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            EchoCommands.AddTo(_commands);
            UserCommands.AddTo(_commands);
            SocialCommands.AddTo(_commands);
            GameDataCommands.AddTo(_commands);
            ItemCommands.AddTo(_commands);
            BuildingCommands.AddTo(_commands);
            ChatCommands.AddTo(_commands);
            CardCommands.AddTo(_commands);
            CharacterCommands.AddTo(_commands);
            ChestCommands.AddTo(_commands);
            QuestCommands.AddTo(_commands);
            ShopCommands.AddTo(_commands);
            FlashSaleCommands.AddTo(_commands);
            InBoxCommands.AddTo(_commands);
            RankingCommands.AddTo(_commands);
            FriendCommands.AddTo(_commands);
            MatchmakingCommands.AddTo(_commands);
            BuyCommands.AddTo(_commands);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string command = context.Request.Url.AbsolutePath.Trim('/');
            if (context.Request.HttpMethod == "GET")
            {
                byte[] bundle = BundleFiles.Read(command);
                context.Response.StatusCode = bundle == null ? 404 : 200;
                context.Response.OutputStream.Write(bundle ?? new byte[0], 0, bundle == null ? 0 : bundle.Length);
                context.Response.Close();
                Log?.WriteLine("#gameserver# GET " + command + " -> " + context.Response.StatusCode);
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Dictionary<string, object> reply = Run(command, ParseForm(body));
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private Dictionary<string, object> Run(string command, Dictionary<string, string> parameters)
        {
            Dictionary<string, object> reply;
            lock (State)
            {
                Handler handler;
                try
                {
                    if (State.Maintenance)
                    {
                        throw new CallError(ECallServerError.ServerUnderMaintenance);
                    }
                    if (!_commands.TryGetValue(command, out handler))
                    {
                        reply = Result(ECallServerError.ResultFatalError, ECallServerError.NotImplemented);
                    }
                    else
                    {
                        reply = handler(new Request(State, parameters));
                        reply["result"] = (int)ECallServerError.ResultOk;
                        reply["errorCode"] = (int)ECallServerError.None;
                    }
                }
                catch (CallError error)
                {
                    reply = Result(ECallServerError.ResultCallError, (ECallServerError)error.Code);
                }
                catch (Exception e)
                {
                    Log?.WriteLine("#gameserver# " + command + ": " + e);
                    reply = Result(ECallServerError.ResultFatalError, ECallServerError.UnexpectedException);
                }
            }
            Log?.WriteLine("#gameserver# " + command + " -> result " + reply["result"] + ", error " + reply["errorCode"]);
            return reply;
        }

        private static Dictionary<string, object> Result(ECallServerError result, ECallServerError errorCode)
        {
            return new Dictionary<string, object> { { "result", (int)result }, { "errorCode", (int)errorCode } };
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            return body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => Unescape(pair[0]), pair => pair.Length > 1 ? Unescape(pair[1]) : string.Empty);
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
