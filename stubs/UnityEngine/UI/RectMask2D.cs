// Stand-in for the Unity engine (UnityEngine.UI): RectMask2D, which would clip the UI below it to
// its rectangle; nothing is drawn here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class RectMask2D : UIBehaviour
    {
    }
}
