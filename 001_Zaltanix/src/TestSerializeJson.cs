/*
 * Integration test that builds a known TestJsonModel with CreateModel and serializes it through
 * the container's JSON system. It passes only on an exact string match with SERIALIZED_JSON, so
 * field order, spacing and number formatting all matter. CreateModel is also reused by the
 * populate test.
 */
using zaltanix.json;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTestAttribute("TestJson")]
[IntegrationTest.Timeout(2)]
public class TestSerializeJson : MonoBehaviour
{
	public IJsonSystem jsonSystem;
	public const string SERIALIZED_JSON = "{\"value1\":1,\"value2\":\"hola que tal\",\"value3\":3.5,\"internalDictionary\":{\"0\":{\"otherValue1\":[0],\"otherValue2\":[\"adios0\"]},\"1\":{\"otherValue1\":[0,1],\"otherValue2\":[\"adios0\",\"adios1\"]},\"2\":{\"otherValue1\":[0,1,2],\"otherValue2\":[\"adios0\",\"adios1\",\"adios2\"]}}}";

	void Start()
	{
		DoTest();
	}

	public void DoTest()
	{
		var sceneContext = FindObjectOfType<SceneContext>();
		var container = sceneContext.Container;
		jsonSystem = container.Resolve<IJsonSystem>();

		var model = CreateModel();
		var serializedJson = jsonSystem.SerializeObject(model);
		if (serializedJson == SERIALIZED_JSON)
		{
			IntegrationTest.Pass();
		}
		else
		{
			IntegrationTest.Fail();
		}
	}

	public static TestJsonModel CreateModel()
	{
		var model = new TestJsonModel();
		model.value1 = 1;
		model.value2 = "hola que tal";
		model.value3 = 3.5f;
		model.internalDictionary = new Dictionary<int, TestJsonModel.TestJsonModelInternal>();
		// Key i gets arrays of length i + 1 holding 0 to i and "adios0" up to "adios" + i. For i =
		// 1 that is [0,1] and ["adios0","adios1"], matching the constant.
		for (int i = 0; i < 3; i++)
		{
			var modelInternal = new TestJsonModel.TestJsonModelInternal();
			var arrayLength = i + 1;
			modelInternal.otherValue1 = new int[arrayLength];
			modelInternal.otherValue2 = new string[arrayLength];
			for (int j = 0; j < arrayLength; j++)
			{
				modelInternal.otherValue1[j] = j;
				modelInternal.otherValue2[j] = "adios" + j;
			}
			model.internalDictionary.Add(i, modelInternal);
		}
		return model;
	}
}
