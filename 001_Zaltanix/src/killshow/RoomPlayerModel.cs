using UniRx;

namespace zaltanix.killshow
{
    /// <summary>
    /// A player of the battle's room, a person or a bot: its team, the lobby step it reached, the
    /// character and cards it takes to the battle, and the character model once built. Each player
    /// numbers its own entities from nextEntityId.
    /// </summary>
    public class RoomPlayerModel
    {
        /// <summary>
        /// How many entity ids each player has for itself.
        /// </summary>
        public const int ENTITY_IDS_PER_PLAYER = 1000;

        public int roomPlayerId;
        public PhotonPlayer photonPlayer;
        public string userId;
        public string userName;
        public bool isBot;
        public string botId;
        public int teamId;
        public int nextEntityId;

        public ReactiveProperty<int> lobbyStep = new ReactiveProperty<int>(0);
        public ReactiveProperty<string> characterTemplateId = new ReactiveProperty<string>(null);
        public string[] arsenal = new string[0];
        public int characterLevel;

        public CharacterModel character;

        /// <summary>
        /// A player of no room: the menus' previews number their characters as player 0.
        /// </summary>
        public RoomPlayerModel() : this(0)
        {
        }

        public RoomPlayerModel(int newRoomPlayerId)
        {
            roomPlayerId = newRoomPlayerId;
            nextEntityId = (newRoomPlayerId + 1) * ENTITY_IDS_PER_PLAYER;
        }
    }
}
