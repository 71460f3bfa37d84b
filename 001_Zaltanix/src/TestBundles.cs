/*
 * Integration test that loads the "demobundle-editor" bundle through BundleRepository twice, each
 * time with its own hash and CRC. The first load is from a local file URL; the second is from a
 * remote URL after clearing Unity's cache. Each run initialises the repository as a task, fetches
 * "redGoldIcon" and checks that its SpriteRenderer's sprite is named "GoldIcon". A local success
 * frees the resources and starts the remote run, and a remote success passes.
 */
using System;
using Zaltanix.Core.Game.Bundles;
using UnityEngine;

[IntegrationTest.DynamicTest("TestBundles")]
[IntegrationTest.Timeout(30)]
public class TestBundles : MonoBehaviour
{
    void Start()
    {
        RunTestOnLocalPath();
    }

    void RunTestOnLocalPath()
    {
        RepositoryConfig config = new RepositoryConfig();
        config.bundleName = "demobundle-editor";
        config.monoB = this;
        config.url = "file:///"+Application.dataPath + "/Bundles/Build/Editor/demobundle-editor";
        config.hash = Hash128.Parse("fe509e3bc2a8197b7d94d4fb1a0ae9d7");
        config.crc = 1901227268;
        // Any repository error during initialisation fails the test.
        config.taskOnError = (data) => {IntegrationTest.Fail();};
        BundleRepository repo = new BundleRepository(config);
        repo.InitializeRepositoryTask().Then(() => {
            string[] names = repo.GetAssetNames();
            GameObject greenIcon = repo.GetResourceByName("redGoldIcon");
            string greenIconName = greenIcon.GetComponent<SpriteRenderer>().sprite.name;
            // String.Equals is case-sensitive, so "goldIcon" would fail.
            if (greenIconName.Equals("GoldIcon"))
            {
                repo.FreeResources();
                RunTestOnRemotePath();
            }
            else
            {
                IntegrationTest.Fail();    
            }
        }).Run();
    }
        
    void RunTestOnRemotePath()
    {
        // Clearing the cache keeps the remote load from reusing a copy cached earlier.
        Caching.ClearCache();
        RepositoryConfig config = new RepositoryConfig();
        config.bundleName = "demobundle-editor";
        config.monoB = this;
        config.url = "http://bundles.example/demobundle-editor";
        config.hash = Hash128.Parse("4c0b6cf91124fa0ba1d8098fcc1ac919");
        config.crc = 2292324145;
        config.taskOnError = (data) => {IntegrationTest.Fail();};
        BundleRepository repo = new BundleRepository(config);
        repo.InitializeRepositoryTask().Then(() => {
            string[] names = repo.GetAssetNames();
            GameObject greenIcon = repo.GetResourceByName("redGoldIcon");
            string greenIconName = greenIcon.GetComponent<SpriteRenderer>().sprite.name;
            if (greenIconName.Equals("GoldIcon"))
            {
                IntegrationTest.Pass();
            }
            else
            {
                IntegrationTest.Fail();    
            }
        }).Run();
    }
}
