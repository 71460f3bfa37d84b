using System;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.gacha
{
    /// <summary>
    /// Spins the prize wheels through the server and announces what was won.
    /// </summary>
    public class GachaSpinSystem
    {
        [Inject] private CallFactory _callFactory;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// onError gets the call's error code.
        /// </summary>
        public void LaunchSpin(string spinId, Action<GachaPrizesModel[]> onPrizes, Action<int> onError)
        {
            var call = _callFactory.Create<CallGachaSpin>();
            call.spinId = spinId;
            call.Call(callObject =>
            {
                _messageBus.Notify(new EventGachaCallSuccessful(call.prizes));
                onPrizes?.Invoke(call.prizes);
            }, callObject => onError?.Invoke(callObject.errorCode));
        }
    }
}
