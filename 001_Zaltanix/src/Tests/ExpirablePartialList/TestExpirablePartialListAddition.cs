using Zaltanix.Kernel.Collections;
using Zaltanix.Core.Game.Utils;
using System;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Tests.ExpirablePartialList
{
	using Zenject;

	[IntegrationTest.DynamicTestAttribute("TestExpirablePartialList")]
	public class TestExpirablePartialListAddition : Test
	{
		[Inject(Id = "TEST")]
		private ServerTimeController _timeProvider;

		private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;

		protected override void SetupData()
		{
			// Server reference time is reset to 0 so the list's timestamps start from a known
			// base.
			_timeProvider.ServerReferenceTime = 0;
			// The expiration test treats this last argument as the lifetime in seconds. Here it is
			// 1.
			_expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 1);
		}

		protected override void DoTest()
		{
			// Adding element to list
			_expirablePartialUniqueList.Add(1);
			// Checking whether element was added or not.
			if (_expirablePartialUniqueList.Count < 1)
			{
				IntegrationTest.Fail("Element not registered in the list as intended.");
				return;
			}
			// If element added, it should be partial yet, otherwise the verification will not be working, so the foundation to pass this test is not solid.
			if (_expirablePartialUniqueList.IsComplete(1))
			{
				IntegrationTest.Fail("Elements are not partial by default.");
				return;
			}
			// If element added, it should be up-to-date yet, otherwise the creation of those elements might be set in the past.
			if (_expirablePartialUniqueList.IsExpired(1))
			{
				IntegrationTest.Fail("Recently added element is already expired when it shouldn't.");
				return;
			}
			// Adding a duplicate should throw exception.
			try
			{
				// A second Add of the same key must throw. The Fail below is reached only if it
				// does not throw.
				_expirablePartialUniqueList.Add(1);
				IntegrationTest.Fail("Should have thrown exception with duplicate element.");
				return;
			}
			catch (Exception)
			{
				// In this case it's expected to throw, because the element has already been added.
			}

			IntegrationTest.Pass();
		}
	}
}
