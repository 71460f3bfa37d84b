/*
 * A radio-button cell for one skin of a character. Show loads the skin icon and, when the skin id
 * is in the character's owned skin list, hides the lock icon and enables the button. Otherwise it
 * shows the lock and disables the button.
 */
using System;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class SelectSkinWidget : RadioButton
    {
        public Image frame;
        public GameObject lockIconObject;
        
        [Inject]
        private IAssetProvider _assetProvider;
        
        public CharacterModel characterModel { get; private set; }
        public SkinStaticModel skinStaticModel { get; private set; }

        public void SetCharacterModel(CharacterModel newModel)
        {
            characterModel = newModel;
        }

        public void SetSkinStaticModel(SkinStaticModel newStaticModel)
        {
            skinStaticModel = newStaticModel;
        }

        /// <summary>
        /// Both the character model and the skin static model must be set before Show, since it
        /// reads both without null checks. Hide clears them.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            icon.sprite = 
                _assetProvider.ProvideResourceByName<Sprite>(skinStaticModel.icon);

            var available = Array.Exists(characterModel.dynamicModel.skins, element => element == skinStaticModel.id);
            if (available)
            {
                lockIconObject.SetActive(false);
                button.interactable = true;
            }
            else
            {
                lockIconObject.SetActive(true);
                button.interactable = false;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            characterModel = null;
            skinStaticModel = null;
        }

        public void OnButtonClick()
        {
            Debug.LogError("OnButtonClick");
        }
    }
}
