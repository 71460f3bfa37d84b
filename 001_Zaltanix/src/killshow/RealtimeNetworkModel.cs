namespace zaltanix.killshow
{
    /// <summary>
    /// The realtime connection's state, the room it is in or goes to, and the protocol version it
    /// connects with.
    /// </summary>
    public class RealtimeNetworkModel
    {
        /// <summary>
        /// The second name of each state is the same state.
        /// </summary>
        public enum EState
        {
            DISCONNECTED,
            Idle = DISCONNECTED,
            CONNECTING,
            CONNECTED,
            Connected = CONNECTED,
            JOINING,
            Joining = JOINING,
            FILLING_ROOM
        }

        public EState state;
        public string roomName;
        public string photonProtocolVersion;
        public bool isHighPingUser;
    }
}
