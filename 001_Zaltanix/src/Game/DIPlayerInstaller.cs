/*
 * Registers Player as transient, so every injection or resolve creates a new Player.
 */
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace zaltanix.game
{
    public class DIPlayerInstaller : MonoInstaller<DIPlayerInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<zaltanix.corebase.Player>();
        }
    }
}
