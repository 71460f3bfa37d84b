/*
 * Zenject installer for the MVC test scene. It binds the two scene controllers as given instances
 * and lets the container create PurrController and TestMvcInjectedSystem. Each is bound as single
 * under its interfaces and its own type, so views can inject them.
 */
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC
{
	public class DIAnimalsInstaller : MonoInstaller
	{
		public AnimalsController AnimalsController;
		public LaserController LaserController;

		public override void InstallBindings()
		{
			Container.BindAllInterfacesAndSelf<LaserController>()
				.To<LaserController>().FromInstance(LaserController).AsSingle();

			Container.BindAllInterfacesAndSelf<AnimalsController>()
				.To<AnimalsController>().FromInstance(AnimalsController).AsSingle();

			Container.BindAllInterfacesAndSelf<PurrController>()
				.To<PurrController>().AsSingle();

			Container.BindAllInterfacesAndSelf<TestMvcInjectedSystem>()
				.To<TestMvcInjectedSystem>().AsSingle();
		}
	}
}
