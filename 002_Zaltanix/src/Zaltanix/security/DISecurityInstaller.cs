/*
 * A Zenject installer whose binding step registers nothing.
 */
using Zenject;

namespace zaltanix.security {

	public class DISecurityInstaller : MonoInstaller<zaltanix.security.DISecurityInstaller> {

		public DISecurityInstaller() {
		}
		
		public override void InstallBindings () {
			
		}
	}
}
