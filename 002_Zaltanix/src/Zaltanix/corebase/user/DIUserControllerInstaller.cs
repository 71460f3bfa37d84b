/*
 * Binds the UserController instance assigned on this installer as a singleton under itself and all
 * its interfaces, and binds its InitialView as the UserView with id "localUserView".
 */
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.corebase;

namespace zaltanix.corebase.user
{
    public class DIUserControllerInstaller : MonoInstaller<DIUserControllerInstaller>
    {
        public UserController userController;

        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<UserController>().To<UserController>().FromInstance(userController).AsSingle();
            Container.Bind<UserView>().WithId("localUserView").FromInstance(userController.InitialView).AsSingle();
        }
    }
}
