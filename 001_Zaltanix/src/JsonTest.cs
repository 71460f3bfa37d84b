/*
 * Integration test that resolves the JSON system from the scene's Zenject container, deserializes
 * a fixed JSON string into TestJsonModel and passes only if every field matches. IsSameJsonModel
 * is public and static because the populate test reuses it as its checker. TestJsonModel is the
 * shape that all three JSON tests round-trip.
 */
using zaltanix.json;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTestAttribute("TestJson")]
[IntegrationTest.Timeout(2)]
public class TestDeserializeJson : MonoBehaviour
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

		// The dictionary keys are JSON strings "0" to "2", but they must come back as int keys,
		// because IsSameJsonModel looks them up with ContainsKey(i).
		var serializedJson = "{\"value1\":1,\"value2\":\"hola que tal\",\"value3\":3.5,\"internalDictionary\":{\"0\":{\"otherValue1\":[0],\"otherValue2\":[\"adios0\"]},\"1\":{\"otherValue1\":[0,1],\"otherValue2\":[\"adios0\",\"adios1\"]},\"2\":{\"otherValue1\":[0,1,2],\"otherValue2\":[\"adios0\",\"adios1\",\"adios2\"]}}}";
		var model = jsonSystem.DeserializeObject<TestJsonModel>(serializedJson);

		if (IsSameJsonModel(model))
		{
			IntegrationTest.Pass();
		}
		else
		{
			IntegrationTest.Fail();
		}
	}

	/// <summary>
	/// Returns false at the first mismatch. Entry i must hold two arrays of length i + 1, so key 2
	/// holds [0,1,2] and "adios0" to "adios2".
	/// </summary>
	public static bool IsSameJsonModel(TestJsonModel model)
	{
		if (model.value1 != 1)
		{
			return false;
		}

		if (model.value2 != "hola que tal")
		{
			return false;
		}

		// An exact float comparison works here because 3.5 is exactly representable as a float.
		if (model.value3 != 3.5f)
		{
			return false;
		}

		if (model.internalDictionary.Count != 3)
		{
			return false;
		}

		for (int i = 0; i < 3; i++)
		{
			if (!model.internalDictionary.ContainsKey(i))
			{
				return false;
			}

			var modelInternal = model.internalDictionary[i];

			if (modelInternal == null)
			{
				return false;
			}

			var arrayLength = i + 1;

			if (modelInternal.otherValue1.Length != arrayLength)
			{
				return false;
			}

			if (modelInternal.otherValue2.Length != arrayLength)
			{
				return false;
			}

			for (int j = 0; j < arrayLength; j++)
			{
				if (modelInternal.otherValue1[j] != j)
				{
					return false;
				}

				if (modelInternal.otherValue2[j] != "adios" + j)
				{
					return false;
				}
			}
		}

		return true;
	}
}

public class TestJsonModel
{
	public int value1;
	public string value2;
	public float value3;
	public Dictionary<int, TestJsonModelInternal> internalDictionary;

	public class TestJsonModelInternal
	{
		public int[] otherValue1;
		public string[] otherValue2;
	}
}
