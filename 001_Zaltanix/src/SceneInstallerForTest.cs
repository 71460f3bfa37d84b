/*
 * Registers one shared SceneService instance in the scene's Zenject container for injection.
 */
using UnityEngine;
using Zenject;

public class SceneInstallerForTest : MonoInstaller<SceneInstallerForTest> {

    public override void InstallBindings () {
        Container.Bind<SceneService>().AsSingle();
    }
}
