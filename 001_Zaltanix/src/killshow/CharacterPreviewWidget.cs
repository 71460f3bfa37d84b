/*
 * Spawns a preview character from a CharacterModel under the camera rig that matches its template,
 * and lets pointer presses turn on camera rotation and zoom. Show picks the camera set for
 * cameraIndex and must run before CreatePreviewCharacter, which relies on it. _areControlsEnabled
 * decides whether a pointer press may enable camera input. Camera input stays on only from pointer
 * down until pointer up. Hide switches off input, removes the character and hides the cameras.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace zaltanix.killshow
{
    public class CharacterPreviewWidget : EventTrigger
    {
        public int cameraIndex;

        [Inject]
        private GameController _gameController;
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private EntitySystem _entitySystem;

        public CharacterController characterController { get; private set; }
        public EntityModel entityModel { get; private set; }
        private RoomPlayerModel _roomPlayerModel;
        private CharacterPreviewMenuCamerasWidget _characterPreviewMenuCamerasWidget;
        private CharacterPreviewCameraWidget _characterPreviewCameraWidget;

        /// <summary>
        /// Gate for pointer presses. Show resets it to false, so callers must call EnableControls
        /// afterwards.
        /// </summary>
        private bool _areControlsEnabled = true;

        public void Show()
        {
            gameObject.SetActive(true);
            // Selects which camera set this widget drives, taken from GameController by
            // cameraIndex.
            this._characterPreviewMenuCamerasWidget = _gameController.characterPreviewMenuCameraWidgets[cameraIndex];

            if (_roomPlayerModel == null)
            {
                // One room player model is created lazily and reused for every preview character
                // this widget spawns.
                _roomPlayerModel = new RoomPlayerModel();
            }

            _areControlsEnabled = false;
            DisableControls();
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            DisableControls();
            // Removing the character also hides the cameras, but DisableCharacterPreviewCamera
            // still runs for the case where no character exists.
            RemoveCharacterController();
            DisableCharacterPreviewCamera();
        }

        public void EnableCharacterPreviewCamera()
        {
            _characterPreviewMenuCamerasWidget.Show();
            // Requires _characterPreviewCameraWidget to be set, which CreatePreviewCharacter does.
            _characterPreviewCameraWidget.Show();
        }

        public void DisableCharacterPreviewCamera()
        {
            if (_characterPreviewCameraWidget != null)
            {
                _characterPreviewCameraWidget.Hide();
            }

            if (_characterPreviewMenuCamerasWidget != null)
            {
                _characterPreviewMenuCamerasWidget.Hide();
            }
        }

        /// <summary>
        /// Only sets the flag. Camera input itself turns on at the next pointer down.
        /// </summary>
        public void EnableControls()
        {
            _areControlsEnabled = true;
        }

        public void DisableControls()
        {
            _areControlsEnabled = false;
            // Without a camera widget there is no camera input to turn off.
            if (_characterPreviewCameraWidget != null)
            {
                DisableCameraInput();
            }
        }

        private void EnableCameraInput()
        {
            if (_characterPreviewCameraWidget == null) { return; }

            PreviewCameraController previewCameraController = _characterPreviewCameraWidget.previewCameraController;
            if (previewCameraController == null) { return; }

            previewCameraController.CanRotate = true;
            previewCameraController.CanZoom = true;
        }

        private void DisableCameraInput()
        {
            if (_characterPreviewCameraWidget == null) { return; }

            PreviewCameraController previewCameraController = _characterPreviewCameraWidget.previewCameraController;
            if (previewCameraController == null) { return; }

            previewCameraController.CanRotate = false;
            previewCameraController.CanZoom = false;
        }

        public void CreatePreviewCharacter(CharacterModel characterModel)
        {
            if (_battleConfig.gameMode == null)
            {
                // Falls back to the "test" game mode when none is configured.
                _battleConfig.gameMode = _gameStaticModel.GetGameMode("test");
            }

            // Only one preview character exists at a time. Removing it also hides the cameras and
            // clears the camera widget, and the lines below show them again.
            if (characterController != null)
            {
                RemoveCharacterController();
            }

            // Get camera to look at character.
            _characterPreviewMenuCamerasWidget.Show();
            // The camera rig is chosen by the character's template id.
            this._characterPreviewCameraWidget = _characterPreviewMenuCamerasWidget.GetCameraWidget(characterModel.TemplateId);
            EnableCharacterPreviewCamera();

            int teamId = 0;
            Transform parentTransform = this._characterPreviewCameraWidget.previewTransform;
            characterController = _battleController.CreatePreviewCharacter(teamId, characterModel, _roomPlayerModel);
            EntityController entityController = characterController.entityController;
            // Reparenting and resetting the local transform place the character exactly on the
            // rig's anchor at unit scale with no rotation.
            entityController.rootTransform.SetParent(parentTransform);
            entityController.rootTransform.localScale = Vector3.one;
            entityController.rootTransform.localRotation = Quaternion.identity;
            entityController.rootTransform.localPosition = Vector3.zero;

            entityModel = characterController.model.entityModel;

            // Reapplies the current control state. On the disabled path this also turns off camera
            // input on the newly chosen camera.
            if (_areControlsEnabled)
            {
                EnableControls();
            }
            else
            {
                DisableControls();
            }

            // Reset camera position.
            PreviewCameraController previewCameraController = this._characterPreviewCameraWidget.previewCameraController;
            if (previewCameraController != null)
            {
                // Each new preview starts from the default zoom and rotation rather than the
                // previous character's view.
                previewCameraController.ResetZoom();
                previewCameraController.ResetRotation();
            }
        }

        public void RemoveCharacterController()
        {
            if (characterController == null) { return; }

            // The character is handed back to the battle controller before the references to it
            // are cleared.
            _battleController.RemovePreviewCharacter(characterController);

            DisableCharacterPreviewCamera();

            characterController = null;
            entityModel = null;
            // With the camera widget cleared, later DisableControls calls skip camera input.
            _characterPreviewCameraWidget = null;
        }

        public override void OnPointerDown(PointerEventData data)
        {
            // Presses are ignored while controls are disabled.
            if (!_areControlsEnabled) { return; }

            EnableCameraInput();
        }

        public override void OnPointerUp(PointerEventData data)
        {
            // A release always turns camera input off, whatever the state of the controls flag.
            DisableCameraInput();
        }
    }
}
