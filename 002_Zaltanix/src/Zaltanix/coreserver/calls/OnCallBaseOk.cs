/*
 * A bus event raised when a call succeeds; it carries the completed call.
 */
using UnityEngine;
using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls	{
	public class OnCallBaseOk : IMessageBusEvent {
		private CallBase _call;

		public OnCallBaseOk(CallBase call) {
			_call = call;
		}
		public CallBase CallObject {
			get {
				return _call;
			}
		}
	}
}
