/*
 * Fills a sale banner from a sale info model and counts down to the sale's end time. A null model
 * hides the banner and shows the other page instead. The countdown coroutine rereads server time
 * every 0.2 s and ends once the banner is no longer active in the hierarchy. Clicking the banner
 * opens the sales popup and hands this banner to it.
 */
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class GalleryBannerWidget : MonoBehaviour
    {
        public TextMeshProUGUI countDownLabel;
        public GameObject otherPage;

        public TextMeshProUGUI titleLabel;
        public TextMeshProUGUI subtitleLabel;
        public TextMeshProUGUI xValueLabel;

        public Image titleFrame;

        public List<Image> backGrounds;

        [Inject] private ServerTimeController _serverTime;
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private ui.MenuProvider _menuProvider;

        private DateTime _endDate;
        private KillshowSaleInfoStaticModel _saleInfo;

        public void SetSaleInfoModel(KillshowSaleInfoStaticModel newInfo, int endTime)
        {
            // The banner is shown and the other page hidden before the null check, which reverses
            // both when there is no sale.
            otherPage.SetActive(false);
            gameObject.SetActive(true);

            _endDate = IntExtensions.ToDate(endTime);
            _saleInfo = newInfo;
            if (_saleInfo == null)
            {
                otherPage.SetActive(true);
                gameObject.SetActive(false);
                return;
            }

            SetInfo();

            TimeSpan timeLeft = GetTimeLeft();
            // When the banner is active, the coroutine started below runs its first pass at once
            // and replaces this text with the cronometer format.
            countDownLabel.text = timeLeft.ToString();

            StartCoroutine(CountDown());
        }

        private IEnumerator CountDown()
        {
            while (gameObject.activeInHierarchy)
            {
                TimeSpan timeleft = GetTimeLeft();
                // Clamped so an ended sale shows zero instead of a negative time; the label shows
                // seconds up to hours.
                int secondsLeft = Mathf.Max((int) timeleft.TotalSeconds, 0);
                countDownLabel.text =
                    secondsLeft.ToCronometer(TIME_UNIT.SECOND, TIME_UNIT.HOUR);
                yield return new WaitForSeconds(0.2f);
            }
        }

        private TimeSpan GetTimeLeft()
        {
            DateTime now = _serverTime.GetServerTime();
            TimeSpan timeLeft = _endDate - now;
            return timeLeft;
        }

        private void SetInfo()
        {
            titleLabel.text = Language.Get(_saleInfo.title_key, "OFFERS");
            subtitleLabel.text = Language.Get(_saleInfo.subtitle_key, "OFFERS");
            xValueLabel.text = _saleInfo.xvalue;

            // Only backgrounds whose sprite name equals banner_name stay active; if none match,
            // all are hidden.
            for (int n = 0; n < backGrounds.Count; n++)
            {
                if (backGrounds[n].sprite.name.Equals(_saleInfo.banner_name))
                {
                    backGrounds[n].gameObject.SetActive(true);
                }
                else
                {
                    backGrounds[n].gameObject.SetActive(false);
                }
            }
        }

        public void OpenSale()
        {
            // The popup arrives through a callback, and it is shown only when SetCurrentSale
            // returns true.
            _menuProvider.GetMenu<SalesPopup>("SalesPopup", delegate(SalesPopup menu)
            {
                if (menu.SetCurrentSale())
                {
                    menu.SetBanner(this);
                    menu.Show();
                }
            });
        }
    }
}
