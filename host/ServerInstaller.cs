/*
 * Registers the server side's services in a Zenject container. The settings objects, the call
 * engine and the local user come from the installer's serialized fields, and the remaining
 * services are created by the container. Every call type gets its own factory, and each factory is
 * built eagerly. The local user's model is bound twice, with and without the "localplayer" id, so
 * code injecting either form receives the same object.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Authentication;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using zaltanix.coreserver.calls.itemservice;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.calls.inapp;
using zaltanix.coreserver.calls.inbox;
using zaltanix.coreserver.calls.quests;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.engine;
using zaltanix.kernel;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the server's prefab in the boot scene: the settings objects, the call
    /// engine, the calls (each factory registers its call in the CallFactory), the server clock,
    /// analytics, sign-in and the local player's account.
    /// </summary>
    public class ServerInstaller : MonoInstaller
    {
        /// <summary>
        /// Assigned on the prefab. InstallBindings hands out these exact objects, so whatever is
        /// set here is what every consumer of the bound type gets.
        /// </summary>
        public CoreServerSettings serverSettings;
        public GameSettings gameSettings;
        public KernelSettings kernelSettings;
        public WebCallEngine callEngine;
        public UserView localUserView;

        public override void InstallBindings()
        {
            // FromInstance with AsSingle makes every injection of CoreServerSettings receive this
            // one object rather than a container-made copy.
            Container.Bind<CoreServerSettings>().FromInstance(serverSettings).AsSingle();
            Container.Bind<GameSettings>().FromInstance(gameSettings).AsSingle();
            Container.Bind<KernelSettings>().FromInstance(kernelSettings).AsSingle();

            // Consumers depend on the interface; the container builds a single WebCallScheduler
            // the first time one is requested and shares it afterwards.
            Container.Bind<IWebCallScheduler>().To<WebCallScheduler>().AsSingle();
            // The engine is the scene's own component, supplied through the field rather than
            // constructed by the container.
            Container.Bind<IWebCallEngine>().FromInstance(callEngine).AsSingle();
            Container.Bind<ServerTimeController>().AsSingle();
            Container.Bind<IAnalyticsProvider>().To<LogAnalyticsProvider>().AsSingle();
            Container.Bind<IAuthenticationSystem>().To<GooglePlayAuthenticationSystem>().AsSingle();

            // One shared CallFactory, created by the container like the other AsSingle services.
            Container.Bind<CallFactory>().AsSingle();
            // NonLazy makes Zenject create each factory when the container starts rather than on
            // its first request, so these factories exist before any call is made.
            Container.BindFactory<CallEcho, CallEcho.Factory>().NonLazy();
            Container.BindFactory<CallUserRegister, CallUserRegister.Factory>().NonLazy();
            Container.BindFactory<CallUserLogin, CallUserLogin.Factory>().NonLazy();
            Container.BindFactory<CallUserUpdateToken, CallUserUpdateToken.Factory>().NonLazy();
            Container.BindFactory<CallUserChangeNick, CallUserChangeNick.Factory>().NonLazy();
            Container.BindFactory<CallCheckLink, CallCheckLink.Factory>().NonLazy();
            Container.BindFactory<CallUpdateLink, CallUpdateLink.Factory>().NonLazy();
            Container.BindFactory<CallCreate, CallCreate.Factory>().NonLazy();
            Container.BindFactory<CallFinishLevelUp, CallFinishLevelUp.Factory>().NonLazy();
            Container.BindFactory<CallFinishLevelUpInstantly, CallFinishLevelUpInstantly.Factory>().NonLazy();
            Container.BindFactory<CallLevelUp, CallLevelUp.Factory>().NonLazy();
            Container.BindFactory<CallLevelUpInstantly, CallLevelUpInstantly.Factory>().NonLazy();
            Container.BindFactory<CallBoost, CallBoost.Factory>().NonLazy();
            Container.BindFactory<CallProduce, CallProduce.Factory>().NonLazy();
            Container.BindFactory<CallCollect, CallCollect.Factory>().NonLazy();
            Container.BindFactory<CallItemMove, CallItemMove.Factory>().NonLazy();
            Container.BindFactory<CallItemSwap, CallItemSwap.Factory>().NonLazy();
            Container.BindFactory<CallItemRemove, CallItemRemove.Factory>().NonLazy();
            Container.BindFactory<CallItemImprove, CallItemImprove.Factory>().NonLazy();
            Container.BindFactory<CallItemCraft, CallItemCraft.Factory>().NonLazy();

            Container.BindFactory<CallQuestsRefresh, CallQuestsRefresh.Factory>().NonLazy();
            Container.BindFactory<CallQuestsClaim, CallQuestsClaim.Factory>().NonLazy();
            Container.BindFactory<CallInBoxClaim, CallInBoxClaim.Factory>().NonLazy();
            Container.BindFactory<CallGachaSpin, CallGachaSpin.Factory>().NonLazy();
            Container.BindFactory<CallPurchaseSale, CallPurchaseSale.Factory>().NonLazy();
            Container.BindFactory<CallInApp, CallInApp.Factory>().NonLazy();
            Container.BindFactory<CallInGame, CallInGame.Factory>().NonLazy();
            Container.BindFactory<CallRefreshRanking, CallRefreshRanking.Factory>().NonLazy();

            // Model is read once, at install time. If the view later swaps its Model for another
            // object, consumers keep the one bound here.
            Container.Bind<UserModel>().FromInstance(localUserView.Model).AsCached();
            // Both bindings use the same instance, so [Inject(Id = "localplayer")] fields and
            // unnamed UserModel injections share one model.
            Container.Bind<UserModel>().WithId("localplayer").FromInstance(localUserView.Model).AsCached();
            // A single CallUserController answers requests both for its class and for each
            // interface it implements.
            Container.BindAllInterfacesAndSelf<CallUserController>().To<CallUserController>().AsSingle();
        }
    }
}
