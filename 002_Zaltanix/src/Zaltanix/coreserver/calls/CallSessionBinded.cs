/*
 * A call that adds the session from the server settings before the common parameters are added and
 * the call is queued.
 */
using UnityEngine;
using zaltanix.coreserver;
using Zenject;

namespace zaltanix.coreserver.calls	{
	public class CallSessionBinded : CallBase {
		[Inject]CoreServerSettings _serverSettings = default;
		public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null) {
			AddParameter("session", _serverSettings.session);
			base.Call(actionOnOk, actionOnFail);
		}

	}
}
