/*
 * Adds tutorial registries to TutorialController: lists of masked widgets, joystick handlers and
 * draggable handlers, filled through the Set methods and searched by type. Each lookup scans its
 * list and returns the first element whose type matches. It returns null when the list was never
 * set or nothing matches. It also exposes injected menu and supply services that tutorial actions
 * reach through the owner object.
 */
using System.Collections.Generic;
using zaltanix.corebase.user;
using zaltanix.ui;
using zaltanix.tutorial;
using zaltanix.killshow.actions;
using DoozyUI;
using Zenject;


using UnityEngine;

namespace zaltanix.killshow
{
    public class KillshowTutorialController : TutorialController
    {
        [Inject] [HideInInspector] public MenuProvider menuProvider;
        [Inject] [HideInInspector] public MenuController menuController;
        [Inject] [HideInInspector] public GameController gameController;
        [Inject] [HideInInspector] public SupplyDropSystem supplyDropSystem;
        
        [Inject]
        private UserController _userController;
        
        public IngameTutorialController ingameController;
        public TutorialMaskFilterController maskFilterController;

        private List<MaskedTutorialWidget> maskedWidgets;
        private List<JoystickTutorialHandler> joystickHandlers;
        private List<DraggableTutorialHandler> draggableHandlers;

        /// <summary>
        /// Returns false only when the user's nick is exactly "guest", compared with case
        /// sensitivity.
        /// </summary>
        public bool CheckValidNick()
        {
            return !this._userController.View.Model.nick.Value.Equals("guest");
        }
        
        /// <summary>
        /// Runs the base disable and then cancels every coroutine on the in-game controller.
        /// </summary>
        public override void Disable()
        {
            base.Disable();
            ingameController.Stop();
        }

        /// <summary>
        /// Copies the array into a new list, so later changes to the array are not seen here. A
        /// null array makes the List constructor throw.
        /// </summary>
        public void SetMaskedWidget(MaskedTutorialWidget[] _maskedWidgets)
        {
            maskedWidgets = new List<MaskedTutorialWidget>(_maskedWidgets);
        }

        /// <summary>
        /// Returns the stored list itself, not a copy. It is null until SetMaskedWidget is called.
        /// </summary>
        public List<MaskedTutorialWidget> GetAllMaskedWidget()
        {
            return maskedWidgets;
        }

        public MaskedTutorialWidget GetMaskedWidget(TYPE_MASKED_WIDGET _maskedType)
        {
            if (maskedWidgets == null)
                return null;

            foreach(MaskedTutorialWidget widget in maskedWidgets)
            {
                if(widget.typeWidget == _maskedType)
                {
                    return widget;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the array into a new list. The lookup below returns the first handler of the
        /// requested type.
        /// </summary>
        public void SetJoystickHandlers(JoystickTutorialHandler[] _joystickHandlers)
        {
            joystickHandlers = new List<JoystickTutorialHandler>(_joystickHandlers);
        }

        public JoystickTutorialHandler GetJoystickHandler(actions.TYPE_JOYSTICK_TUTORIAL _type)
        {
            if (joystickHandlers == null)
                return null;

            foreach (JoystickTutorialHandler joystick in joystickHandlers)
            {
                if (joystick.type == _type)
                {
                    return joystick;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the array into a new list. The lookup below returns the first handler of the
        /// requested type.
        /// </summary>
        public void SetDraggableHandlers(DraggableTutorialHandler[] _draggableHandlers)
        {
            draggableHandlers = new List<DraggableTutorialHandler>(_draggableHandlers);
        }

        public DraggableTutorialHandler GetDraggableHandler(TYPE_DRAGGABLE_TUTORIAL _type)
        {
            if (draggableHandlers == null)
                return null;

            foreach(DraggableTutorialHandler handler in draggableHandlers)
            {
                if (handler.type == _type)
                {
                    return handler;
                }
            }

            return null;
        }
    }
}
