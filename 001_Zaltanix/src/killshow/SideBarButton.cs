/*
 * A side-menu radio button with a notification badge. On its first Show it builds reusable select
 * and deselect tween sequences that recolor its parts and fade a selected icon in or out. It then
 * hands both sequences to the base class. The four colors are read from the color library once and
 * kept in static fields shared by every instance.
 */
using Zaltanix.Core.Game.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace zaltanix.killshow
{
    public class SideBarButton : RadioButton
    {
        public Image frame;
        public Image backCircle;
        public Image selectedIcon;
        public GameObject notificationWidget;
        public TextMeshProUGUI notificationLabel;

        [Inject]
        private ColorLibrary _colorLibrary;

        /// <summary>
        /// Per-instance guard, so each button builds its tweens only once.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Static guard. The first Show of any instance loads the colors through its own injected
        /// library, and all buttons reuse them after that.
        /// </summary>
        private static bool _isStaticInitialized;
        private static Color _selectedColor;
        private static Color _deselectedColor;
        private static Color _selectFrameColor;
        private static Color _deselectFrameColor;

        private const float TWEEN_DURATION = 0.1f;

        public void Show()
        {
            gameObject.SetActive(true);

            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _selectedColor = _colorLibrary.GetAssociatedColor("sideButtonSelected");
                _deselectedColor = _colorLibrary.GetAssociatedColor("sideButtonDeselected");
                _selectFrameColor = _colorLibrary.GetAssociatedColor("sideButtonFrameSelected");
                _deselectFrameColor = _colorLibrary.GetAssociatedColor("sideButtonFrameDeselected");
            }

            if (!_isInitialized)
            {
                _isInitialized = true;

                // Both target colors keep the icon's current RGB and differ only in alpha (1 and
                // 0), so selecting fades the icon in and deselecting fades it out.
                Color selectIconColor = selectedIcon.color;
                selectIconColor.a = 1f;
                Color deselectIconColor = selectedIcon.color;
                deselectIconColor.a = 0f;

                Sequence selectedTween = DOTween.Sequence();
                // The icon is switched on before the joined color tweens start, and those tweens
                // run together for TWEEN_DURATION.
                selectedTween.AppendCallback(() => { selectedIcon.gameObject.SetActive(true); });
                selectedTween.Join(selectedIcon.DOColor(selectIconColor, TWEEN_DURATION));
                selectedTween.Join(icon.DOColor(_selectedColor, TWEEN_DURATION));
                selectedTween.Join(backCircle.DOColor(_selectedColor, TWEEN_DURATION));
                selectedTween.Join(label.DOColor(_selectedColor, TWEEN_DURATION));
                selectedTween.Join(frame.DOColor(_selectFrameColor, TWEEN_DURATION));
                // Paused and not auto-killed, so the sequence survives completion and can be
                // played again on every toggle.
                selectedTween.Pause();
                selectedTween.SetAutoKill(false);

                SetSelectedTween(selectedTween);

                Sequence deselectedTween = DOTween.Sequence();
                deselectedTween.Append(icon.DOColor(_deselectedColor, TWEEN_DURATION));
                deselectedTween.Join(backCircle.DOColor(_deselectedColor, TWEEN_DURATION));
                deselectedTween.Join(label.DOColor(_deselectedColor, TWEEN_DURATION));
                deselectedTween.Join(frame.DOColor(_deselectFrameColor, TWEEN_DURATION));
                deselectedTween.Join(selectedIcon.DOColor(deselectIconColor, TWEEN_DURATION));
                // AppendCallback runs after the joined fades end, so the icon is switched off only
                // once it is fully transparent.
                deselectedTween.AppendCallback(() => { selectedIcon.gameObject.SetActive(false); });
                deselectedTween.Pause();
                deselectedTween.SetAutoKill(false);

                SetDeselectedTween(deselectedTween);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A count above zero shows the badge with that number; zero or a negative count hides it.
        /// </summary>
        public void SetNotification(int notificationCount)
        {
            if (notificationCount > 0)
            {
                notificationWidget.SetActive(true);
                notificationLabel.text = notificationCount.ToString();
            }
            else
            {
                notificationWidget.SetActive(false);
            }
        }
    }
}
