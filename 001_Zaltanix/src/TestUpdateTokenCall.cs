/*
 * Integration test that registers a user with a fixed device name and, on success, sends an
 * update-token call with test language and token values. It passes only when both calls succeed,
 * and either error callback fails it.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using System;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTestAttribute("TestWebEngine")]
[IntegrationTest.TimeoutAttribute(30.0f)]
public class TestUpdateTokenCall : MonoBehaviour
{
	public CallUserUpdateToken callUpdateToken;

	void Start()
	{
		gameObject.AddComponent<ZenjectBinding>();
		DoTest();
	}

	public void DoTest()
	{
		var sceneContext = UnityEngine.Object.FindObjectOfType<SceneContext>();
		var container = sceneContext.Container;
		// The call is resolved up front and kept in a field so that DoTestToken can use it from
		// inside the registration callback.
		callUpdateToken = container.Resolve<CallUserUpdateToken>();
		CallUserRegister callUserRegister = container.Resolve<CallUserRegister>();
		callUserRegister.device = "EDITOR TEST DEVICE";
		callUserRegister.Call((CallBase callRegisterResult) =>
		{
			DoTestToken();
			return;
		}, (CallBase callRegisterResult) =>
		{
			IntegrationTest.Fail();
			return;
		});
	}

	protected void DoTestToken()
	{
		callUpdateToken.language = "EDITOR TEST DEVICE";
		callUpdateToken.token = "EDITOR TEST DEVICE";
		callUpdateToken.Call((CallBase callObject) =>
		{
			IntegrationTest.Pass();
			return;
		}, (CallBase callObject) =>
		{
			IntegrationTest.Fail();
			return;
		});
	}
}
