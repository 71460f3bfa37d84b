/*
 * Builds the /SocialNetwork/UpdateLink request from the player id, the social account id and the
 * network's name, each added as a parameter when its setter is assigned.
 */
using Newtonsoft.Json;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Links a social network account to the player; the reply's player shows the link.
    /// </summary>
    public class CallUpdateLink : CallSessionBinded
    {
        /// <summary>
        /// Not JsonIgnored, unlike the setters, so the reply's player value deserializes into this
        /// injected field.
        /// </summary>
        [Inject(Id = "localplayer")]
        public UserModel player;

        public CallUpdateLink()
        {
            command = "/SocialNetwork/UpdateLink";
        }

        [JsonIgnore]
        public string idUser
        {
            set { AddParameter("id_user", value); }
        }

        [JsonIgnore]
        public string id
        {
            set { AddParameter("id", value); }
        }

        [JsonIgnore]
        public string socialNetwork
        {
            set { AddParameter("social_network", value); }
        }

        public class Factory : CallCreator<CallUpdateLink>
        {
        }
    }
}
