/*
 * Zenject installer that binds the inspector-assigned RankingSettings asset as the instance
 * injected into RankingController.
 */
namespace zaltanix.ranking
{
    using Zenject;
    
    public class DIRankingInstaller : MonoInstaller
    {
        public RankingSettings rankingSettings;
        
        public override void InstallBindings()
        {
            Container.Bind<RankingSettings>().FromInstance(rankingSettings);
        }
    }
}
