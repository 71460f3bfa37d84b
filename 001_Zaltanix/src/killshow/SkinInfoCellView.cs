/*
 * Shows one skin as a selectable cell in a scrolling list. A caller sets the character model, the
 * skin model and a click callback, then calls Show. Show loads the skin icon through the injected
 * asset provider and shows the lock icon unless the character's owned skin list contains this
 * skin's id. A click passes the cell itself to the callback. Disabling the object drops the
 * callback and both models, so a recycled cell keeps no data from its last use.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class SkinInfoCellView : RadioButton, IEnhancedScrollerCellView
    {
        public delegate void OnSkinInfoCellView(SkinInfoCellView cellView);
        
        public Image frame;
        public GameObject lockIconObject;
        
        [Inject] private IAssetProvider _assetProvider;
        
        private OnSkinInfoCellView _clickCallback;
        
        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }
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

        public void SetClickCallback(OnSkinInfoCellView clickCallback)
        {
            _clickCallback = clickCallback;
        }
        
        /// <summary>
        /// Both models must be set first: Show reads skinStaticModel.icon, skinStaticModel.id and
        /// characterModel.dynamicModel.skins without null checks.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(skinStaticModel.icon);
            // Array.Exists compares each owned skin id with this skin's id, so the lock is hidden
            // only when an equal id is found.
            if (Array.Exists(characterModel.dynamicModel.skins, element => element == skinStaticModel.id))
            {
                lockIconObject.SetActive(false);
            }
            else
            {
                lockIconObject.SetActive(true);
            }
            
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Runs whenever the cell is deactivated, Hide included, so each Show on a reused cell must
        /// follow fresh Set calls.
        /// </summary>
        private void OnDisable()
        {
            _clickCallback = null;
            skinStaticModel = null;
            characterModel = null;
        }

        public void OnButtonClick()
        {
            Debug.LogError("OnButtonClick");
            if (_clickCallback != null)
            {
                _clickCallback(this);
            }
        }

        public void RefreshCellView()
        {
        }
    }
}
