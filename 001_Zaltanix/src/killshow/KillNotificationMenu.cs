/*
 * Notification menu that hides itself three seconds after each in animation begins.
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



using Zenject;

namespace zaltanix.killshow{
    public class KillNotificationMenu : BasicMenu
    {
        public TextMeshProUGUI label;

        private const float DURATION = 3f;

        private Coroutine _waitAndHideCoroutine;

        public KillNotificationMenu()
        {
            
        }

        public void OnInAnimationStart()
        {
            // Showing again while a timer is pending stops the old coroutine first, so the three
            // seconds count from the latest show and a stale timer cannot hide the new
            // notification early.
            if (_waitAndHideCoroutine != null)
            {
                StopCoroutine(_waitAndHideCoroutine);
                _waitAndHideCoroutine = null;
            }

            _waitAndHideCoroutine = StartCoroutine(WaitAndHide());
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(DURATION);

            Hide();
        }

    }

}
