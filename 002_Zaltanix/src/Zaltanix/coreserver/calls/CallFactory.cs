/*
 * A registry from call type to creator. A repeated registration is logged and ignored, so the
 * first creator stays. Create returns null after logging when a type is unknown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.coreserver.calls {
	public class CallFactory {
	
		protected Dictionary<Type, ICallCreator> factories = new Dictionary<Type, ICallCreator>();
		
		public void Add(Type t, ICallCreator f) {
			if (factories.ContainsKey(t)) {
				Debug.LogError("CallFactory already contains " + t + " registered call type");

			} else {
				factories[t] = f;
			}
		}

		public K Create<K>() where K : CallBase {
			
			if (factories.ContainsKey(typeof(K))) {
				
				// The "as K" cast also yields null if the creator builds a different type.
				return factories[typeof(K)].CreateCall() as K;
				
			} else {
				Debug.LogError("CallFactory::Create doesn't contains definition for " + typeof(K));
			}
			
			return null;
		}
	}
}
