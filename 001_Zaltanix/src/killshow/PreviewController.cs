/*
 * Starts a preview session on Awake. A coroutine runs the test controller's start for the
 * configured scene and mode, waits until the loading menu is hidden and the battle menu is
 * visible, then opens the preview popup.
 */
using zaltanix.ui;
using System.Collections;
using UnityEngine;

namespace zaltanix.killshow
{
    public class PreviewController : MonoBehaviour
    {
        public enum eGameMode
        {
            test,
            networkTest
        };

        public TestController testController;
        public eGameMode gameMode = eGameMode.test;
        public string sceneName = "ArenaMap";

        private void Awake()
        {
            StartCoroutine(DoStartPreview());
        }

        private IEnumerator DoStartPreview()
        {
            {
                // Only the network test mode starts without auto-ready; the plain test mode is
                // marked ready at once.
                bool autoReady;
                if (gameMode == eGameMode.networkTest)
                {
                    autoReady = false;
                }
                else
                {
                    autoReady = true;
                }

                yield return testController.DoStartTest(sceneName, gameMode.ToString(), autoReady);
            }

            MenuProvider menuProvider = zaltanix.injection.InjectionSystem.Zenject.Resolve<MenuProvider>();
            BattleLoadingMenu battleLoadingMenu = menuProvider.GetMenuNow<BattleLoadingMenu>("BattleLoadingMenu");
            BattleMenu battleMenu = menuProvider.GetMenuNow<BattleMenu>("BattleMenu");

            // Polled once per frame until both conditions hold, so the popup never opens over the
            // loading screen.
            while (battleLoadingMenu.isVisible || !battleMenu.isVisible)
            {
                yield return null;
            }

            PreviewPopup previewPopup = menuProvider.GetMenuNow<PreviewPopup>("PreviewPopup");
            previewPopup.Show();
        }
    }
}
