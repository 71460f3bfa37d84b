// Stand-in for the game server: the player's account. Register makes a guest with an id, a
// password and a session; login checks the id and password and gives a new session, which makes
// the account's older sessions answer ResultSessionAnotherDevice. A guest may take a nick once:
// 4 to 12 characters, no '#', and no other player's; it is kept as "nick#id".
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class UserCommands
    {
        private const int FirstUserId = 1001;

        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["User/Register"] = Register;
            commands["User/Login"] = Login;
            commands["User/UpdateToken"] = UpdateToken;
            commands["User/ChangeNick"] = ChangeNick;
        }

        private static Dictionary<string, object> Register(Request request)
        {
            var account = new Account
            {
                Id = (FirstUserId + request.State.Accounts.Count).ToString(),
                Password = Guid.NewGuid().ToString("N")
            };
            request.State.Accounts[account.Id] = account;
            return new Dictionary<string, object>
            {
                { "session", request.NewSession(account) },
                { "password", account.Password },
                { "serverTime", Request.Now },
                { "player", account.ToPlayer() }
            };
        }

        private static Dictionary<string, object> Login(Request request)
        {
            Account account;
            if (!request.State.Accounts.TryGetValue(request.Get("id_user"), out account) || account.Password != request.Get("password"))
            {
                throw new CallError(ECallServerError.UnableToLoadUser);
            }
            return new Dictionary<string, object>
            {
                { "session", request.NewSession(account) },
                { "serverTime", Request.Now },
                { "player", account.ToPlayer() }
            };
        }

        private static Dictionary<string, object> UpdateToken(Request request)
        {
            Account account = request.SessionAccount();
            account.PushToken = request.Get("token");
            return new Dictionary<string, object>();
        }

        private static Dictionary<string, object> ChangeNick(Request request)
        {
            Account account = request.SessionAccount();
            string nick = request.Get("nick");
            if (account.Nick != "guest")
            {
                throw new CallError(ECallServerError.UserAlreadyHasNick);
            }
            bool used = request.State.Accounts.Values.Any(other => other.Nick.Split('#')[0].Equals(nick, StringComparison.OrdinalIgnoreCase));
            if (nick.Length < 4 || nick.Length > 12 || nick.Contains("#") || used)
            {
                throw new CallError(ECallServerError.UsedOrInvalidNick);
            }
            account.Nick = nick + "#" + account.Id;
            return new Dictionary<string, object> { { "player", account.ToPlayer() } };
        }
    }
}
