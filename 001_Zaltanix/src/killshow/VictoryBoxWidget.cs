using UnityEngine;
using zaltanix.ui;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The lobby's victory box slot. The lobby only holds it; pressed, it opens VictoryBoxPopup,
    /// which shows the box's progress.
    /// </summary>
    public class VictoryBoxWidget : MonoBehaviour
    {
        [Inject] MenuProvider _menuProvider;

        public void OnClickWidget()
        {
            _menuProvider.GetMenu<VictoryBoxPopup>("VictoryBoxPopup", popup => popup.Show());
        }
    }
}
