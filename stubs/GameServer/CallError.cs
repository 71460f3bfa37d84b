// Stand-in for the game server: a command refused with a call error (result 2) and its code.
using System;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer
{
    public class CallError : Exception
    {
        /// <summary>
        /// The session was replaced by a login on another device.
        /// </summary>
        public const int SessionAnotherDevice = 101;

        public int Code { get; private set; }

        public CallError(int code)
            : base("call error " + code)
        {
            Code = code;
        }

        public CallError(ECallServerError code)
            : this((int)code)
        {
        }
    }
}
