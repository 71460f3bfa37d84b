/*
 * Three integration tests of the statistics provider, each seeding the KILLED_ZOMBIES statistic at
 * zero in the local player's dynamic model before asserting progress values. The basic test adds
 * one, the complex test adds five then one and expects six, and the negative test adds five then
 * minus five and expects the value to stay at five. All three share the TestStatistics group and
 * leave CleanData empty, so the seeded statistic remains afterwards.
 */
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Frameworks.Statistics;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Test.Statistics
{
	[IntegrationTest.DynamicTest("TestStatistics")]
    public class TestBasicStatistic : Zaltanix.Tests.Test
    {
        /// <summary>
        /// The id must match the one in DITestStatisticsInstaller's binding.
        /// </summary>
        [Inject(Id = "localplayer")] IGameDynamicModel _gameDynamicModel;
        [Inject] IStatisticsProvider _statisticsProvider;
        [Inject] Statistic.Factory _statisticsFactory;

        protected override void SetupData ()
        {
			// Resetting to zero here keeps the first assertion independent of earlier tests, since
			// the dynamic model is bound as a singleton.
			var statModel = new StatisticsDynamicModel { id="KILLED_ZOMBIES", int_value=0, string_value=string.Empty };
			_gameDynamicModel.SetStatistic (statModel.id, statModel);
        }

        protected override void DoTest ()
        {
			// The provider is expected to read the value seeded through the dynamic model.
			int progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 0, "Expected 0, received " + progress);
			// Trace: 0 plus 1 gives the expected 1.
			KillZombie ();
			progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 1, "Expected 1, received " + progress);

            IntegrationTest.Pass();
        }

		protected void KillZombie () {
			_statisticsProvider.AddProgress ("KILLED_ZOMBIES", 1);
		}

        protected override void CleanData ()
        {
        }
    }

	[IntegrationTest.DynamicTest("TestStatistics")]
	public class TestComplexStatistic : Zaltanix.Tests.Test
	{
		[Inject(Id = "localplayer")] IGameDynamicModel _gameDynamicModel;
		[Inject] IStatisticsProvider _statisticsProvider;
		[Inject] Statistic.Factory _statisticsFactory;

		protected override void SetupData ()
		{
			var statModel = new StatisticsDynamicModel { id="KILLED_ZOMBIES", int_value=0, string_value=string.Empty };
			_gameDynamicModel.SetStatistic (statModel.id, statModel);
		}

		protected override void DoTest ()
		{
			int progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 0, "Expected 0, received " + progress);
			// Trace: 0 plus 5 gives 5, then plus 1 gives 6.
			_statisticsProvider.AddProgress ("KILLED_ZOMBIES", 5);
			progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 5, "Expected 5, received " + progress);
			_statisticsProvider.AddProgress ("KILLED_ZOMBIES", 1);
			progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 6, "Expected 6, received " + progress);

			IntegrationTest.Pass();
		}

		protected override void CleanData ()
		{
		}
	}

	[IntegrationTest.DynamicTest("TestStatistics")]
	public class TestNegativeStatistic : Zaltanix.Tests.Test
	{
		[Inject(Id = "localplayer")] IGameDynamicModel _gameDynamicModel;
		[Inject] IStatisticsProvider _statisticsProvider;
		[Inject] Statistic.Factory _statisticsFactory;

		protected override void SetupData ()
		{
			var statModel = new StatisticsDynamicModel { id="KILLED_ZOMBIES", int_value=0, string_value=string.Empty };
			_gameDynamicModel.SetStatistic (statModel.id, statModel);
		}

		protected override void DoTest ()
		{
			int progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 0, "Expected 0, received " + progress);
			_statisticsProvider.AddProgress ("KILLED_ZOMBIES", 5);
			progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 5, "Expected 5, received " + progress);
			// A negative amount is expected to leave the value at 5 rather than bring it back to
			// 0.
			_statisticsProvider.AddProgress ("KILLED_ZOMBIES", -5);
			progress = _statisticsProvider.GetProgressValue ("KILLED_ZOMBIES");
			IntegrationTest.Assert(progress == 5, "Expected 5, received " + progress);

			IntegrationTest.Pass();
		}

		protected override void CleanData ()
		{
		}
	}
}
