/*
 * Request to /Buy/CharacterInGame for one character, identified by in-game id and character id; on
 * success it publishes EventRefreshWarehouses before the base completion.
 */
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.killshow
{
    public class CallBuyCharacterInGame : CallBase
    {
        [Inject(Id = "localplayer")]
        public GameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject]
        public CoreServerSettings serverSettings;

        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        public string inGameId
        {
            set
            {
                AddParameter("inGameId", value);
            }
        }

        public string characterId
        {
            set
            {
                AddParameter("characterId", value);
            }
        }

        [Inject]
        public void OnInject()
        {
            // Zenject runs this after field injection, so serverSettings is available for the
            // session parameter.
            AddParameter("session", serverSettings.session);
            command = "/Buy/CharacterInGame";
        }

        protected override void OnTerminatedOk()
        {
            _messageBus.Notify<EventRefreshWarehouses>(new EventRefreshWarehouses());
            base.OnTerminatedOk();
        }
    }
}
