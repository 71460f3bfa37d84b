/*
 * Integration test that loads game_data.json from the project's Assets/Tests/GameData folder and
 * populates the inspector-assigned TestData through IJsonSystem. It then logs each entry of the
 * static model's Buildings and passes. A deserialization exception is reported as a failure.
 */
using System.IO;
using zaltanix.corebase;
using zaltanix.json;
using Zaltanix.Kernel;
using Newtonsoft.Json;
using Zenject;
using System;
using Zaltanix.Core.Game.Base.Model.Inbox;

namespace zaltanix.test.gamedata
{
	[global::IntegrationTest.DynamicTestAttribute("TestGameData")]
	public class TestGameData : UnityEngine.MonoBehaviour
	{
		[UnityEngine.HideInInspector]
		public IJsonSystem jsonSystem;
		public TestData data;
		[UnityEngine.HideInInspector]
		public string json;

		void Start()
		{
			ResolveReferences();
			DoTest();
		}

		private void ResolveReferences()
		{
			var sceneContext = UnityEngine.Object.FindObjectOfType<SceneContext>();
			var container = sceneContext.Container;
			jsonSystem = container.Resolve<IJsonSystem>();
			// gameData is set to the container's IGameStaticModel before PopulateObject runs, so
			// the JSON is applied onto an object that already holds that model.
			data.gameData = container.Resolve<IGameStaticModel>();
			json = File.ReadAllText(UnityEngine.Application.dataPath + "/Tests/GameData/game_data.json");
		}

		private void DoTest()
		{
			try
			{
				UnityEngine.Debug.Log("#Test# Deserializing Json: " + json);
				jsonSystem.PopulateObject(json, data);
			}
			catch (Exception err)
			{
				global::IntegrationTest.Fail("Failed to deserialize json. Error: " + err);
			}

			
			foreach(String b in data.gameData.Buildings){
				UnityEngine.Debug.Log("#Test# " + b);
			}
			global::IntegrationTest.Pass();
		}
	}
}
