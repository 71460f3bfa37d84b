/*
 * Runs the chest-opening screen: a 3D chest from the game controller's camera widget, a row of
 * prize slots, and open and close buttons. Callers set the context with the Set methods before
 * showing it: the menu to return to, the models that menu needs, the chest view and, optionally,
 * prizes already won. When prizes are set, the buttons are hidden and AnimateGacha plays once the
 * in animation finishes. Without prizes, the open button spends a chest through an in-game
 * purchase and animates the prizes it returns. OnOutAnimationStart clears the context, and
 * OnGachaCloseButtonClick returns to the menu named by previousMenu.
 */
using System.Collections;

using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.gachas;
using zaltanix.killshow.sound;
using zaltanix.resources;

using DG.Tweening;

using Zaltanix.Frameworks.MVC;
using Zaltanix.Kernel;

using TMPro;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using Zenject;

namespace zaltanix.killshow
{
    public class OpenGachaMenu : KillShowBasicMenu
    {
        public enum ePreviousMenu
        {
            CHARACTER_INFO_MENU,
            CARD_INFO_MENU,
            FINISH_BATTLE_MENU,
            MAIN_MENU,
            SHOP_MENU
        }

        /// <summary>
        /// Chooses the branch in OnGachaCloseButtonClick; unlike the models below,
        /// OnOutAnimationStart does not reset it, so it keeps its value until set again.
        /// </summary>
        public ePreviousMenu previousMenu { get; private set; }

        public CharacterModel characterModel { get; private set; }

        public CardModel cardModel { get; private set; }

        public FinishBattleMenuModel finishBattleMenuModel { get; private set; }

        public GameObject lootBoxesOwnedWidget;
        public TextMeshProUGUI lootBoxesOwnedLabel;

        public GameObject openButtonObject;
        public GameObject disableOpenButtonObject;

        /// <summary>
        /// The four widget arrays and prizeContainers are indexed in parallel by slot, so they need
        /// matching lengths, and AnimateGacha needs at least as many slots as prizes.
        /// </summary>
        public GameObject[] prizeContainers;

        public SkinPrizeWidget[] skinPrizeWidgets;
        public CardPrizeWidget[] cardPrizeWidgets;
        public ResourcePrizeWidget[] resourcePrizeWidgets;
        public CharacterPrizeWidget[] characterPrizeWidgets;

        public BasicButton closeButton;

        public Image flash;

        public RectTransform prizesLayoutGroupRectTransform;

        /// <summary>
        /// One-shot flag: OnOutAnimationFinish plays the flying gem, gold and dusk icons from this
        /// menu's transform and then clears it.
        /// </summary>
        [HideInInspector]
        public bool doFlyingEffects = false;

        /// <summary>
        /// Each half of the flash, fade in and fade out, lasts this long; AnimateGacha times its
        /// waits with it so prizes appear while the flash is at full opacity.
        /// </summary>
        private const float FADE_DURATION = 0.2F;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private corebase.user.UserController _userController;

        [Inject]
        private GameController _gameController;

        [Inject]
        private BattleConfig _battleConfig;

        [Inject]
        private inapp.InGameSystem _inGameSystem;

        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        [Inject]
        private FlyingResourcesController _flyingResources;

        /// <summary>
        /// If this is non-null when the menu animates in, the prizes were won elsewhere and are
        /// revealed at once; a successful purchase also fills it, and OnOutAnimationStart clears
        /// it.
        /// </summary>
        GachaPrizesModel[] _prizes;

        Coroutine _animateGachaCoroutine;

        string _chestViewName;

        /// <summary>
        /// Passed to ShopMenu.SetInitialCategory when returning to the shop; OnOutAnimationStart
        /// sets it back to this default of 3.
        /// </summary>
        int _previousCategoryId = 3;

        public void SetFinishBattleMenuModel( FinishBattleMenuModel newFinishBattleMenuModel )
        {
            finishBattleMenuModel = newFinishBattleMenuModel;
        }

        public void SetPreviousCategoryId( int newCategoryId )
        {
            _previousCategoryId = newCategoryId;
        }

        public void SetPreviousMenu( ePreviousMenu newPreviousMenu )
        {
            previousMenu = newPreviousMenu;
        }

        public void SetCharacterModel( CharacterModel newCharacterModel )
        {
            characterModel = newCharacterModel;
        }

        public void SetCardModel( CardModel newCardModel )
        {
            cardModel = newCardModel;
        }

        public void SetChestViewName( string newChestViewName )
        {
            _chestViewName = newChestViewName;
        }

