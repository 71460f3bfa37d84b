/*
 * Shows the promo gallery and picks the sale banner on each Show. CheckSale compares the server
 * timestamp with every sale of the local player. It passes the first running sale to SetSaleModel,
 * which looks up its static sale info and hands that, with the end time, to the banner. With no
 * running sale the banner receives null and zero.
 */
namespace zaltanix.killshow
{
    using Zaltanix.Core.Game.AssetsProviders;
    using Zaltanix.Core.Game.Base.Model.Sales;
    using Zaltanix.Core.Game.Utils;
    using zaltanix.coreserver.controllers;
    using zaltanix.ui;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Zenject;
    using UI   = UnityEngine.UI;

    public class PromoGalleryWidget : MonoBehaviour
    {
        public BoxGalleryWidget boxGalleryWidget;
        public UnityEngine.UI.Extensions.HorizontalScrollSnap scrollSnap;
        public GalleryBannerWidget bannerSale;

        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private ServerTimeController _serverTime;

        private bool _isInitialized = false;

        /// <summary>
        /// Toggle sizes shared by every instance: 18 by 18 and 12 by 12.
        /// </summary>
        public static Vector2 largeToggleSize = new Vector2(18, 18);
        public static Vector2 smallToggleSize = new Vector2(12, 12);

        private void CheckSale()
        {
            bool shouldHideBanner = false;

            int timestamp = _serverTime.GetServerTimestamp();
            foreach (string saleToken in _gameDynamicModel.Sales)
            {
                SaleDynamicModel saleDynamicModel = _gameDynamicModel.GetSale(saleToken);
                // A sale runs while start_time <= now < end_time. For start 100 and end 200,
                // timestamp 199 is running and 200 is over.
                if ( timestamp >= saleDynamicModel.start_time && timestamp < saleDynamicModel.end_time ) 
                {
                    SetSaleModel(saleDynamicModel);
                    // The flag means a running sale was found; break keeps the first match in the
                    // order of Sales.
                    shouldHideBanner = true;
                    break;
                }
            }

            if (!shouldHideBanner) 
                bannerSale.SetSaleInfoModel(null, 0);
          
        }

        public void SetSaleModel(SaleDynamicModel saleModel) 
        {
            KillshowSaleInfoStaticModel saleStaticModel = _gameStaticModel.GetSaleInfo(saleModel.id);
            InAppStaticModel inAppModel = (InAppStaticModel)_gameStaticModel.GetInApp(saleModel.in_app);
            var decal = inAppModel.token_hero;
            bannerSale.SetSaleInfoModel(saleStaticModel, saleModel.end_time);
        }


        public void Show()
        {
            gameObject.SetActive(true);

            CheckSale();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }


    }
}
