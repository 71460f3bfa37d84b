using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls	{
	/// <summary>
	/// Published when the server refuses a call because it is under maintenance.
	/// </summary>
	public class OnCallMaintenanceError : IMessageBusEvent {
		private CallBase _call;

		public OnCallMaintenanceError(CallBase call) {
			_call = call;
		}
		public CallBase CallObject {
			get {
				return _call;
			}
		}
	}
}
