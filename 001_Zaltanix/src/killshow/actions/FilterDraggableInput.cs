/*
 * PlayMaker tutorial action that limits input through the tutorial controller's
 * FilteredInputModule. Only the named clickable object and the objects allowed without a callback
 * accept input. It then hooks a click callback on the drag handler of the chosen type. That
 * callback removes itself, calls Finish and, depending on the flags, hides the mask, the hand
 * pointer or the dialog popup.
 */
using HutongGames.PlayMaker;
using zaltanix.input;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions
{
    [ActionCategory("Tutorial")]
    [Tooltip("Limita el input al establecido en la accion")]
    public class FilterDraggableInput : FsmStateAction
    {
        [Tooltip("Nombre del GameObject de la escena que acepta input y provoca que se llame el callback (si es \"\" todos aceptan input)")]
        public FsmString clickableObject;
        public TYPE_DRAGGABLE_TUTORIAL draggableHandler;

        [Tooltip("Nombre de los GameObject de la escena que acepta input pero no provocan que se llamen los callbacks")]
        public FsmString[] clickableWithoutCallbackObjects;

        public FsmBool hideMaskWhenPress;
        public FsmBool hideDialogWhenPress;
        public FsmBool hideDialogWhenUnPress;
        public FsmBool blackBackGround;

        public override void Reset()
        {
            // Reset sets only clickableObject and the without-callback list; the FsmBool options
            // keep their values.
            clickableObject = "fdsagdfhgfdhdgasd";
            clickableWithoutCallbackObjects = null;
        }

        public override void OnEnter()
        {
            KillshowTutorialController tutorialController = Owner.GetComponent<KillshowTutorialController>();
            FilteredInputModule inputModule = tutorialController.inputModule;
            inputModule.clickableObject = clickableObject.Value;

            // The FsmString values are copied into a plain string array for the input module. The
            // list must not be left null, since its Length is read here.
            string[] list2 = new string[clickableWithoutCallbackObjects.Length];
            for (int i = 0; i < clickableWithoutCallbackObjects.Length; i++)
                list2[i] = clickableWithoutCallbackObjects[i].Value;

            inputModule.clickableWithoutCallbackObjects = list2;

            DraggableTutorialHandler finalWidget = tutorialController.GetDraggableHandler(draggableHandler);

            // If the controller has no handler of this type, every loaded
            // DraggableTutorialHandler, inactive ones included, is registered and the lookup is
            // retried.
            if (finalWidget == null)
            {
                DraggableTutorialHandler[] widgetsFinded = (DraggableTutorialHandler[])Resources.FindObjectsOfTypeAll(typeof(DraggableTutorialHandler));
                tutorialController.SetDraggableHandlers(widgetsFinded);
                finalWidget = tutorialController.GetDraggableHandler(draggableHandler);
            }

            finalWidget.onDraggableClickCallback = delegate()
            {
                // The callback removes itself first, so a second click on the handler does not run
                // it again.
                finalWidget.onDraggableClickCallback = null;
                Finish();

#region HideMaskWidget
                if (hideMaskWhenPress.Value)
                {
                    // Passing null to both calls hides the focus image, both hand sprites, the
                    // highlight and the focus button.
                    tutorialController.maskFilterController.ShowMask(null);
                    tutorialController.maskFilterController.ShowHandPoint(null);
                }
#endregion

#region HideDialog
                if (hideDialogWhenPress.Value)
                {
                    DialogTutorialPopup dialogTutorial = tutorialController.menuProvider.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup");
                    dialogTutorial.Hide();
                }
#endregion

            };

            Finish();
        }      

    }
}
