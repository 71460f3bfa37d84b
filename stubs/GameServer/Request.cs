// Stand-in for the game server: one call as received, its form parameters and, for the commands
// that need one, the account of its session.
using System;
using System.Collections.Generic;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer
{
    public class Request
    {
        private readonly Dictionary<string, string> _parameters;

        public ServerState State { get; private set; }

        public Request(ServerState state, Dictionary<string, string> parameters)
        {
            State = state;
            _parameters = parameters;
        }

        /// <summary>
        /// The parameter's value; a missing or empty one refuses the call with BadParameters.
        /// </summary>
        public string Get(string name)
        {
            string value = Optional(name);
            if (string.IsNullOrEmpty(value))
            {
                throw new CallError(ECallServerError.BadParameters);
            }
            return value;
        }

        public string Optional(string name)
        {
            string value;
            return _parameters.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The account whose current session the call sends.
        /// </summary>
        public Account SessionAccount()
        {
            Account account;
            if (!State.Sessions.TryGetValue(Optional("session") ?? string.Empty, out account))
            {
                throw new CallError(ECallServerError.ResultSessionNotFound);
            }
            if (account.Session != Optional("session"))
            {
                throw new CallError(CallError.SessionAnotherDevice);
            }
            return account;
        }

        /// <summary>
        /// Gives the account a new session; any session it had before now belongs to another device.
        /// </summary>
        public string NewSession(Account account)
        {
            account.Session = Guid.NewGuid().ToString("N");
            State.Sessions[account.Session] = account;
            return account.Session;
        }

        public static double Now
        {
            get { return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }
        }
    }
}
