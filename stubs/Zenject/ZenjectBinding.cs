// Stand-in for Zenject: the component that marks scene components for binding.
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// The project only adds it at run time, after its context has installed, when there is
    /// nothing left for it to bind; so it carries no behaviour here.
    /// </summary>
    public class ZenjectBinding : MonoBehaviour
    {
    }
}
