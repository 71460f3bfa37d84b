/*
 * A bus event raised by ProcessResult for the another-device session error; it carries the failing
 * call.
 */
using UnityEngine;
using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls	{
	public class OnCallAnotherDeviceError : IMessageBusEvent {
		private CallBase _call;

		public OnCallAnotherDeviceError(CallBase call) {
			_call = call;
		}
		public CallBase CallObject {
			get {
				return _call;
			}
		}
	}
}
