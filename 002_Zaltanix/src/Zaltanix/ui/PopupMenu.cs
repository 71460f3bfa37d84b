namespace zaltanix.ui
{
    /// <summary>
    /// A menu shown over the main menu. MenuController keeps the open popups, last shown on top;
    /// the popup hooks (OnPopupInAnimationStart, OnPopupOutAnimationStart) come before the menu
    /// hooks.
    /// </summary>
    public class PopupMenu : BasicMenu
    {
        public override void Show()
        {
            _menuController.PopupShown(this);
            if (isVisible && gameObject.activeSelf)
            {
                return;
            }
            RaiseHook("OnPopupInAnimationStart");
            base.Show();
        }

        public override void Hide()
        {
            if (!isVisible)
            {
                return;
            }
            _menuController.PopupHidden(this);
            RaiseHook("OnPopupOutAnimationStart");
            base.Hide();
        }

        public void OnPopupInAnimationStart()
        {
        }

        public void OnPopupOutAnimationStart()
        {
        }

        /// <summary>
        /// A tap outside the popup closes it.
        /// </summary>
        public virtual void OnPopupBackgroundClick()
        {
            Hide();
        }
    }
}