        public void SetPrizes(GachaPrizesModel[] newPrizes )
        {
            _prizes = newPrizes;
        }

        public void ShowLootBoxesOwned()
        {
            lootBoxesOwnedWidget.SetActive( true );
        }

        public void HideLootBoxesOwned()
        {
            lootBoxesOwnedWidget.SetActive( false );
        }

        public void OnInAnimationStart()
        {
            Debug.LogError($"OpenGachaMenu OnInAnimationStart previousMenu: { previousMenu }, characterModel: { characterModel != null }, cardModel: { cardModel != null }" );

            // The UI background is turned off while the chest camera widget is shown, and
            // OnOutAnimationFinish turns it back on.
            _gameController.uiBackground.SetActive( false );

            _gameController.openGachaMenuCameraWidget.Show();

            if( _battleConfig.gameMode == null )
            {
                _battleConfig.gameMode = _gameStaticModel.GetGameMode( "test" ); // Esto es para cargar arsenal y aparezca el chulo de avatar
            }

            // Runs before the prize check below, which then hides the buttons it enabled whenever
            // prizes are already given.
            RefreshChestResources();

            ClearRewardWidgets();

            OpenGachaMenuCameraWidget cameraWidget = _gameController.openGachaMenuCameraWidget;
            int arrayLength = cameraWidget.rewardBases.Length;
            for( int i = 0; i < arrayLength; i++ )
            {
                GameObject rewardBase = cameraWidget.rewardBases[ i ];
                rewardBase.SetActive( false );
            }

            // No chest is created here without a view name.
            if ( !string.IsNullOrEmpty( _chestViewName ) )
            {
                cameraWidget.CreateChest( _chestViewName );
                cameraWidget.chestAnimator.SetTrigger( "Close" );
            }

            if( _prizes != null )
            {
                closeButton.gameObject.SetActive( false );
                openButtonObject.SetActive( false );
                disableOpenButtonObject.SetActive( false );
            }
            else
            {
                closeButton.gameObject.SetActive( true );
            }
        }

        public void OnInAnimationFinish()
        {
            // Waiting for the in animation to finish means the chest only opens once the menu is
            // fully shown.
            if( _prizes != null )
            {
                ShowGacha();
            }
        }

        private void ShowGacha()
        {
            OpenGachaMenuCameraWidget cameraWidget = _gameController.openGachaMenuCameraWidget;
            cameraWidget.chestAnimator.gameObject.SetActive( true );

            // A running animation is stopped first so two coroutines never write to the same
            // slots.
            if( _animateGachaCoroutine != null )
            {
                StopCoroutine( _animateGachaCoroutine );
                _animateGachaCoroutine = null;
            }

            _animateGachaCoroutine = StartCoroutine( AnimateGacha() );
        }

