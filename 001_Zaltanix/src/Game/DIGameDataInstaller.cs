/*
 * Binds the static and dynamic game models, keeping a "localplayer"-tagged dynamic model apart
 * from untagged transient ones.
 */
using zaltanix.coreserver;
using zaltanix.corebase;
using Zaltanix.Kernel;
using Zenject;

namespace Zaltanix.Game
{
    public class DIGameDataInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // FromResolve makes the interface hand back whatever the concrete binding on the next
            // line yields, so both share one instance.
            Container.Bind<IGameStaticModel>().To<GameStaticModel>().FromResolve();
            Container.Bind<GameStaticModel>().AsSingle().NonLazy();

            Container.Bind<GameDynamicModel>().WithId("localplayer").AsSingle().NonLazy();
            Container.Bind<GameDynamicModel>();
            Container.Bind<IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle().NonLazy();

            // Resolves the untagged concrete binding, which is transient, so each untagged request
            // gets a new model.
            Container.Bind<IGameDynamicModel>().To<GameDynamicModel>().FromResolve();
        }
    }
}
