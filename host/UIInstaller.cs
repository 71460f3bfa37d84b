using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.killshow;
using zaltanix.ui;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the scene's UI: the menus' provider and controller on the UI's root, the
    /// music system and the asset provider.
    /// </summary>
    public class UIInstaller : MonoInstaller
    {
        public MenuProvider menuProvider;
        public MenuController menuController;
        public FMODAudioSystem audioSystem;

        public override void InstallBindings()
        {
            Container.Bind<MenuProvider>().FromInstance(menuProvider).AsSingle();
            Container.Bind<MenuController>().FromInstance(menuController).AsSingle();
            Container.Bind<FMODAudioSystem>().FromInstance(audioSystem).AsSingle();
            Container.BindAllInterfacesAndSelf<AssetProvider>().To<AssetProvider>().AsSingle();
        }
    }
}