        /// <summary>
        /// Plays the reveal. It reads _prizes without a null check, which both paths into ShowGacha
        /// set beforehand.
        /// </summary>
        private IEnumerator AnimateGacha()
        {
            openButtonObject.SetActive( false );
            disableOpenButtonObject.SetActive( false );
            closeButton.gameObject.SetActive( false );

            OpenGachaMenuCameraWidget cameraWidget = _gameController.openGachaMenuCameraWidget;
            if( cameraWidget.chestAnimator )
            {
                cameraWidget.chestAnimator.SetTrigger("Open");
            }

            SoundData.UISound("event:/Sound/UI/ui_get_skin");

            // Timeline: 0.5 s after the Open trigger the flash starts. It reaches full opacity
            // after one FADE_DURATION, when the prizes are swapped in, and is gone after a second,
            // when the close button returns.
            yield return new WaitForSeconds( 0.5F );

            flash.gameObject.SetActive( true );

            Sequence sequence = DOTween.Sequence();
            sequence.Append( flash.DOFade( 1F, FADE_DURATION ) );
            sequence.Append( flash.DOFade( 0F, FADE_DURATION ) );

            yield return new WaitForSeconds( FADE_DURATION );

            int prizesLength = _prizes.Length;
            // Slot i shows prize i; for example, three prizes with five slots fill slots 0–2 here,
            // and the next loop hides slots 3 and 4.
            for( int i = 0; i < prizesLength; i++ )
            {
                GachaPrizesModel prize = _prizes[ i ];
                SkinPrizeWidget skinPrizeWidget = skinPrizeWidgets[ i ];
                CardPrizeWidget cardPrizeWidget = cardPrizeWidgets[ i ];
                ResourcePrizeWidget resourcePrizeWidget = resourcePrizeWidgets[ i ];
                CharacterPrizeWidget characterPrizeWidget = characterPrizeWidgets[ i ];
                GameObject prizeContainer = prizeContainers[ i ];

                // Each case hides the other types' widgets in the slot; a type with no case leaves
                // the slot's widgets as they were, yet its container is still activated below.
                switch( prize.Type )
                {
                    case GachaType.RESOURCES:
                        skinPrizeWidget.Hide();
                        cardPrizeWidget.Hide();
                        characterPrizeWidget.Hide();

                        // For resources, the prize's json field is used directly as the resource
                        // id.
                        ResourceStaticModel resourceStaticModel = _gameStaticModel.GetResource( prize.json );
                        resourcePrizeWidget.SetPrize( prize );
                        resourcePrizeWidget.SetStaticModel( resourceStaticModel );
                        resourcePrizeWidget.Show();

                        break;
                    case GachaType.ITEMS:
                        skinPrizeWidget.Hide();
                        ItemStaticModel itemStaticModel = (ItemStaticModel)_gameStaticModel.GetItem( prize.json );
                        string itemId = itemStaticModel.entity_id;
                        // Only the first category decides the widget: "character_fragment" items
                        // use the character widget, and every other item is shown as an arsenal
                        // card.
                        string mainIitemCategory = itemStaticModel.Categories[ 0 ];
                        if( mainIitemCategory == "character_fragment" )
                        {
                            cardPrizeWidget.Hide();

                            CharacterStaticModel characterStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter( itemId );

                            characterPrizeWidget.SetPrize( prize );
                            characterPrizeWidget.SetStaticModel( characterStaticModel );
                            characterPrizeWidget.Show();
                        }
                        else
                        {
                            characterPrizeWidget.Hide();

                            CardStaticModel cardStaticModel = _gameStaticModel.GetArsenalCard( itemId );

                            cardPrizeWidget.SetPrize( prize );
                            cardPrizeWidget.SetStaticModel( cardStaticModel );
                            cardPrizeWidget.Show();
                        }

                        resourcePrizeWidget.Hide();

                        break;
                    case GachaType.SKINS:
                        skinPrizeWidget.SetPrize( prize );
                        skinPrizeWidget.SetCameraWidget( cameraWidget );
                        skinPrizeWidget.SetIndex( i );
                        skinPrizeWidget.Show();

                        cardPrizeWidget.Hide();
                        resourcePrizeWidget.Hide();
                        characterPrizeWidget.Hide();

                        break;
                }

                prizeContainer.SetActive( true );
            }

            // Hide unused widgets
            for( int i = _prizes.Length; i < skinPrizeWidgets.Length; i++ )
            {
                SkinPrizeWidget skinPrizeWidget = skinPrizeWidgets[ i ];
                CardPrizeWidget cardPrizeWidget = cardPrizeWidgets[ i ];
                ResourcePrizeWidget resourcePrizeWidget = resourcePrizeWidgets[ i ];
                CharacterPrizeWidget characterPrizeWidget = characterPrizeWidgets[ i ];
                GameObject prizeContainer = prizeContainers[ i ];

                skinPrizeWidget.Hide();
                cardPrizeWidget.Hide();
                resourcePrizeWidget.Hide();
                characterPrizeWidget.Hide();

                prizeContainer.SetActive( false );
            }

            // Containers were toggled above, so the layout group is marked for rebuild to re-place
            // the visible slots.
            LayoutRebuilder.MarkLayoutForRebuild( prizesLayoutGroupRectTransform );

            // The chest is hidden under the flash once the prizes are in place.
            cameraWidget.chestAnimator.gameObject.SetActive( false );

            yield return new WaitForSeconds( FADE_DURATION );

            flash.gameObject.SetActive( false );
            closeButton.gameObject.SetActive( true );

            // Refreshing at the end brings back the open button or its disabled version, both
            // hidden when the animation began, according to the current chest count.
            RefreshChestResources();
        }

        public void OnOutAnimationStart()
        {
            OpenGachaMenuCameraWidget cameraWidget = _gameController.openGachaMenuCameraWidget;
            if( cameraWidget.chestAnimator != null )
            {
                cameraWidget.chestAnimator.SetTrigger( "Close" );
            }

            // The next opening starts with no chest view or prizes unless the caller sets them
            // again.
            _chestViewName = null;
            _prizes = null;

            characterModel = null;
            cardModel = null;
            finishBattleMenuModel = null;

            _previousCategoryId = 3;
        }

