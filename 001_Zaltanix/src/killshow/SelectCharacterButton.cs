/*
 * A character selection button that stores a static character model, tints its frame with
 * selectedColor when selected, and passes itself to a caller-supplied callback on click.
 */
using UnityEngine;
 
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class SelectCharacterButton : MonoBehaviour
    {
        public delegate void OnClick(SelectCharacterButton button);
        public Image frame;
        public Image icon;
        public Color selectedColor;

        public CharacterStaticModel model { get; private set; }
        private Color _originalColor;
        /// <summary>
        /// The frame colour is captured on the first Show only, so ShowAsDeselected restores that
        /// colour. Before any Show it applies default(Color).
        /// </summary>
        private bool _areOriginalValuesSaved;

        private OnClick _clickCallback;


        public void SetClickCallback(OnClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetCharacterStaticModel(CharacterStaticModel characterModel)
        {
            model = characterModel;
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
            if (!_areOriginalValuesSaved)
            {
                _areOriginalValuesSaved = true;
                _originalColor = frame.color;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            // Hide drops the model, so SetCharacterStaticModel has to be called again before the
            // button is reused.
            model = null;
        }

        public void ShowAsSelected()
        {
            frame.color = selectedColor;
        }
        
        public void ShowAsDeselected()
        {
            frame.color = _originalColor;
        }

        public void OnButtonClick()
        {
            _clickCallback?.Invoke(this);
        }
    }
}
