/*
 * Checks that a new ExpirablePartialUniqueList<int>, built in SetupData from the injected "TEST"
 * time provider with a second argument of 1, starts with a Count of zero.
 */
using Zaltanix.Kernel.Collections;
using Zaltanix.Core.Game.Utils;

namespace Zaltanix.Tests.ExpirablePartialList
{
	using Zenject;

	[IntegrationTest.DynamicTestAttribute("TestExpirablePartialList")]
	public class TestExpirablePartialListCreation : Test
	{
		[Inject(Id = "TEST")]
		private ITimeProvider _timeProvider;

		private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;

		protected override void SetupData()
		{
			_expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 1);
		}

		protected override void DoTest()
		{
			// Verifying if list is empty.
			if (_expirablePartialUniqueList.Count != 0)
			{
				IntegrationTest.Fail();
			}

			IntegrationTest.Pass();
		}
	}
}
