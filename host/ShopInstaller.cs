using zaltanix.gacha;
using zaltanix.inapp;
using zaltanix.video;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the shop's prefab that the game's scenes hold: the prize wheels, the store
    /// purchases (in-app, with the store's prices, and in-game) and the video ads.
    /// </summary>
    public class ShopInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<GachaSpinSystem>().AsSingle();
            Container.BindAllInterfacesAndSelf<InAppSystem>().To<InAppSystem>().AsSingle();
            Container.BindAllInterfacesAndSelf<InGameSystem>().To<InGameSystem>().AsSingle();
            Container.BindAllInterfacesAndSelf<NativeInAppSystem>().To<NativeInAppSystem>().AsSingle();
            Container.Bind<VideoAdSystem>().AsSingle();
        }
    }
}
