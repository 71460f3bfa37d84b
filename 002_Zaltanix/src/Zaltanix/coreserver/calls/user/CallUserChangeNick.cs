using Newtonsoft.Json;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Gives a guest player a nick; the reply's player holds the nick as the server keeps it.
    /// </summary>
    public class CallUserChangeNick : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        public UserModel player;

        public CallUserChangeNick()
        {
            command = "/User/ChangeNick";
        }

        [JsonIgnore]
        public string nick
        {
            set { AddParameter("nick", value); }
        }

        public class Factory : CallCreator<CallUserChangeNick>
        {
        }
    }
}
