/*
 * Request to /IncrementalFlashSales/Refresh that carries only the session; on success, it
 * publishes EventRefreshWarehouses before the base completion.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;
using Newtonsoft.Json;
using Zaltanix.Kernel;

namespace zaltanix.killshow
{
    public class CallIncrementalFlashSalesRefresh : CallBase
    {
        [Inject(Id = "localplayer")]
        public GameDynamicModel dynamicData;

        [Inject]
        public CoreServerSettings serverSettings;

        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        [Inject]
        public void OnInject()
        {
            // serverSettings is injected before Zenject calls this method.
            AddParameter("session", serverSettings.session);
            command = "/IncrementalFlashSales/Refresh";
        }

        protected override void OnTerminatedOk()
        {
            _messageBus.Notify(new EventRefreshWarehouses());
            base.OnTerminatedOk();
        }
    }
}
