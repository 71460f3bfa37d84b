// Stand-in for the Unity engine (UnityEngine.UI): LayoutGroup, the base of the components that
// arrange their children. Nothing is drawn here, so no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
