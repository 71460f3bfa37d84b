/*
 * Registers item types: ItemSystem is shared as one instance, while ItemDynamicModel, Item and
 * Inventory are transient, so each request builds a new object.
 */
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace zaltanix.game
{
    public class DIItemInstaller : MonoInstaller<DIItemInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<zaltanix.corebase.ItemDynamicModel>();
            Container.Bind<zaltanix.corebase.Item>();
            Container.Bind<zaltanix.corebase.ItemSystem>().AsSingle();

            Container.Bind<zaltanix.corebase.Inventory>();
        }
    }
}
