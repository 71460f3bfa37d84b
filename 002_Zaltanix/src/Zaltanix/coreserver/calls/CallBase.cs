/*
 * Base for server calls. A subclass sets its command and parameters. Call adds the common
 * parameters, stores the callbacks and queues the call on the injected web call engine.
 * ProcessResult then branches on the public result and errorCode fields. On success it raises
 * OnCallBaseOk and runs the ok callback. On failure it sends an analytics error with the session
 * value masked, raises a maintenance or another-device event for those codes, and runs the fail
 * callback unless the kernel settings block it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Zaltanix.Core.Analytics;
using Newtonsoft.Json;
using Zaltanix.Messaging;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.kernel;
using Zenject;

namespace zaltanix.coreserver.calls {
	public class CallBase {

		/// <summary>
		/// The declaration order gives these the values 0, 1 and 2, which match the integers stored
		/// in result.
		/// </summary>
		public enum eResult {
			RESULT_FATAL_ERROR,
			RESULT_OK,
			RESULT_CALL_ERROR
		}

		public enum ePriority {
			PRIORITY_NORMAL,
			PRIORITY_URGENT,
			PRIORITY_NOW
		}
		#region SERVER INJECTION
		//------------------------------------------------------------------------
		// SERVER INJECTION 
		//------------------------------------------------------------------------
		[Inject][JsonIgnore]public zaltanix.coreserver.engine.IWebCallEngine						callEngine;					
		[Inject] private	  zaltanix.corebase.GameSettings				_gameSettings;
		[HideInInspector] [Inject] public	  Zaltanix.Core.Analytics.IAnalyticsProvider _analyticsProvider;
		[Inject] public	  Zaltanix.Kernel.IMessageBusGlobalSubscriber 			_messageBus;
		[Inject] public zaltanix.coreserver.controllers.ServerTimeController 			_serverTimeController;
		[Inject] private	  zaltanix.kernel.KernelSettings				_kernelSettings;
		//------------------------------------------------------------------------
		// SERVER VARS 
		//------------------------------------------------------------------------
		protected int										_leftTries					= 0;
		protected ePriority									_priority					= ePriority.PRIORITY_NORMAL;
		protected string									_command					= string.Empty;
		
		/// <summary>
		/// The default of 0 counts as a fatal error until result is set. ProcessResult treats
		/// anything other than 1 as a failure.
		/// </summary>
		public	  int										result						= 0; // 0 Fatal Error, 1 Ok, 2 Call Error
		public	  Dictionary<string, object>				callParameters				= new Dictionary<string, object>();
		/// <summary>
		/// ProcessResult compares this against ErrorCodes constants; -1 matches neither special
		/// case here.
		/// </summary>
		public    int 										errorCode                  	= -1;
		
		protected System.Action<CallBase>					_actionOnOk					= null;
		protected System.Action<CallBase>					_actionOnFail				= null;
		#endregion
		#region PROPERTIES
		//------------------------------------------------------------------------
		// PROPERTIES
		//------------------------------------------------------------------------
		
		[JsonIgnore]
		public string command {
			get {
				return _command;
			}
			protected set {
				this._command = value;
			}
		}

		/// <summary>
		/// Json.NET serializes public members by default. JsonIgnore keeps this property out, while
		/// result, callParameters and errorCode stay in.
		/// </summary>
		[JsonIgnore]
		public ePriority priority {
			get {
				return _priority;
			}
		}

		[JsonIgnore]
		public int	leftTries {
			get {
				return _leftTries;
			}
			set {
				_leftTries = value;
			}
		}
		#endregion
		#region PUBLIC_METHODS
		//------------------------------------------------------------------------
		// PUBLIC_METHODS
		//------------------------------------------------------------------------
		public virtual void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null) {
			
			
			// The common parameters overwrite any same-named ones already present. Overrides that
			// need more, such as the session, add them before calling base.Call.
			AddParameter("version", this._gameSettings.APP_VERSION);
			this.AddParameter<int>("protocol_version", 2);
			this.AddParameter("os", "ANDROID");
			this.AddParameter<int>("time_zone_diff", this._serverTimeController.GetHoursDifferenceWithServer());
			_actionOnOk 	= actionOnOk;
			_actionOnFail	= actionOnFail;
			
			// The callbacks are stored before queuing, so they are in place whenever ProcessResult
			// runs.
			this.callEngine.AddNewCall(this);
		}
		#endregion
		
		/// <summary>
		/// Inserts the parameter or overwrites it, so the last value set for a key wins.
		/// </summary>
		protected void AddParameter(string parameter, string value) {
			if (this.callParameters.ContainsKey(parameter)) {
				this.callParameters[parameter] = value;
			} else {
				this.callParameters.Add(parameter, value);
			}
		}
		protected void AddParameter<K>(string parameter, K value) {
			if (this.callParameters.ContainsKey(parameter)) {
				this.callParameters[parameter] = value;
			} else {
				this.callParameters.Add(parameter, value);
			}
		}
		#region PROTECTED_METHODS
		//------------------------------------------------------------------------
		// PROTECTED_METHODS
		//------------------------------------------------------------------------
		protected virtual void OnTerminatedOk() {
			// The bus event is sent before the callback, so global listeners see the success
			// first.
			this._messageBus.Notify<OnCallBaseOk>(new OnCallBaseOk (this));
			if (_actionOnOk != null) {
				_actionOnOk(this);
			}
		}
		
		/// <summary>
		/// No bus event is sent here. The failure events are raised in ProcessResult before this
		/// runs.
		/// </summary>
		protected virtual void OnTerminatedFail() {
			if (_actionOnFail != null) {
				_actionOnFail(this);
			}
		}
		#endregion
		#region ----------------------------------------------------------------- RESULT
		/// <summary>
		/// Both fatal results (0) and call errors (2) take the failure branch.
		/// </summary>
		public void ProcessResult() {

			if (this.result == (int)eResult.RESULT_OK) {
				OnTerminatedOk();
			} else {
				// Any exception in the reporting block is swallowed. For example, a null parameter
				// value throws on ToString, which skips the events and analytics, but the fail
				// callback decision below still runs.
				var blockInvalidSessionCondition = true;
				
				try {

					Dictionary<string, string> parameters = new Dictionary<string, string>();

					foreach (KeyValuePair<string, object> parameter in this.callParameters) {
						// The session value is replaced with "***", so the session string never
						// reaches the analytics JSON.
						parameters.Add(parameter.Key, parameter.Key == "session" ? "***" : parameter.Value.ToString());
					}
					
					if (errorCode == ErrorCodes.ServerUnderMaintenance) {
						this._messageBus.Notify<OnCallMaintenanceError>(new OnCallMaintenanceError (this));
						
						this._analyticsProvider.SendEvent (new ErrorEvent ("RESULT 2 MAINTENANCE", ErrorEvent.ESeverity.Warning, Newtonsoft.Json.JsonConvert.SerializeObject(parameters)));
					} else if (errorCode == ErrorCodes.ResultSessionAnotherDevice) {
						// Clearing this flag is what can suppress the fail callback below.
						blockInvalidSessionCondition = false;
						this._messageBus.Notify<OnCallAnotherDeviceError>(new OnCallAnotherDeviceError(this));
						
						this._analyticsProvider.SendEvent (new ErrorEvent ("RESULT 2 ANOTHER DEVICE SESSION", ErrorEvent.ESeverity.Warning, Newtonsoft.Json.JsonConvert.SerializeObject(parameters)));
					} else {
						this._analyticsProvider.SendEvent (new ErrorEvent ("RESULT 2 ON CALL " + this.command, ErrorEvent.ESeverity.Warning, Newtonsoft.Json.JsonConvert.SerializeObject(parameters)));
					}
				} catch (Exception) {
					
				}
				
				// When BlockCallOnInvalidSession is false, the fail callback always runs. When it
				// is true, the callback runs unless the error was the another-device session code.
				var canRetryWhenResultTwo = _kernelSettings.BlockCallOnInvalidSession && blockInvalidSessionCondition || !_kernelSettings.BlockCallOnInvalidSession;
				if (canRetryWhenResultTwo) {
					OnTerminatedFail();
				}
			}
		}
		#endregion
	}
}
