// Stand-in for Easy Touch Controls: a joystick that moves under a button being pressed and is
// dragged from there. Released inside its dead zone (pushed less than deadZone), it aims nowhere.
using UnityEngine;
using UnityEngine.EventSystems;

public class ETCJoystickSwap : ETCJoystick
{
    public float deadZone = 0.2f;

    public void StartSwipe(Vector3 position, PointerEventData pointerEventData)
    {
        transform.position = position;
        isSwiping = true;
    }

    public bool IsValidPosition()
    {
        return axis.magnitude >= deadZone;
    }
}
