/*
 * Holds two optional callbacks that a tutorial joystick invokes when it is pressed and released.
 * If a callback is null, the matching call does nothing.
 */
using System;
using UnityEngine;

public class JoystickTutorialHandler : MonoBehaviour
{
    public zaltanix.killshow.actions.TYPE_JOYSTICK_TUTORIAL type;

    public Action onJoystickDownCallback;
    public Action onJoystickUpCallback;

    /// <summary>
    /// Clears both callbacks so that later down or up events do nothing until new ones are
    /// assigned.
    /// </summary>
    public void Clear()
    {
        onJoystickDownCallback = null;
        onJoystickUpCallback = null;
    }

    public void OnJoystickDown()
    {
        if(onJoystickDownCallback != null)
        {
            onJoystickDownCallback();
        }
    }

    public void OnJoystickUp()
    {
        if (onJoystickUpCallback != null)
        {
            onJoystickUpCallback();
        }
    }
}
