/*
 * Registers the battle scene's dependencies in its Zenject container, in three kinds. The battle
 * systems are bound AsSingle, so the container makes one instance of each and shares it with every
 * injecting class. The scene's controllers, set on the installer, are bound FromInstance, so
 * injection hands out those exact objects. The server calls are bound with no scope, so they get a
 * new object per injection.
 */
using zaltanix.coreserver.calls;
using zaltanix.killshow;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the battle's scene: its systems, the scene objects that run it, and the
    /// battle's server calls (the game's data is DIGameInstaller's, in the project context).
    /// </summary>
    public class BattleInstaller : MonoInstaller
    {
        /// <summary>
        /// Set on the installer in the scene; the bindings below give these same objects to every
        /// class that injects their types.
        /// </summary>
        public GameController gameController;
        public BattleController battleController;
        public ServerBattleController serverBattleController;
        public LobbySystem lobbySystem;
        public MasterClientSystem masterClientSystem;
        public MatchmakingController matchmakingController;

        public override void InstallBindings()
        {
            // AsSingle makes one instance of each system in this container, built by the container
            // itself and shared by all its users.
            Container.Bind<BattleConfig>().AsSingle();
            Container.Bind<InputSystem>().AsSingle();
            Container.Bind<EntitySystem>().AsSingle();
            Container.Bind<CharacterSystem>().AsSingle();
            Container.Bind<SkillSystem>().AsSingle();
            Container.Bind<BuffSystem>().AsSingle();
            Container.Bind<MoveSystem>().AsSingle();
            Container.Bind<AttackSystem>().AsSingle();
            Container.Bind<HealthSystem>().AsSingle();
            Container.Bind<SightSystem>().AsSingle();
            Container.Bind<HideSystem>().AsSingle();
            Container.Bind<CoverSystem>().AsSingle();
            Container.Bind<ObstacleSystem>().AsSingle();
            Container.Bind<PathfindingSystem>().AsSingle();
            Container.Bind<AISystem>().AsSingle();
            Container.Bind<AnimationSystem>().AsSingle();
            Container.Bind<DeathAreaSystem>().AsSingle();
            Container.Bind<SupplyDropSystem>().AsSingle();
            Container.Bind<GoalSystem>().AsSingle();
            Container.Bind<PowerUpSystem>().AsSingle();
            Container.Bind<NetworkSystem>().AsSingle();
            Container.Bind<EntityHudSystem>().AsSingle();
            Container.Bind<OffScreenIndicatorSystem>().AsSingle();

            // FromInstance binds the component already in the scene rather than having the
            // container build one.
            Container.Bind<GameController>().FromInstance(gameController).AsSingle();
            Container.Bind<BattleController>().FromInstance(battleController).AsSingle();
            Container.Bind<ServerBattleController>().FromInstance(serverBattleController).AsSingle();
            Container.Bind<LobbySystem>().FromInstance(lobbySystem).AsSingle();
            Container.Bind<MasterClientSystem>().FromInstance(masterClientSystem).AsSingle();
            Container.Bind<MatchmakingController>().FromInstance(matchmakingController).AsSingle();

            // No scope is given, so Zenject's default transient scope makes a separate call object
            // for each injection.
            Container.Bind<CallBattleStart>();
            Container.Bind<CallBattleEnd>();
            Container.Bind<CallKillReport>();
            Container.Bind<CallBuyCharacterInGame>();
        }
    }
}
