/*
 * Checks menu and text behavior through public calls. The two menu tests each open a
 * ServerSandbox, boot the scene and wait for boot to finish, then drive menus by name through the
 * MenuProvider and MenuController. The language test calls Language.Get directly, with no boot.
 */
using UnityEngine.StandIn;
using Xunit;
using Zaltanix.Host;
using zaltanix.killshow;
using zaltanix.ui;
using Object = UnityEngine.Object;

namespace Zaltanix.Tests
{
    public class UITests
    {
        [Fact]
        public void BackOnARootMenuAsksToQuitAndAcceptingQuits()
        {
            using (new ServerSandbox())
            {
                var boot = Scenes.Boot();
                // Menus are fetched only after boot completes, and the test fails if that takes
                // more than 10 seconds.
                Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
                var provider = Object.FindObjectOfType<MenuProvider>();
                var controller = Object.FindObjectOfType<MenuController>();
                var root = provider.GetMenuNow<KillShowBasicMenu>("KillShowBasicMenu");
                controller.ShowMainMenu(root);

                // Back on the root main menu opens the quit confirmation instead of closing the
                // root.
                root.OnNativeBackButtonClick();

                var popup = provider.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");
                Assert.True(popup.isVisible);
                Assert.Equal("Quit", popup.title.text);
                Assert.Equal("Do you want to quit the game?", popup.descriptionLabel.text);
                // Back on the popup counts as accepting: it hides, a quit is requested and the
                // root stays visible.
                popup.OnNativeBackButtonClick();
                Assert.False(popup.isVisible);
                Assert.True(PlayerLoop.QuitRequested);
                Assert.True(root.isVisible);
            }
        }

        [Fact]
        public void MainMenusTakeTurnsAndPopupsCloseOverThem()
        {
            using (new ServerSandbox())
            {
                var boot = Scenes.Boot();
                Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
                var provider = Object.FindObjectOfType<MenuProvider>();
                var controller = Object.FindObjectOfType<MenuController>();
                var first = provider.GetMenuNow<BasicMenu>("KillShowBasicMenu");
                var second = provider.GetMenuNow<BasicMenu>("ForceUpdatePopup");
                var label = provider.GetMenuNow<LabelPopup>("LabelPopup");
                var wait = provider.GetMenuNow<WaitPopup>("WaitPopup");

                controller.ShowMainMenu(first);
                label.Show();
                wait.Show();
                // After the second main menu is shown with true, the first is hidden and both open
                // popups are closed.
                controller.ShowMainMenu(second, true);

                Assert.Same(second, controller.currentMenu);
                Assert.False(first.isVisible);
                Assert.False(label.isVisible || wait.isVisible);
                // An unknown menu name yields null instead of throwing.
                Assert.Null(provider.GetMenuNow<BasicMenu>("NoSuchMenu"));
            }
        }

        [Fact]
        public void LanguageGivesTheTextOfAKeyOrTheKeyItself()
        {
            Assert.Equal("Yes", Language.Get("BU_YES", "BUILDER"));
            // The one-argument form still finds this key.
            Assert.Equal("Play", Language.Get("BU_PLAY_MENU_TITLE"));
            // When either the key or the group is unknown, the key itself comes back.
            Assert.Equal("NO_SUCH_KEY", Language.Get("NO_SUCH_KEY", "BUILDER"));
            Assert.Equal("BU_YES", Language.Get("BU_YES", "NO_SUCH_GROUP"));
        }
    }
}
