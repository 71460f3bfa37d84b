/*
 * Shows a stat's current and next value beside an icon inside a frame, with the frame colored as
 * improved or default. The two frame colors are read from the ColorLibrary only once, on the first
 * ShowAsImproved or ShowAsDefault call made by any instance. They are then kept in static fields
 * shared by all instances.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using zaltanix;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.killshow
{
    public class FramedStatValueWidget : MonoBehaviour
    {
        public Image frame;
        public Image icon;
        public TextMeshProUGUI currentValueLabel;
        public TextMeshProUGUI nextValueLabel;

        private static UnityEngine.Color _improvedColor;
        private static UnityEngine.Color _defaultColor;
        private static bool _isStaticInitialized;

        [Inject] private ColorLibrary _colorLibrary;

        public void SetIcon(Sprite sprite)
        {
            icon.sprite = sprite;
        }

        public void SetCurrentValue(string currentValueText)
        {
            currentValueLabel.text = currentValueText;
        }

        public void SetNextValue(string nextValueText)
        {
            nextValueLabel.text = nextValueText;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ShowAsImproved()
        {
            InitializeColor();
            frame.color = _improvedColor;
        }

        public void ShowAsDefault()
        {
            InitializeColor();
            frame.color = _defaultColor;
        }

        /// <summary>
        /// Guarded by a static flag, so only the first instance to reach here queries its injected
        /// ColorLibrary, and the result serves every other instance.
        /// </summary>
        private void InitializeColor()
        {
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _improvedColor = _colorLibrary.GetAssociatedColor("statValueFrameImproved");
                _defaultColor = _colorLibrary.GetAssociatedColor("statValueFrameDefault");
            }
        }
    }
}
