/*
 * Checks the timing of an ExpirablePartialUniqueList<int> built with a lifetime argument of 2 and
 * the injected "TEST" ServerTimeController, whose ServerReferenceTime SetupData sets to 0. DoTest
 * registers a user through the injected factory and starts the coroutine only on success. The
 * coroutine adds one element, asserts its remaining time and expiry state at fixed waits, then
 * checks that SetAsUpdated makes the element fresh again.
 */
using Zaltanix.Kernel.Collections;
using Zaltanix.Core.Game.Utils;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls.user;
using UnityEngine;
using System.Collections;

namespace Zaltanix.Tests.ExpirablePartialList
{
	using Zenject;

	[IntegrationTest.DynamicTestAttribute("TestExpirablePartialList")]
	[IntegrationTest.TimeoutAttribute(10.0f)]
	public class TestExpirablePartialListExpiration : Test
	{
		[Inject(Id = "TEST")]
		private ServerTimeController _timeProvider;

		[Inject]
		private CallUserRegister.Factory _callRegisterFactory;

		private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;

		protected override void SetupData()
		{
			_timeProvider.ServerReferenceTime = 0;
			_expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 2);
		}

		protected override void DoTest()
		{
			CallUserRegister call = _callRegisterFactory.Create();
			call.Call((reply) =>
			{
				//Start test TestExpirablePartialListExpiration
				StartCoroutine(Coroutine());

			}, reply =>
			{
				IntegrationTest.Fail("Failed to register user.");
			});
			
		}

		private IEnumerator Coroutine()
		{
			// Add dummy element.
			_expirablePartialUniqueList.Add(1);
			// Time to expire should be 2 seconds from now.
			float timeToExpire = _expirablePartialUniqueList.CalculateTimeToExpire(1);
			// Right after Add, the remaining time must be at least 2.0, matching the constructor's
			// second argument.
			IntegrationTest.Assert(timeToExpire >= 2.0f, "Calculation for time to expire is incorrect. Calculated: " + timeToExpire + ", expeted: 2.0");
			// The element should not be expired yet, since it just got added.
			IntegrationTest.Assert(!_expirablePartialUniqueList.IsExpired(1), "Expired too soon.");
			yield return new WaitForSeconds(1.0f);
			// Time to expire should now be 1 second.
			timeToExpire = _expirablePartialUniqueList.CalculateTimeToExpire(1);
			// After 1.0 s of real time, the remaining time must have dropped to 1.0 or less.
			IntegrationTest.Assert(timeToExpire <= 1.0f, "Calculation for time to expire is incorrect. Calculated: " + timeToExpire + ", expected 1.0");
			yield return new WaitForSeconds(0.5f);
			// At 1.5 s the element must still be fresh; at 2.0 s and again at 3.0 s it must report
			// expired.
			IntegrationTest.Assert(!_expirablePartialUniqueList.IsExpired(1), "Item should have not expired");
			yield return new WaitForSeconds(0.5f);
			IntegrationTest.Assert(_expirablePartialUniqueList.IsExpired(1), "Item should have expired");
			yield return new WaitForSeconds(1.0f);
			IntegrationTest.Assert(_expirablePartialUniqueList.IsExpired(1), "Item should have expired");
			// SetAsUpdated restarts the element's lifetime, so IsExpired must be false immediately
			// afterwards.
			_expirablePartialUniqueList.SetAsUpdated(1);
			IntegrationTest.Assert(!_expirablePartialUniqueList.IsExpired(1), "Should not be expired just after updating.");
			// Pass is reported before the last 2.2 s wait, so the final expiry assert runs after
			// the result is already set; the 10 s timeout covers the roughly 5.2 s of waits.
			IntegrationTest.Pass();
			yield return new WaitForSeconds(2.2f);
			IntegrationTest.Assert(_expirablePartialUniqueList.IsExpired(1), "Should have expired");
			yield return null;
		}
	}
}
