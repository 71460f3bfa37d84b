/*
 * Request to /IncrementalFlashSales/Purchase for one sale and character; on success, it publishes
 * the returned prizes as a gacha event.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;
using Newtonsoft.Json;
using Zaltanix.Kernel;
using zaltanix.coreserver.calls.gachas;

namespace zaltanix.killshow
{
    public class CallIncrementalFlashSalesPurchase : CallBase
    {
        [Inject(Id = "localplayer")]
        public GameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject]
        public CoreServerSettings serverSettings;

        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        public string saleId
        {
            set
            {
                AddParameter("saleId", value);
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
            // Zenject calls this after field injection, so serverSettings is set here.
            AddParameter("session", serverSettings.session);
            command = "/IncrementalFlashSales/Purchase";
        }

        /// <summary>
        /// Published on success even when null, unlike the level-up calls, which skip a null array.
        /// </summary>
        public GachaPrizesModel[] prizes;

        protected override void OnTerminatedOk()
        {
            _messageBus.Notify(new EventGachaCallSuccessful(prizes));
            base.OnTerminatedOk();
        }
    }
}
