/*
 * Integration test for asset loading from bundles. It takes the asset provider and static game
 * model from the scene's Zenject container and registers a user with the server. Only a successful
 * registration starts a coroutine that downloads two asset bundles from local file URLs. Each
 * bundle's asset names are written to PlayerPrefs as short name to bundle name, and both bundle
 * models go into a dictionary that replaces the static model's bundles. The test then requests
 * three assets by name and passes only if "redGoldIcon" came back null while the other two came
 * back non-null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Bundles;
using Zaltanix.Game;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;

namespace Zaltanix.Assets.Tests.Bundles
{
    [IntegrationTest.DynamicTest("TestBundles")]
    [IntegrationTest.Timeout(30)]
    public class TestBundleProvider : MonoBehaviour
    {
        private DiContainer _container;
        private IAssetProvider assetProvider;
        private IGameStaticModel gameModel;
        
        private void Start()
        {
            SceneContext sceneContext = FindObjectOfType<SceneContext>();
            _container = sceneContext.Container;
            assetProvider = _container.Resolve<IAssetProvider>();
            gameModel = _container.Resolve<IGameStaticModel>();
            TestRegister();
        }

        private void TestRegister()
        {
            CallUserRegister callReq = _container.Resolve<CallUserRegister>();
            // Appending the current UTC time makes the device string differ between runs.
            callReq.device = "EDITOR TEST DEVICE-"+DateTime.UtcNow;
            callReq.Call(
                delegate (CallBase callObject) { StartCoroutine(DownloadBundles()); }, 
                delegate (CallBase callObject) { IntegrationTest.Fail("Login error"); }
            );
        }
        
        private IEnumerator DownloadBundles()
        {
            // Yields one frame at a time until Unity's cache is ready, because the hash-based
            // GetAssetBundle requests below go through the cache.
            while (!Caching.ready)
            {
                 yield return null;
            }
            Dictionary<string, BundleModel> assetsDB = new Dictionary<string, BundleModel>();
            TestBundleModel demoModel1 = new TestBundleModel("demobundle-android", 
                "file:///" + Application.dataPath + "/Bundles/Build/Android", 
                "4d80bd3d9dd35a86144d4dab0464f5c1",
                "1124090874");
            UnityWebRequest request = UnityWebRequest.GetAssetBundle(demoModel1.URL, demoModel1.HASH, demoModel1.CRC);
            yield return request.Send();
            AssetBundle bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;
            LoadNames(assetsDB, bundle, demoModel1);
            // Unloads the bundle and its loaded objects once the names are recorded; only the
            // PlayerPrefs entries and the dictionary entry remain.
            bundle.Unload(true);
            
            TestBundleModel demoModel2 = new TestBundleModel("demobundle2-android", 
                "file:///" + Application.dataPath + "/Bundles/Build/Android/", 
                "59237829249dde59242c8d490272419f",
                "2707450591");
            request = UnityWebRequest.GetAssetBundle(demoModel2.URL, demoModel2.HASH, demoModel2.CRC);
            yield return request.Send();
            bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;
            LoadNames(assetsDB, bundle, demoModel2);
            bundle.Unload(true);
            
            ((GameStaticModel) gameModel).bundles = assetsDB;
            DoTest();
        }

        private void LoadNames(Dictionary<string, BundleModel> assetsDB, AssetBundle bundle, BundleModel model)
        {
            string[] assetNames = bundle.GetAllAssetNames();
            for (int i = 0; i < assetNames.Length; i++)
            {
                // Example: "assets/icons/goldicon.prefab" splits to "goldicon.prefab", and cutting
                // at the last '.' gives "goldicon". A name with no '.' makes LastIndexOf return
                // -1, so Substring throws. A short name present in both bundles is overwritten
                // with the later bundle's name.
                string[] parts = assetNames[i].Split('/');
                string assetName = parts[parts.Length - 1];
                string assetNameFinal = assetName.Substring(0, assetName.LastIndexOf('.'));
                PlayerPrefs.SetString(assetNameFinal, model.name);
            }
            // Dictionary.Add throws if two models share a name.
            assetsDB.Add(model.name, model);
        }
        private void DoTest()
        {
            GameObject redicon1 = assetProvider.ProvideResourceByName<GameObject>("redGoldIcon");
            GameObject redIcon2 = assetProvider.ProvideResourceByName<GameObject>("Slime_Blue");
            GameObject greenicon = assetProvider.ProvideResourceByName<GameObject>("goldIcon");
            
            assetProvider.UnloadResource("redgoldIcon");
            if (redicon1 == null && greenicon != null && redIcon2 != null)
            {
                ((IDisposable) assetProvider).Dispose();
                IntegrationTest.Pass();
            }
            else
            {
                IntegrationTest.Fail();
            }
        }

       
    }

    /// <summary>
    /// Passes its four strings unchanged to the BundleModel constructor.
    /// </summary>
    internal class TestBundleModel : BundleModel
    {
        public TestBundleModel(string name, string url, string hash, string crc) : base(name, url, hash, crc)
        {
        }
    }
}
