using Zaltanix.Core.Game.AssetsProviders;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bundles' scene: assets are provided from the game's downloaded bundles.
    /// </summary>
    public class BundlesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<BundleAssetProvider>().To<BundleAssetProvider>().AsSingle();
        }
    }
}
