/*
 * Holds the character model for a skins panel and toggles the panel's visibility. Hide clears the
 * model before deactivating the object.
 */
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine.UI.Extensions;

namespace zaltanix.killshow
{
    public class SelectSkinsWidget : MonoBehaviour
    {
        public HorizontalScrollSnap skinsScrollSnap;

        public CharacterModel model { get; private set; }

        public void SetCharacterModel(CharacterModel newModel)
        {
            model = newModel;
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
