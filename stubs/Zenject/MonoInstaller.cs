// Stand-in for Zenject: installers that live on a GameObject and are listed by a context.
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// The context injects the installer (which sets Container), then calls InstallBindings.
    /// </summary>
    public class MonoInstaller : MonoBehaviour, IInstaller
    {
        [Inject]
        protected DiContainer Container { get; private set; }

        public virtual bool IsEnabled
        {
            get { return enabled; }
        }

        public virtual void InstallBindings()
        {
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller
        where TDerived : MonoInstaller<TDerived>
    {
    }
}
