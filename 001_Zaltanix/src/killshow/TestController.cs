/*
 * Drives an automated test run into a battle from a scene played on its own in a debug build.
 * DoStartTest keeps the object alive, injects it, and waits for kernel boot and the scene change.
 * It then opens menus, claims the free box if the player has no cards, fills the battle config and
 * starts matchmaking. With autoReady it polls menu visibility to press enter, picks the first
 * character and selects it, and swaps in this object's cameras. Finally it waits until the battle
 * loading menu has appeared and disappeared again.
 */
using UnityEngine;
using Zenject;
using System.Collections;
using UnityEngine.SceneManagement;
using zaltanix.injection;
using zaltanix.kernel;
using zaltanix.ui;
using zaltanix.corebase;
using zaltanix.corebase.user;

namespace zaltanix.killshow
{
    public class TestController : MonoBehaviour
    {
        public Camera gameCamera;
        public Camera minimapCamera;
        public SmoothFollowing smoothFollow;
        [Inject] private Kernel _kernel;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private RealtimeNetworkController _realtimeNetworkController;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private CharacterWarehouse _characterWarehouse;
        [Inject] private LobbySettings _lobbySettings;

        private SelectCharacterMenu _selectCharacterMenu;

        public bool shouldAutoStart = true;

        private void Awake()
        {
            // minimapCamera must be assigned whenever gameCamera is, because only gameCamera is
            // null-checked here and in the battle camera swap.
            if (gameCamera != null)
            {
                gameCamera.gameObject.SetActive(false);
                minimapCamera.gameObject.SetActive(false);
            }

            // Auto-start needs exactly one loaded scene and a debug build, so the test starts only
            // when this scene is played by itself.
            if(shouldAutoStart && SceneManager.sceneCount == 1 && Debug.isDebugBuild)
            {
                StartTest();
            }
        }

        public void StartTest()
        {
            string sceneName = SceneManager.GetActiveScene().name;
            StartCoroutine( DoStartTest(sceneName, "default", true) );
        }

        public IEnumerator DoStartTest(string sceneName, string gameModeId, bool autoReady)
        {
            Object.DontDestroyOnLoad(gameObject); // Keep this object alive across scene loads
            yield return null; // Wait for Awakes to be done
            
            // Injection happens only after the one-frame wait, so the injected fields are still
            // null before this line.
            ProjectContext.Instance.Container.InjectGameObject(gameObject);

            while (!_kernel.tasks.bootCompleted)
                yield return null;

            // Enters scene index 1 and then waits until the kernel stops changing the main scene
            // before any menu is touched.
            _kernel.EnterScene(1);

            while (_kernel.changingMainScene)
                yield return null;

            // Appends -test to the configured protocol version, so this client reports a different
            // version than a normal run.
            _realtimeNetworkController.model.photonProtocolVersion = _realtimeNetworkController.realtimeSettings.photonProtocolVersion + "-test";

            // Open select character menu
            MenuProvider menuProvider = InjectionSystem.Zenject.Resolve<MenuProvider>();
            // The menu is delivered through a callback, so _selectCharacterMenu can still be null
            // later; the wait loop below also checks for null.
            menuProvider.GetMenu("SelectCharacterMenu", delegate(SelectCharacterMenu menu)
            {
                _selectCharacterMenu = menu;
            });

            // Without any cards yet, claim the free box
            if (_gameDynamicModel.cards.Count == 0)
            {
                MainMenu mainMenu = menuProvider.GetMenuNow<MainMenu>("MainMenu");
                mainMenu.freeBoxWidget.OnButtonClick();
            }

            // Open matchmaking wait popup
            MatchmakingWaitPopup matchmakingWaitPopup = menuProvider.GetMenuNow<MatchmakingWaitPopup>("MatchmakingWaitPopup");
            matchmakingWaitPopup.Show();

            // Start searching for match
            BattleConfig battleConfig = InjectionSystem.Zenject.Resolve<BattleConfig>();
            battleConfig.Clear();
            battleConfig.sceneName = sceneName;
            battleConfig.gameModeId = gameModeId;
            battleConfig.gameMode = _gameStaticModel.GetGameMode(gameModeId);
            // waitTime uses unscaled real time since startup, while startMatchTime uses scaled
            // game time.
            battleConfig.waitTime = Time.realtimeSinceStartup;
            battleConfig.startMatchTime = Time.time;

            battleConfig.lobby = _gameStaticModel.GetLobby(_lobbySettings.IsTestMode());

            MatchmakingController matchmakingController = InjectionSystem.Zenject.Resolve<MatchmakingController>();
            matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.ENTERING_ROOM;
            matchmakingController.waitMatchamakingHandler.PreviewConnect();

            if(autoReady == false)
                yield break;
            
            // Wait until LobbyMenu is visible and then hit enter
            LobbyMenu lobbyMenu = menuProvider.GetMenuNow<LobbyMenu>("LobbyMenu");
            while(lobbyMenu.isVisible == false)
            {
                yield return null;
            }

            // Each 0.2 second pause gives the menu that just became visible some time before its
            // button is pressed.
            yield return new WaitForSeconds(0.2f);
            lobbyMenu.OnEnterButtonClick();

            // Wait until SelectCharacterMenu is visible and then select it
            while(_selectCharacterMenu == null || _selectCharacterMenu.isVisible == false)
                yield return null;

            yield return new WaitForSeconds(0.2f);

            // Find the widget to press
            SelectCharacterRowCellView characterRowCellView = (SelectCharacterRowCellView)_selectCharacterMenu.selectCharacterScroller.enhancedScroller.activeCellViews[0];
            // Takes the first character widget of the first active cell, so at least one cell with
            // at least one widget must exist at this point.
            characterRowCellView.characterWidgets[0].OnButtonClick();

            yield return new WaitForSeconds(0.2f);

            // Hit "select" button
            _selectCharacterMenu.OnSelectCharacterButtonClick();

            // Set the cameras for the battle
            BattleController battleController = InjectionSystem.Zenject.Resolve<BattleController>();

            // When scene cameras are assigned, the battle's follow object and the game
            // controller's cameras are disabled and replaced by this object's.
            if(gameCamera != null)
            {
                battleController.smoothFollow.gameObject.SetActive(false);
                battleController.smoothFollow = this.smoothFollow;

                GameController startGameController = InjectionSystem.Zenject.Resolve<GameController>();
                startGameController.gameCamera.gameObject.SetActive(false);
                startGameController.minimapCamera.gameObject.SetActive(false);
                startGameController.gameCamera = this.gameCamera;
                startGameController.minimapCamera = this.minimapCamera;
            }

            // Wait for the battle loading screen to show and finish
            BattleLoadingMenu battleLoadingMenu = menuProvider.GetMenuNow<BattleLoadingMenu>("BattleLoadingMenu");
            // The battle counts as loaded once the loading menu has appeared and then disappeared,
            // and the coroutine ends there.
            while(battleLoadingMenu.isVisible == false)
                yield return null;
            
            while(battleLoadingMenu.isVisible == true)
                yield return null;
        }
    }
}
