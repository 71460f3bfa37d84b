/*
 * Level-up screen that plays a timed reveal and then forwards reward data to OpenGachaMenu.
 * Callers hand over the previous menu, character, card, battle result and prizes through the
 * setters. The in animation resets the effects and widgets, the finished in animation starts
 * Animate, and the open button passes the stored data on. The out animation clears the models, so
 * they must be set again before each showing.
 */
using System.Collections;
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using zaltanix.coreserver.controllers;

using zaltanix.corebase;




using DG.Tweening;

using Zenject;

using zaltanix.coreserver.calls.gachas;


namespace zaltanix.killshow{
    public class LevelUpMenu : KillShowBasicMenu
    {
        /// <summary>
        /// All timings derive from this 0.2 s base: title fade 0.1 s, title scale 0.2 s, title move
        /// 0.4 s, rewards fade 0.2 s, rewards move 0.4 s.
        /// </summary>
        private const float MENU_FADE_IN_DURATION = 0.2f;
        private const float TITLE_FADE_IN_DURATION = MENU_FADE_IN_DURATION / 2f;
        private const float TITLE_SCALE_DURATION = MENU_FADE_IN_DURATION;
        private const float TITLE_START_SCALE = 3f;

        private const float TITLE_MOVE_DURATION = MENU_FADE_IN_DURATION * 2f;

        private const float REWARDS_FADE_DURATION = MENU_FADE_IN_DURATION;
        private const float REWARDS_MOVE_DURATION = MENU_FADE_IN_DURATION * 2f;

        private const float REWARDS_START_POSITION_Y = -50f;

        public Image background;

        public TextMeshProUGUI title;
        public TextMeshProUGUI levelLabel;

        public ParticleSystem explosionFx;
        public ParticleSystem idleFx;
        public ParticleSystem levelFx;

        public GameObject levelWidget;

        public CanvasGroup rewardsWidget;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        private Vector2 _originalTitlePosition;
        private Vector2 _originalRewardsPosition;

        private bool _isPopupInitialized;

        private bool _isProcessing;

        public OpenGachaMenu.ePreviousMenu previousMenu { get; private set; }

        public CharacterModel characterModel { get; private set; }
        public CardModel cardModel { get; private set; }
        public FinishBattleMenuModel finishBattleMenuModel { get; private set; }
        public GachaPrizesModel[] prizes { get; private set; }

        public void SetPreviousMenu(OpenGachaMenu.ePreviousMenu newPreviousMenu)
        {
            previousMenu = newPreviousMenu;
        }

        public void SetFinishBattleMenuModel(FinishBattleMenuModel newFinishBattleMenuModel)
        {
            finishBattleMenuModel = newFinishBattleMenuModel;
        }

        public void SetCharacterModel(CharacterModel newCharacterModel)
        {
            characterModel = newCharacterModel;
        }

        public void SetCardModel(CardModel newCardModel)
        {
            cardModel = newCardModel;
        }

        public void SetPrizes(GachaPrizesModel[] newPrizes)
        {
            prizes = newPrizes;
        }
        
        const string CHEST_VIEW = "Loot_Box";


        public void OnInAnimationStart()
        {
            // Layout positions are captured only once, before Animate has ever moved the title or
            // rewards. Later showings therefore return them to their authored places even if an
            // earlier animation was cut short.
            if (!_isPopupInitialized) 
            {
                _isPopupInitialized = true;

                _originalTitlePosition = title.GetComponent<RectTransform>().anchoredPosition;
                _originalRewardsPosition = rewardsWidget.GetComponent<RectTransform>().anchoredPosition;
            }

            CharacterDynamicModel userModel = (CharacterDynamicModel) _gameDynamicModel.GetMainCharacter();
            // Shows the main character's stored level plus one; for example, a stored level of 4
            // displays 5.
            levelLabel.text = (userModel.level + 1).ToString();

            // Stopping and clearing all three effects removes particles left from a previous
            // showing before Animate plays them again.
            idleFx.Stop();
            idleFx.Clear();

            levelFx.Stop();
            levelFx.Clear();

            explosionFx.Stop();
            explosionFx.Clear();

            Color auxiliarTitleColor = title.color;
            auxiliarTitleColor.a = 0f;
            title.color = auxiliarTitleColor;

            levelWidget.SetActive(false);

            rewardsWidget.gameObject.SetActive(false);
            rewardsWidget.alpha = 0f;
			// Reset here as well, so a request that never completed before the menu closed does
			// not block the button on the next showing.
			_isProcessing = false;
        }

        public void OnInAnimationFinish()
        {
            StartCoroutine(Animate());
        }

        /// <summary>
        /// Timeline from the start: the explosion and idle effects play, and the title fades in
        /// over 0.1 s while shrinking from scale 3 to 1 at the centre over 0.2 s. At 0.4 s the
        /// title glides back to its original position. At 0.8 s the level widget appears with its
        /// effect. At 0.9 s the rewards fade in over 0.2 s while rising from y = -50 to their
        /// original position over 0.4 s.
        /// </summary>
        private IEnumerator Animate()
        {
            explosionFx.Play();

			
            title.DOFade(1f, TITLE_FADE_IN_DURATION);
            RectTransform titleTransform = title.GetComponent<RectTransform>();
            titleTransform.anchoredPosition = new Vector2(0f, 0f);
			titleTransform.localScale = new Vector3(TITLE_START_SCALE, TITLE_START_SCALE, TITLE_START_SCALE);
            titleTransform.DOScale(1f, TITLE_SCALE_DURATION).SetEase(Ease.InQuad);

            idleFx.Play();

            yield return new WaitForSeconds(TITLE_MOVE_DURATION);

            titleTransform.DOAnchorPos(_originalTitlePosition, TITLE_MOVE_DURATION).SetEase(Ease.InOutQuad);

            yield return new WaitForSeconds(TITLE_MOVE_DURATION);

            levelWidget.SetActive(true);
            levelFx.Play();


            yield return new WaitForSeconds(TITLE_FADE_IN_DURATION);

            rewardsWidget.gameObject.SetActive(true);
            rewardsWidget.DOFade(1f, REWARDS_FADE_DURATION);
            RectTransform rewardsTransform = rewardsWidget.GetComponent<RectTransform>();
            rewardsTransform.anchoredPosition = new Vector2(0f, REWARDS_START_POSITION_Y);
            rewardsTransform.DOAnchorPos(_originalRewardsPosition, REWARDS_MOVE_DURATION).SetEase(Ease.InOutQuad);
        }

        public void OnOutAnimationStart()
        {
            characterModel = null;
            cardModel = null;
            finishBattleMenuModel = null;
            prizes = null;
        }

        public void OnOpenButtonClick()
        {
            if (_isProcessing) {
                return;
            }

            _isProcessing = true;

            _menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", (menu) =>
            {
                // The flag is cleared inside the callback, so further clicks are ignored until the
                // menu has loaded.
                _isProcessing = false;
                
                menu.SetCharacterModel(characterModel);
                menu.SetCardModel(cardModel);
                menu.SetPreviousMenu(previousMenu);
                menu.SetChestViewName(CHEST_VIEW);
                menu.SetFinishBattleMenuModel(finishBattleMenuModel);
                menu.SetPrizes(prizes);
                menu.HideLootBoxesOwned();

                _menuController.ShowMainMenu(menu);
            });
            
        }
        
        /// <summary>
        /// The back button does nothing on this screen, replacing the navigate-or-quit behaviour of
        /// KillShowBasicMenu.
        /// </summary>
        public override void OnNativeBackButtonClick()
        {
        }

    }
}
