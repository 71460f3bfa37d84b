/*
 * Exposes one RankingController, built at install time, both as itself and through
 * IRankingController.
 */
using zaltanix.ranking;
using UnityEngine;
using Zenject;

namespace Zaltanix.Game
{
    public class DIRankingInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IRankingController>().To<RankingController>().FromResolve();
            Container.Bind<RankingController>().AsSingle().NonLazy();
        }
    }
}
