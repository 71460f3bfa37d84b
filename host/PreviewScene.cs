using System;
using System.Linq;
using UnityEngine;
using zaltanix.killshow;
using Object = UnityEngine.Object;

namespace Zaltanix.Host
{
    /// <summary>
    /// The first commit's preview scene: its PreviewController starts a test match through the
    /// scene's TestController and opens the preview popup over the battle screen; the player then
    /// presses the popup's buttons: the characters' list and another character in it, the
    /// actions' list and the weapon's action.
    /// </summary>
    public static class PreviewScene
    {
        /// <summary>
        /// From the start: boots, plays the preview up to its open popup and presses its buttons;
        /// 0 when the character changed and the action plays.
        /// </summary>
        public static int Run()
        {
            if (!BattleScene.Boot())
            {
                return 1;
            }
            // The preview's scene stays loaded while the kernel enters the game's scene.
            var go = new GameObject("PreviewController");
            Object.DontDestroyOnLoad(go);
            go.SetActive(false);
            go.AddComponent<PreviewController>().testController = BattleScene.Test();
            go.SetActive(true);
            PreviewPopup popup = null;
            if (!BattleScene.Play(() => (popup = Object.FindObjectsOfType<PreviewPopup>().FirstOrDefault(p => p.isVisible)) != null, 60f))
            {
                Console.WriteLine("#host# the preview popup did not open");
                return 1;
            }
            Debug.Log("#preview# the preview popup shows over the battle screen");
            var input = Object.FindObjectOfType<BattleInstaller>().GetComponent<Zenject.SceneContext>().Container.Resolve<InputSystem>();
            string before = input.localCharacter.model.TemplateId;

            BattleScene.Press(popup, "OnCharactersButtonClick");
            PreviewCellView character = Cells(popup.previewCharactersScroller.enhancedScroller)
                .First(cell => cell.characterStaticModel.id != before);
            BattleScene.Press(character, "OnButtonClick");
            string after = input.localCharacter.model.TemplateId;
            Debug.Log("#preview# the character: " + before + " -> " + after);

            BattleScene.Press(popup, "OnActionsButtonClick");
            PreviewCellView action = Cells(popup.previewActionsScroller.enhancedScroller).First(cell => cell.actionType == ActionModel.eType.Weapon);
            BattleScene.Press(action, "OnButtonClick");
            BattleScene.Play(() => false, 0.1f);
            AnimationModel animation = input.localCharacter.entityController.entityReferences.animationController.model;
            Debug.Log("#preview# the action playing: " + animation.mainActionModel.type);
            return after != before && animation.mainActionModel.type == ActionModel.eType.Weapon ? 0 : 1;
        }

        private static PreviewCellView[] Cells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
        {
            return scroller.activeCellViews.OfType<PreviewCellView>().ToArray();
        }
    }
}
