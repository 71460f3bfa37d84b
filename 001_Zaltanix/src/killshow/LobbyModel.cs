using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// The room of a battle: its players by room player id and by Photon actor, its teams, the
    /// step the room reached (set by the master client) and when that step's countdown ends, in
    /// Photon time. The party (the friends the player goes to battle with, the local player not among
    /// them) outlasts the rooms, so Clear keeps it.
    /// </summary>
    public class LobbyModel
    {
        public RoomPlayerModel localPlayer;
        public int maxPlayers;
        public List<TeamModel> teams = new List<TeamModel>();
        public Dictionary<int, RoomPlayerModel> playersByRoomPlayerId = new Dictionary<int, RoomPlayerModel>();
        public Dictionary<int, RoomPlayerModel> playersByActorId = new Dictionary<int, RoomPlayerModel>();

        public int networkRoomLobbyStep;
        public double endCountdownTime;

        public bool isLobbyConnecting;
        public bool isLobbyInitialized;

        public List<PartyPlayerModel> partyPlayers = new List<PartyPlayerModel>();
        public bool isPartyLocked;

        public PartyPlayerModel GetPartyPlayerByNickName(string nickName)
        {
            return partyPlayers.Find(player => player.friendModel.Nick == nickName);
        }

        public bool AreAllPartyJoinConfirmed()
        {
            return partyPlayers.TrueForAll(player => player.isJoinConfirmed);
        }

        public void Clear()
        {
            localPlayer = null;
            maxPlayers = 0;
            teams.Clear();
            playersByRoomPlayerId.Clear();
            playersByActorId.Clear();
            networkRoomLobbyStep = 0;
            endCountdownTime = 0;
            isLobbyConnecting = false;
            isLobbyInitialized = false;
        }
    }
}
