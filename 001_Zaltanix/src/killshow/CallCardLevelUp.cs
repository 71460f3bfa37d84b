/*
 * Request to /CardService/LevelUp for one card; on success, any prizes returned are published as a
 * gacha event.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;
using Newtonsoft.Json;
using zaltanix.coreserver.calls.gachas;

namespace zaltanix.killshow
{
    public class CallCardLevelUp : CallBase
    {
        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject(Id = "localplayer")]
        public GameDynamicModel dynamicData;

        [Inject]
        public CoreServerSettings serverSettings;

        /// <summary>
        /// Prizes from the response; when null, no event is sent.
        /// </summary>
        public GachaPrizesModel[] prizes;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/CardService/LevelUp";
        }

        [JsonIgnore]
        public int time
        {
            set
            {
                AddParameter("time", value.ToString());
            }
        }

        [JsonIgnore]
        public string cardId
        {
            set
            {
                // The card id goes out under the parameter name dynamicId.
                AddParameter("dynamicId", value);
            }
        }

        protected override void OnTerminatedOk()
        {
            if (prizes != null)
            {
                _messageBus.Notify(new EventGachaCallSuccessful(prizes));
            }
            base.OnTerminatedOk();
        }
    }
}
