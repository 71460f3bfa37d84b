using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The lobby's victory box slot. The lobby only holds it; the box's progress is shown by
    /// VictoryBoxPopup.
    /// </summary>
    public class VictoryBoxWidget : MonoBehaviour
    {
    }
}
