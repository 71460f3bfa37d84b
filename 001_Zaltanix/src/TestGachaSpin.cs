/*
 * Integration test that registers a new user, then launches one gacha spin and expects the first
 * prize to be gold. When registration succeeds, DoTest starts, resolves GachaSpinSystem and runs
 * TestSpinLaunch as a nested coroutine. Both spin callbacks report through Fail, which sets
 * _failed so that DoTest stops before Pass.
 */
using System.Collections;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls.user;
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using System;
using zaltanix.coreserver.calls.gachas;
using zaltanix.gacha;

[IntegrationTest.DynamicTestAttribute("TestGacha")]
[IntegrationTest.TimeoutAttribute(2.0f)]
public class TestGachaSpin : MonoBehaviour
{
	GachaSpinSystem _gachaSpinSystem;
	DiContainer _container;
	bool _failed;

	void Start()
	{
		var sceneContext = UnityEngine.Object.FindObjectOfType<SceneContext>();
		_container = sceneContext.Container;
		// Core game, login data management
		TestRegister();
	}

	void TestRegister()
	{
		CallUserRegister callUserRegister = _container.Resolve<CallUserRegister>();
		// Adding UtcNow to the device string gives each run a distinct device name.
		callUserRegister.device = "EDITOR TEST DEVICE-" + System.DateTime.UtcNow;
		callUserRegister.Call((CallBase callObject) =>
		{
			StartCoroutine(DoTest());
			return;
		}, (CallBase callObject) =>
		{
			IntegrationTest.Fail("Login error");
			return;
		});
	}

	private IEnumerator DoTest()
	{
		_gachaSpinSystem = _container.Resolve<GachaSpinSystem>();

		yield return StartCoroutine(TestSpinLaunch());
		if (_failed)
		{
			yield break;
		}

		yield return new WaitForSeconds(1);

		IntegrationTest.Pass();
	}

	private IEnumerator TestSpinLaunch()
	{
		_gachaSpinSystem.LaunchSpin("TEST_SPIN1", (gachaPrizes) =>
		{
			// Only the first prize is checked, and its json field must equal "gold".
			if (gachaPrizes[0].json != "gold")
			{
				Fail("TestSpinLaunch wrong prize");
			}
		},
		(errorCode) =>
		{
			Fail("TestSpinLaunch error: " + errorCode);
		});

		// This wait gives the spin callbacks time to run before DoTest reads _failed.
		yield return new WaitForSeconds(0.2f);
	}

	void Fail(string text)
	{
		IntegrationTest.Fail(text);
		_failed = true;
	}
}
