using UnityEngine;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The connection to the realtime (Photon) service and the room of the battle. Its state
    /// follows Photon's answers: connecting, connected, joining a room, in the room (filling it).
    /// A random room is looked for with each lobby filter in turn; when none matches, one is made.
    /// </summary>
    public class RealtimeNetworkController : MonoBehaviour
    {
        [Inject]
        public IMessageBusGlobalSubscriber messageBus { get; private set; }

        public RealtimeSettings realtimeSettings;

        private RoomOptions _roomOptions;
        private TypedLobby _typedLobby;
        private string[] _lobbyFilters;
        private int _lobbyFilterIndex;

        public RealtimeNetworkModel model { get; private set; }

        public RealtimeNetworkController()
        {
            model = new RealtimeNetworkModel();
        }

        public void Connect()
        {
            model.state = RealtimeNetworkModel.EState.CONNECTING;
            if (PhotonNetwork.offlineMode)
            {
                // Offline, the local service answers OnConnectedToMaster by itself.
                return;
            }
            if (string.IsNullOrEmpty(model.photonProtocolVersion))
            {
                model.photonProtocolVersion = realtimeSettings.photonProtocolVersion;
            }
            if (!PhotonNetwork.ConnectUsingSettings(model.photonProtocolVersion))
            {
                model.state = RealtimeNetworkModel.EState.DISCONNECTED;
            }
        }

        public void Disconnect()
        {
            PhotonNetwork.Disconnect();
            model.state = RealtimeNetworkModel.EState.DISCONNECTED;
        }

        /// <summary>
        /// After a lost connection: connects again and rejoins the battle's room; false when that
        /// can't be tried (still connected, or no room to go back to).
        /// </summary>
        public bool ReconnectAndRejoinRoom()
        {
            if (!PhotonNetwork.ReconnectAndRejoin())
            {
                return false;
            }
            model.state = RealtimeNetworkModel.EState.CONNECTING;
            return true;
        }

        public void CreateRoom(RoomOptions roomOptions, TypedLobby typedLobby)
        {
            model.state = RealtimeNetworkModel.EState.JOINING;
            PhotonNetwork.CreateRoom(null, roomOptions, typedLobby);
        }

        public void JoinRoom(string roomName)
        {
            model.state = RealtimeNetworkModel.EState.JOINING;
            model.roomName = roomName;
            PhotonNetwork.JoinRoom(roomName);
        }

        public void JoinRandomRoom(RoomOptions roomOptions, TypedLobby typedLobby, string[] lobbyFilters, string[] expectedUsers)
        {
            model.state = RealtimeNetworkModel.EState.JOINING;
            _roomOptions = roomOptions;
            _typedLobby = typedLobby;
            _lobbyFilters = lobbyFilters;
            _lobbyFilterIndex = 0;
            JoinWithNextFilter();
        }

        private void JoinWithNextFilter()
        {
            if (_lobbyFilters == null || _lobbyFilterIndex >= _lobbyFilters.Length)
            {
                PhotonNetwork.CreateRoom(null, _roomOptions, _typedLobby);
                return;
            }
            string filter = _lobbyFilters[_lobbyFilterIndex++];
            PhotonNetwork.JoinRandomRoom(_roomOptions.CustomRoomProperties, _roomOptions.MaxPlayers, MatchmakingMode.FillRoom, _typedLobby, filter);
        }

        private void OnConnectedToMaster()
        {
            model.state = RealtimeNetworkModel.EState.CONNECTED;
        }

        private void OnJoinedLobby()
        {
            model.state = RealtimeNetworkModel.EState.CONNECTED;
        }

        private void OnPhotonRandomJoinFailed()
        {
            JoinWithNextFilter();
        }

        /// <summary>
        /// A room that could not be joined (or rejoined): its error code is kept for whoever
        /// waits on the join.
        /// </summary>
        private void OnPhotonJoinRoomFailed(object[] codeAndMessage)
        {
            RealTimeNetworkProxy.lastErrorCode = (short)codeAndMessage[0];
            model.state = PhotonNetwork.connected ? RealtimeNetworkModel.EState.CONNECTED : RealtimeNetworkModel.EState.DISCONNECTED;
        }

        private void OnJoinedRoom()
        {
            model.state = RealtimeNetworkModel.EState.FILLING_ROOM;
            model.roomName = PhotonNetwork.room.Name;
            model.isHighPingUser = PhotonNetwork.GetPing() > realtimeSettings.highPing;
        }

        private void OnLeftRoom()
        {
            if (model.state == RealtimeNetworkModel.EState.FILLING_ROOM)
            {
                model.state = PhotonNetwork.connected ? RealtimeNetworkModel.EState.CONNECTED : RealtimeNetworkModel.EState.DISCONNECTED;
            }
        }

        private void OnDisconnectedFromPhoton()
        {
            model.state = RealtimeNetworkModel.EState.DISCONNECTED;
        }
    }
}
