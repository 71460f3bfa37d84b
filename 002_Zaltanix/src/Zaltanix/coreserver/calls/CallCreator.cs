/*
 * A Zenject factory for one call type T. When injected, it registers itself with CallFactory under
 * typeof(T), and CallFactory.Create<T> then builds calls through it.
 */
using zaltanix.kernel;
using UnityEngine;
using Zenject;

namespace zaltanix.coreserver.calls {
	
	public class CallCreator<T> : Factory<T>, ICallCreator 
		where T : CallBase {
		
		[Inject] private CallFactory callFactory;

		[Inject]
		public void OnInject () {
			callFactory.Add(typeof(T),this);
		}
		
		public virtual CallBase CreateCall () {
			return Create() as CallBase;
		}
	}
}
