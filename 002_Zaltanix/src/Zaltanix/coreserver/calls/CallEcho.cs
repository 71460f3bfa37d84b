/*
 * An "echo" call with an optional "voice" parameter. Its result handlers only defer to CallBase.
 * The nested Factory lets CallFactory create it.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace zaltanix.coreserver.calls	{
	public class CallEcho : CallBase {
		
		public	string 		message				= string.Empty;
		
		#region ----------------------------------------------- CONSTRUCTOR

		public CallEcho() {
			this.command = "echo";
			
		}

		[JsonIgnore]
		public string voice {
			// This uses Dictionary.Add, so setting voice twice on the same call throws an
			// ArgumentException.
			set {
				callParameters.Add("voice", value);
			}
		}
		#endregion
		#region ----------------------------------------------- RESULT
		protected override void OnTerminatedOk() {
			base.OnTerminatedOk();
		}

		protected override void OnTerminatedFail() {
			base.OnTerminatedFail();
		}
		#endregion
		
		public class Factory : CallCreator<CallEcho> {
		
		}
	}
}