        public void OnOutAnimationFinish()
        {
            ClearRewardWidgets();

            _gameController.openGachaMenuCameraWidget.Hide();
            _gameController.uiBackground.SetActive( true );

            if( doFlyingEffects )
            {
                doFlyingEffects = false;
                _flyingResources.ActiveIcons( FlyingResourcesController.FLYING_RESOURCES_TYPE.GEMS, transform );
                _flyingResources.ActiveIcons( FlyingResourcesController.FLYING_RESOURCES_TYPE.GOLD, transform );
                _flyingResources.ActiveIcons( FlyingResourcesController.FLYING_RESOURCES_TYPE.DUSK, transform );
            }
        }

        private void RefreshChestResources()
        {
            // Chests are counted as the "chest" resource. The singular text is used only for
            // exactly 1, while 0 and 2 or more use the plural; 0 also shows the disabled open
            // button.
            int resOwned = _userController.GetResourceAmount( "chest" );

            if( resOwned == 1)
            {
                lootBoxesOwnedLabel.text = string.Format(Language.Get("BU_LOOTBOXES_OWNED_SINGLE", "BUILDER"), resOwned.ToString());
            }
            else
            {
                lootBoxesOwnedLabel.text = string.Format(Language.Get("BU_LOOTBOXES_OWNED_PLURAL", "BUILDER"), resOwned.ToString());
            }

            if( resOwned > 0 )
            {
                openButtonObject.SetActive( true );
                disableOpenButtonObject.SetActive( false );
            }
            else
            {
                openButtonObject.SetActive( false );
                disableOpenButtonObject.SetActive( true );
            }
        }

        /// <summary>
        /// Hides every slot and resets the flash to inactive and fully transparent, so each reveal
        /// starts its fade from alpha 0.
        /// </summary>
        private void ClearRewardWidgets()
        {
            int length = skinPrizeWidgets.Length;
            for( int i = 0; i < length; i++)
            {
                SkinPrizeWidget skinPrizeWidget = skinPrizeWidgets[ i ];
                CardPrizeWidget cardPrizeWidget = cardPrizeWidgets[ i ];
                ResourcePrizeWidget resourcePrizeWidget = resourcePrizeWidgets[ i ];
                CharacterPrizeWidget characterPrizeWidget = characterPrizeWidgets[ i ];
                GameObject prizeContainer = prizeContainers[ i ];

                skinPrizeWidget.Hide();
                cardPrizeWidget.Hide();
                resourcePrizeWidget.Hide();
                characterPrizeWidget.Hide();

                prizeContainer.SetActive( false );
            }

            flash.gameObject.SetActive( false );
            Color flashColor = flash.color;
            flashColor.a = 0F;
            flash.color = flashColor;
        }

        public void OnOpenButtonClick()
        {
            // Close and open stay hidden while the purchase runs; OnInGamePurchaseFinished shows
            // close again whatever the result.
            closeButton.gameObject.SetActive( false );

            openButtonObject.SetActive( false );

            ClearRewardWidgets();

            OpenGachaMenuCameraWidget cameraWidget = _gameController.openGachaMenuCameraWidget;
            cameraWidget.chestAnimator.SetTrigger( "Close" );

            // Each click buys the in-game entry "level_up_chest" through the in-game system,
            // tagged with this menu's name.
            InGameStaticModel inGameStaticModel = ( InGameStaticModel ) _gameStaticModel.GetInGame( "level_up_chest" );
            _inGameSystem.Purchase( inGameStaticModel, "OpenGachaMenu", OnInGamePurchaseFinished );
        }

        private void OnInGamePurchaseFinished( coreserver.calls.inapp.CallInGame call )
        {
            closeButton.gameObject.SetActive( true );

            // Only result 1 carries prizes to show. Result 2 refreshes the count and opens an
            // error popup, -1 only refreshes, and any other value just shows the close button
            // again.
            switch( call.result )
            {
                case 2:
                    RefreshChestResources();

                    OnPurchaseError( Language.Get( "ME_ERROR_INGAME_OPEN_GACHA_TITLE", "MESSAGES" ),
                                     Language.Get( "ME_ERROR_INGAME_OPEN_GACHA_DESC", "MESSAGES" ),
                                     Language.Get( "ME_ERROR_INGAME_OPEN_GACHA_ACCEPT", "MESSAGES" ) );

                    break;
                case -1:
                    RefreshChestResources();

                    break;
                case 1:

                    // The prizes are stored before ShowGacha because AnimateGacha reads them from
                    // _prizes; the bus event passes the same array to other listeners.
                    _prizes = call.prizes;
                    RefreshChestResources();

                    _messageBus.Notify( new EventGachaCallSuccessful( _prizes ) );

                    ShowGacha();

                    break;
            }
        }

