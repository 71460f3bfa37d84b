// Stand-in for Easy Touch Controls: a joystick that appears where a finger presses inside its
// area and follows the drag.
using UnityEngine.EventSystems;

public class ETCJoystickWithArea : ETCJoystick
{
    public void StartSwipe(PointerEventData pointerEventData)
    {
        isSwiping = true;
    }
}
