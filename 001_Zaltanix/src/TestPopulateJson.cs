/*
 * Integration test that serializes the model from TestSerializeJson.CreateModel and populates an
 * empty TestJsonModel from that JSON. It passes only if TestDeserializeJson.IsSameJsonModel
 * accepts the result, so it depends on both serialization and population.
 */
using zaltanix.json;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTestAttribute("TestJson")]
[IntegrationTest.Timeout(2)]
public class TestPopulateJson : MonoBehaviour
{
	public IJsonSystem jsonSystem;

	void Start()
	{
		DoTest();
	}

	public void DoTest()
	{
		var sceneContext = FindObjectOfType<SceneContext>();
		var container = sceneContext.Container;
		jsonSystem = container.Resolve<IJsonSystem>();

		var serializedModel = TestSerializeJson.CreateModel();
		var serializedJson = jsonSystem.SerializeObject(serializedModel);
		var model = new TestJsonModel();
		jsonSystem.PopulateObject(serializedJson, model);

		if (TestDeserializeJson.IsSameJsonModel(model))
		{
			IntegrationTest.Pass();
		}
		else
		{
			IntegrationTest.Fail();
		}
	}
}