        public void OnGachaCloseButtonClick()
        {
            TopWidgetBar topWidgetBar;
            SideWidgetBar sideWidgetBar;

            // Each branch fetches the target menu and shows it as the main menu; every branch
            // except the battle-end menu also shows the top and side bars again.
            switch( previousMenu )
            {
                case ePreviousMenu.CARD_INFO_MENU:
                    _menuProvider.GetMenu<CollectionMenu>( "CollectionMenu",
                                                           ( CollectionMenu menu ) =>
                                                           {
                                                               _menuController.ShowMainMenu( menu );

                                                               topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>( "TopWidgetBar" );
                                                               sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>( "SideWidgetBar" );

                                                               topWidgetBar.Show();
                                                               sideWidgetBar.Show();

                                                               CardInfoMenu cardInfoMenu = _menuProvider.GetMenuNow<CardInfoMenu>( "CardInfoMenu" );
                                                               cardInfoMenu.SetCardModel( cardModel );
                                                               cardInfoMenu.Show();

                                                               // The delayed lookup runs on the game controller, so
                                                               // it belongs to that object rather than this menu's
                                                               // GameObject.
                                                               _gameController.StartCoroutine( Wait( menu, cardInfoMenu, cardModel ) );
                                                           } );
                    break;
                case ePreviousMenu.CHARACTER_INFO_MENU:
                    _menuProvider.GetMenu<CharacterInfoMenu>( "CharacterInfoMenu",
                        ( CharacterInfoMenu menu ) =>
                        {
                            menu.SetCharacterModel( characterModel );
                            _menuController.ShowMainMenu( menu );

                            topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>( "TopWidgetBar" );
                            sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>( "SideWidgetBar" );

                            topWidgetBar.Show();
                            sideWidgetBar.Show();
                        } );
                    break;
                case ePreviousMenu.FINISH_BATTLE_MENU:
                    _menuProvider.GetMenu<FinishBattleMenu>( "FinishBattleMenu",
                                                             ( FinishBattleMenu menu ) =>
                                                             {
                                                                 menu.SetFinishBattleMenuModel( finishBattleMenuModel );
                                                                 _menuController.ShowMainMenu( menu );
                                                             } );
                    break;
                case ePreviousMenu.MAIN_MENU:
                    {
                        MainMenu menu = _menuProvider.GetMenuNow<MainMenu>( "MainMenu" );

                        topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>( "TopWidgetBar" );
                        sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>( "SideWidgetBar" );

                        _menuController.ShowMainMenu( menu );

                        topWidgetBar.Show();
                        sideWidgetBar.Show();
                    }
                    break;
                case ePreviousMenu.SHOP_MENU:
                    {
                        ShopMenu menu = _menuProvider.GetMenuNow<ShopMenu>( "ShopMenu" );

                        topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>( "TopWidgetBar" );
                        sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>( "SideWidgetBar" );

                        // Reopens the shop on the category recorded by SetPreviousCategoryId, or
                        // on 3 by default.
                        menu.SetInitialCategory( _previousCategoryId );
                        _menuController.ShowMainMenu( menu );

                        topWidgetBar.Show();
                        sideWidgetBar.Show();
                    }
                    break;
            }
        }

        /// <summary>
        /// cardModel arrives as a parameter, so the value passed at start is used after the 0.45 s
        /// wait, whatever happens to the field in the meantime.
        /// </summary>
        private IEnumerator Wait( CollectionMenu collectionMenu, CardInfoMenu cardInfoMenu, CardModel cardModel )
        {
            yield return new WaitForSeconds( 0.45F );
            ArsenalCardWidget cardWidget = collectionMenu.GetCardWidget( cardModel );
            cardInfoMenu.SetCardWidget( cardWidget );
        }

        private void OnPurchaseError( string title, string description, string acceptText )
        {
            LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>( "LabelPopup" );
            popup.SetTitleText( title );
            popup.SetDescriptionText( description );
            popup.SetAcceptButtonText( acceptText );
            // No accept callback is attached to the error popup.
            popup.SetAcceptButtonCallback( null );
            popup.Show();
        }

        public override void OnNativeBackButtonClick()
        {
            // Back is ignored while the close button is inactive, as during the chest animation or
            // a pending purchase, so it cannot leave in the middle of an opening.
            if( !closeButton.gameObject.activeInHierarchy )
            {
                return;
            }

            OnGachaCloseButtonClick();
        }
    }
}
