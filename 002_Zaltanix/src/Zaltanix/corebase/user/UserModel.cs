using Newtonsoft.Json;
using UniRx;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The player's account as the server sends it in a reply's "player" object. A new player's
    /// nick is "guest" until changed; then the server keeps it as "name#id_user".
    /// </summary>
    public class UserModel
    {
        public string id_user;

        [JsonIgnore]
        public string Id
        {
            get { return id_user; }
        }

        [JsonIgnore]
        public ReactiveProperty<string> nick = new ReactiveProperty<string>(string.Empty);

        [JsonProperty("nick")]
        private string NickValue
        {
            get { return nick.Value; }
            set { nick.Value = value; }
        }

        [JsonIgnore]
        public ReactiveProperty<int> elo = new ReactiveProperty<int>(0);

        [JsonProperty("elo")]
        private int EloValue
        {
            get { return elo.Value; }
            set { elo.Value = value; }
        }

        /// <summary>
        /// Empty while the player is in no clan; clanName is what the chat shows.
        /// </summary>
        public string clanId = string.Empty;
        public string clanName = string.Empty;

        /// <summary>
        /// Whether a social network account is linked to this player.
        /// </summary>
        [JsonProperty("linked")]
        public bool IsUserModelLinked { get; private set; }
    }
}
