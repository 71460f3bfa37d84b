namespace zaltanix.killshow
{
    /// <summary>
    /// The realtime connection's state, the room it is in or goes to, and the protocol version it
    /// connects with.
    /// </summary>
    public class RealtimeNetworkModel
    {
        /// <summary>
        /// The second name of each state is the same state; Connected is connected in a room (the
        /// tutorial waits for it before it sets its room player up).
        /// </summary>
        public enum EState
        {
            DISCONNECTED,
            Idle = DISCONNECTED,
            CONNECTING,
            CONNECTED,
            JOINING,
            Joining = JOINING,
            FILLING_ROOM,
            Connected = FILLING_ROOM
        }

        public EState state;
        public string roomName;
        public string photonProtocolVersion;
        public bool isHighPingUser;
    }
}
