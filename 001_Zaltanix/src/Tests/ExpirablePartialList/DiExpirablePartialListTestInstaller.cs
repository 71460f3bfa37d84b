/*
 * Binds a single ServerTimeController under id "TEST", as itself and as its interfaces, for the
 * list tests' [Inject(Id = "TEST")] fields.
 */
using Zaltanix.Kernel.Collections;
using Zaltanix.Core.Game.Utils;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Tests.ExpirablePartialList
{
	using Zenject;

	public class DiExpirablePartialListTestInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.BindAllInterfacesAndSelf<ServerTimeController>().WithId("TEST").To<ServerTimeController>().AsSingle();
		}
	}
}
