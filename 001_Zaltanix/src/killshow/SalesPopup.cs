/*
 * Shows one timed in-app sale and runs its purchase. SetCurrentSale or SetSaleModel picks the
 * sale, loads its static sale info and in-app model, and fills the title, background, effects and
 * price. OnInAnimationStart then fills the hero, resource and chest widgets and starts a countdown
 * that runs while the popup is visible. OnBuySaleClick starts a purchase that ends in OnBuySuccess
 * or OnBuyFail. On success the popup opens the gacha menu with the call's prizes, clears the
 * linked banner's sale and hides itself.
 */
using UnityEngine;
using Zenject;
using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using System;
using System.Collections.Generic;
using System.Collections;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls.gachas;
using zaltanix.inapp;
using zaltanix.ui;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class SalesPopup : KillShowBasicPopup
    {
        public SaleItemWidget heroItem;
        public SaleChestWidget chestItem;
        public SaleItemWidget goldItem;
        public SaleItemWidget gemsItem;
        public TextMeshProUGUI countDownLabel;
        public TextMeshProUGUI priceLabel;
        public TextMeshProUGUI titleLabel;
        public TextMeshProUGUI subtitleLabel;
        public TextMeshProUGUI xValueLabel;
        public Image backGround;
        public List<ParticleSystem> backgroundFxs;
        public Canvas elementsOfferCanvas;
        public CharacterPreviewWidget characterPreviewWidget;

        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private ServerTimeController _serverTime;
        [Inject] private MenuProvider _menuProvider;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;
        [Inject] private CharacterFactory _characterFactory;
        [Inject] private ISalesSystem _saleSystem;
        [Inject] private NativeInAppSystem _nativeInAppSystem;

        /// <summary>
        /// Set by SetSaleModel; _saleInfo, _inappModel, _heroName and _endDate are all derived from
        /// it there and refreshed together.
        /// </summary>
        private Zaltanix.Core.Game.Base.Model.Sales.SaleDynamicModel _saleModel;
        private KillshowSaleInfoStaticModel _saleInfo;
        private InAppStaticModel _inappModel;
        private GalleryBannerWidget _banner;
        private DateTime _endDate;
        /// <summary>
        /// Blocks repeated purchase clicks while a request is pending; cleared on failure, or once
        /// the gacha menu has loaded after a success.
        /// </summary>
        private bool _buying = false;
        /// <summary>
        /// The purchase result is kept here so the gacha menu callback, which runs later, can still
        /// read its prizes.
        /// </summary>
        private CallPurchaseSale _call;
        /// <summary>
        /// The hero shown in the preview; SetSaleModel replaces it with the in-app's token hero.
        /// </summary>
        private string _heroName = "dusk";

        [Inject]
        public Zaltanix.Core.Game.Utils.ColorLibrary colorLibrary { get; private set; }

        public void SetBanner(GalleryBannerWidget banner)
        {
            _banner = banner;
        }
        /// <summary>
        /// A null model only hides the popup and leaves the fields derived from an earlier sale as
        /// they were. Otherwise the in-app static model is looked up by the sale's in_app key and
        /// cast, and the end timestamp is converted to a date for the countdown.
        /// </summary>
        public void SetSaleModel(Zaltanix.Core.Game.Base.Model.Sales.SaleDynamicModel newModel)
        {
            _saleModel = newModel;
            if (_saleModel == null)
            {
                Hide();
                return;
            }
            
            _saleInfo = _gameStaticModel.GetSaleInfo(_saleModel.id);
            _inappModel = (InAppStaticModel) _gameStaticModel.GetInApp(_saleModel.in_app);

            _heroName = _inappModel.token_hero;

            _endDate = _saleModel.end_time.ToDate();

            SetInfo();
            SetPrice();

        }

        /// <summary>
        /// Refreshes the label every 0.2 seconds until the popup is no longer visible. A sale that
        /// has already ended shows zero rather than a negative time, because the seconds are
        /// clamped with Mathf.Max.
        /// </summary>
        IEnumerator CountDown(){
            while (isVisible)
            {
                TimeSpan timeleft = GetTimeLeft();
                int secondsLeft = Mathf.Max((int) timeleft.TotalSeconds,0);
                countDownLabel.text = secondsLeft.ToCronometer(TIME_UNIT.HOURS, TIME_UNIT.SECONDS);

                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Measured against server time rather than the device clock; the result turns negative
        /// once the end date has passed.
        /// </summary>
        TimeSpan GetTimeLeft(){
            DateTime serverTime = _serverTime.GetServerTime();
            TimeSpan timeLeft = _endDate - serverTime;
            return timeLeft;
        }

        /// <summary>
        /// Uses the store's price when native in-apps are loaded and contain this SKU. A zero price
        /// shows the localized free label, a missing currency symbol shows the store's own price
        /// string, and otherwise the symbol and numeric value are joined by a space. If the SKU
        /// isn't available, the static pseudoprice is shown after "$ ".
        /// </summary>
        void SetPrice(){
            
            string priceText;

            if(_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(_inappModel.sku)){
                
                var nativeModel = _nativeInAppSystem.nativeInApps[_inappModel.sku];

                if(nativeModel.priceValue == 0){//FREE 
                    priceText = Language.Get("BU_SHOP_FREE", "BUILDER");
                }else if(string.IsNullOrEmpty(nativeModel.currencySymbol)){
                    priceText = nativeModel.price;
                }else{
                    priceText = nativeModel.currencySymbol+" "+nativeModel.priceValue;
                }
            }else{//NOT FOUND 
                priceText = "$"+" "+_inappModel.pseudoprice.ToDotSeparated("N0");
            }

            priceLabel.text = priceText;
        }

        void SetInfo(){

            titleLabel.text = Language.Get(_saleInfo.title_key, "OFFERS");
            subtitleLabel.text = Language.Get(_saleInfo.subtitle_key, "OFFERS");
            xValueLabel.text = _saleInfo.xvalue;            

            backGround.color = colorLibrary.GetAssociatedColor(_saleInfo.background_color_library_name);

            // Only the effect whose GameObject name equals the sale's background_fx_name is
            // activated and played. Every other effect is stopped and deactivated, so effects from
            // a previously shown sale don't stay on.
            for (int i = 0; i < backgroundFxs.Count; i++)
            {
                ParticleSystem particleSystem = backgroundFxs[i];
                if(particleSystem.name.Equals(_saleInfo.background_fx_name)){
                    particleSystem.gameObject.SetActive(true);
                    particleSystem.Play();
                }
                else{
                    particleSystem.Stop();
                    particleSystem.gameObject.SetActive(false);
                }
            }
            
            // This raw TimeSpan text is only an initial value; the CountDown coroutine replaces it
            // with the clamped hours-to-seconds format once it runs.
            TimeSpan timeleft = GetTimeLeft();
            countDownLabel.text = timeleft.ToString();

        }

        /// <summary>
        /// Returns true for the first listed sale whose window contains the server time, with the
        /// start inclusive and the end exclusive. For example, a sale from 1000 to 2000 is picked
        /// at 1000 and at 1999 but not at 2000. If no sale is active, it returns false and leaves
        /// the popup unchanged.
        /// </summary>
        public bool SetCurrentSale(){
            int serverTime = _serverTime.GetServerTimestamp();
            foreach (string saleKey in _gameDynamicModel.Sales)
            {
                Zaltanix.Core.Game.Base.Model.Sales.SaleDynamicModel sale = _gameDynamicModel.GetSale(saleKey);
                if(serverTime >= sale.start_time  && serverTime < sale.end_time){
                    SetSaleModel(sale);
                    return true;
                }
            }
            return false;
        }

        public void OnInAnimationStart()
        {            
            // With no in-app model, no sale has been set, so the popup hides itself instead of
            // showing empty widgets.
            if(_inappModel == null){
                Hide();
                return;
            }
            ShowHero();
            
            // The in-app lists its two resources in either order. Whichever slot holds "gold"
            // feeds the gold widget and the other slot feeds the gems widget, while the gold bonus
            // always goes to the gold widget.
            if (_inappModel.resource1.Equals("gold"))
            {
                goldItem.SetBonus(_saleInfo.gold_bonus);
                goldItem.SetResourceQuantity(_inappModel.resource1, _inappModel.amount1);
                gemsItem.SetResourceQuantity(_inappModel.resource2, _inappModel.amount2);
                
            }
            else
            {
                goldItem.SetBonus(_saleInfo.gold_bonus);
                gemsItem.SetResourceQuantity(_inappModel.resource1, _inappModel.amount1);
                goldItem.SetResourceQuantity(_inappModel.resource2, _inappModel.amount2);

            }

            heroItem.SetResourceQuantity(_inappModel.token_hero, _inappModel.token_amount);
            CharacterStaticModel characterStaticModel = (CharacterStaticModel) _gameStaticModel.GetCharacter(_inappModel.token_hero);
            heroItem.SetName(Language.Get(characterStaticModel.name, "CHARACTERS"));
            goldItem.SetName(Language.Get("gold", "RESOURCES"));
            gemsItem.SetName(Language.Get("gems", "RESOURCES"));

            chestItem.SetGachaMode(_inappModel.gacha);

            // The offer canvas is enabled only after all its widgets are filled.
            elementsOfferCanvas.enabled = true;

            StartCoroutine(CountDown());
            
        }

        /// <summary>
        /// Builds a character model from the hero's static model and a CharacterDynamicModelFake
        /// through the character factory, then shows it in the preview widget with its controls
        /// enabled.
        /// </summary>
        void ShowHero(){

            CharacterStaticModel characterStaticModel = (CharacterStaticModel) _gameStaticModel.GetCharacter(_heroName);
            CharacterDynamicModel characterDynamicModel = new CharacterDynamicModelFake("s", characterStaticModel.id);
            var characterModel = (CharacterModel) _characterFactory.Create(characterStaticModel, characterDynamicModel);

            characterPreviewWidget.Show();
            characterPreviewWidget.CreatePreviewCharacter(characterModel);
            characterPreviewWidget.EnableControls();

        }

        /// <summary>
        /// Clicks made while a purchase is pending are ignored. The wait popup stays up until
        /// OnBuySuccess or OnBuyFail hides it.
        /// </summary>
        public void OnBuySaleClick()
        {
            if (_buying)
            {
                return;
            }

            _buying = true;
            ShowWaitPopup();
            _saleSystem.Purchase(_saleModel.id, OnBuySuccess, OnBuyFail);
        }

        void ShowWaitPopup(){

            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            popup.SetTitleText(Language.Get("ME_WAIT_PURCHASE_TITLE", "MESSAGES"));
            popup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
            popup.Show();
        }


        /// <summary>
        /// Broadcasts the prizes first, then waits for the gacha menu to load. Inside the callback
        /// it hides the top and side bars, gives the menu the chest view and the prizes, shows it
        /// as the main menu, clears the banner's sale and hides this popup.
        /// </summary>
        void DoBuySuccess(){
            
            _messageBus.Notify<EventGachaCallSuccessful>(new EventGachaCallSuccessful(_call.prizes));
            
            _menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", (menu)=>{
                
                // _buying is cleared only here, after the menu exists, so a click made while the
                // menu loads cannot start a second purchase.
                _buying = false;
                menu.doFlyingEffects = true;
                var playerListMenu = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                playerListMenu.Hide();
                
                var sideMenu = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                sideMenu.Hide();

                menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.MAIN_MENU);
                var chestConfigModel = _gameStaticModel.GetChest(_inappModel.chest);
                menu.SetChestViewName(chestConfigModel.view);
                menu.SetPrizes(_call.prizes);
                _menuController.ShowMainMenu(menu, true);

                if(_banner != null){
                    _banner.SetSaleInfoModel(null, 0);
                }

                Hide();
            });
        }
    
        /// <summary>
        /// The call is stored before DoBuySuccess runs, because DoBuySuccess reads its prizes both
        /// at once and later in the menu callback.
        /// </summary>
        public void OnBuySuccess(CallPurchaseSale call){

            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            popup.Hide();

            _call = call;
            DoBuySuccess();
        }

        /// <summary>
        /// The preview character is hidden only after the exit animation, so it stays visible while
        /// the popup animates out.
        /// </summary>
        public void OnOutAnimationFinish(){ 
            characterPreviewWidget.Hide();
        }

        /// <summary>
        /// Only closes the wait popup and re-enables buying; the sale and its widgets stay as they
        /// were, so the player can try again.
        /// </summary>
        public void OnBuyFail(){

            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            popup.Hide();

            _buying = false;
        }
    }
}
