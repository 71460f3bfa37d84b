using Zaltanix.Core.Game.Utils;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The UI's settings objects in the project's prefab: the colour library.
    /// </summary>
    public class UISettingsInstaller : MonoInstaller
    {
        public ColorLibrary colorLibrary;

        public override void InstallBindings()
        {
            Container.Bind<ColorLibrary>().FromInstance(colorLibrary).AsSingle();
        }
    }
}
