using Zaltanix.Frameworks.MVC;
using zaltanix.buildings;
using zaltanix.core.model.character;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the game scene's own objects: its pooled-by-type controller, the character
    /// factory and the building system.
    /// </summary>
    public class GameInstaller : MonoInstaller
    {
        public PooledByTypeController pooledByTypeController;

        public override void InstallBindings()
        {
            Container.Bind<PooledByTypeController>().FromInstance(pooledByTypeController).AsSingle();
            Container.Bind<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>().To<CharacterFactory>().AsSingle();
            Container.Bind<BuildingSystem>().AsSingle();
        }
    }
}
