/*
 * Registers the friends feature with Zenject: FriendsSystem is one shared instance built at
 * install time, and each friend server call type gets a factory so callers can create a fresh call
 * object per request.
 */
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.friends;
using UnityEngine;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Installers
{
    internal class DIFriendSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<FriendsSystem>().AsSingle().NonLazy();

            // Bind without a scope is transient, so each injection of these call types builds a
            // new instance; CallCancel is reachable only through its factory.
            Container.Bind<CallInvite>();
            Container.Bind<CallAccept>();
            Container.Bind<CallRemove>();
            Container.Bind<CallRefresh>();

            Container.BindFactory<CallInvite, CallInvite.Factory>().NonLazy();
            Container.BindFactory<CallAccept, CallAccept.Factory>().NonLazy();
            Container.BindFactory<CallRemove, CallRemove.Factory>().NonLazy();
            Container.BindFactory<CallCancel, CallCancel.Factory>().NonLazy();
            Container.BindFactory<CallRefresh, CallRefresh.Factory>().NonLazy();
        }
    }
}
