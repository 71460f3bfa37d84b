// Stand-in for the game server: one player's account.
namespace Zaltanix.GameServer
{
    public class Account
    {
        public string Id;
        public string Password;
        public string Nick = "guest";
        /// <summary>
        /// The last session given; an older session of this account answers ResultSessionAnotherDevice.
        /// </summary>
        public string Session;
        public string PushToken;
        public string SocialId;
        public string SocialNetwork;
        public int Elo;

        /// <summary>
        /// The "player" object of the replies.
        /// </summary>
        public object ToPlayer()
        {
            return new { id_user = Id, nick = Nick, linked = SocialId != null, elo = Elo };
        }
    }
}
