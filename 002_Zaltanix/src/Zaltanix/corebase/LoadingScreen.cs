using UnityEngine;
using zaltanix.ui;

namespace zaltanix.corebase
{
    /// <summary>
    /// The screen shown while the main scene changes; the menu it brings up on showing is kept in
    /// loadingMenu.
    /// </summary>
    public class LoadingScreen : MonoBehaviour
    {
        protected BasicMenu loadingMenu;
    }
}
