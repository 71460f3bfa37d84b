/*
 * Shows the chosen character's localized name, type icon and type name. The labels are filled as
 * soon as the model is set, and Show and Hide only toggle visibility.
 */
using TMPro;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class SelectedMatchCharacterWidget : MonoBehaviour
    {
        public TextMeshProUGUI nameLabel;
        public Image typeIcon;
        public TextMeshProUGUI typeLabel;
        public RectTransform rectTransform;
        
        [Inject]
        private IAssetProvider _assetProvider;

        public CharacterModel model { get; private set; }

        public void SetCharacterModel(CharacterModel newModel)
        {
            model = newModel;
            // newModel must not be null, since its static model is read at once. The name is
            // looked up with the "CHARACTERS" category.
            var character = model.staticModel;
            
            nameLabel.text = global::Language.Get(character.name, "CHARACTERS");
            typeIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(character.GetTypeIconName());
            typeLabel.text = character.GetTypeName();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            model = null;
            gameObject.SetActive(false);
        }

        
    }
}
