using Zaltanix.Kernel.Collections;
using Zaltanix.Core.Game.Utils;
using System;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Tests.ExpirablePartialList
{
	using Zenject;

	[IntegrationTest.DynamicTestAttribute("TestExpirablePartialList")]
	public class TestExpirablePartialListRemoval : Test
	{
		[Inject(Id = "TEST")]
		private ServerTimeController _timeProvider;

		private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;

		protected override void SetupData()
		{
			_timeProvider.ServerReferenceTime = 0;
			// Server reference time is reset to 0 before the list is built on it.
			_expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 1);
		}

		protected override void DoTest()
		{
			// Adding element to list
			_expirablePartialUniqueList.Add(1);
			// Removing it from the list
			_expirablePartialUniqueList.Remove(1);
			// Checking whether element was removed or not.
			if (_expirablePartialUniqueList.Count > 0)
			{
				IntegrationTest.Fail("Element not removed properly.");
				return;
			}
			try
			{
				// Once the key is removed, IsExpired and IsComplete must throw for it. Their
				// return values are not used.
				_expirablePartialUniqueList.IsExpired(1);
				IntegrationTest.Fail("Should have thrown exception for missing element.");
				return;
			}
			catch (Exception)
			{
				// In this case it's expected to throw, because the element is not in the collection.
			}
			try
			{
				_expirablePartialUniqueList.IsComplete(1);
				IntegrationTest.Fail("Should have thrown exception for missing element.");
				return;
			}
			catch (Exception)
			{
				// In this case it's expected to throw, because the element is not in the collection.
			}

			IntegrationTest.Pass();
		}
	}
}
