using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.inapp
{
    /// <summary>
    /// Gives the player an in-app paid in the store: the server checks the store's receipt, which
    /// serves once, and gives the in-app's resources.
    /// </summary>
    public class CallInApp : CallInGame
    {
        public CallInApp()
        {
            command = "/InApp/Purchase";
        }

        [JsonIgnore]
        public string inAppId
        {
            set { AddParameter("inAppId", value); }
        }

        [JsonIgnore]
        public string receipt
        {
            set { AddParameter("receipt", value); }
        }

        public new class Factory : CallCreator<CallInApp>
        {
        }
    }
}
