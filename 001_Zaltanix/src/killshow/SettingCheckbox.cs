using UnityEngine;
using Zenject;
using DG.Tweening;
using Zaltanix.Core.Game.AssetsProviders;

namespace zaltanix.killshow
{
    /// <summary>
    /// Checkbox built on RadioButton whose select and deselect tweens only swap the check sprite.
    /// </summary>
    public class SettingCheckbox : RadioButton
    {
        public UnityEngine.UI.Image frame;
        public UnityEngine.UI.Image checkIcon;

        [Inject]
        private IAssetProvider _assetProvider;

        private bool _isInitialized;

        public void Show()
        {
            gameObject.SetActive(true);
            
            // The sequences are built once for each checkbox and replayed by the base class on
            // every state change.
            if (!_isInitialized)
            {
                _isInitialized = true;
                
                Sequence selectedTween = DOTween.Sequence();
                // The sprite is loaded when the callback runs, not when the sequence is built.
                selectedTween.AppendCallback(() => {
                    checkIcon.sprite = 
                        _assetProvider.ProvideResourceByName<Sprite>("icon_reward_complete"); 
                });
                selectedTween.Pause(); //Auto kill has to be set to false to reuse the tween, and in order to something can change, it needs pausing
                selectedTween.SetAutoKill(false);
                SetSelectedTween(selectedTween);
                
                Sequence deselectedTween = DOTween.Sequence();
                deselectedTween.AppendCallback(() => {
                    checkIcon.sprite = 
                        _assetProvider.ProvideResourceByName<Sprite>("icon_reward_failed"); 
                });
                deselectedTween.Pause(); //Auto kill has to be set to false to reuse the tween, and in order to something can change, it needs pausing
                deselectedTween.SetAutoKill(false);
                SetDeselectedTween(deselectedTween);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
