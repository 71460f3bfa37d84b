// Stand-in for Easy Touch Controls: the base of its joysticks. Nobody touches the screen here: a
// joystick holds the direction it is pushed to (axis, each part from -1 to 1), which a host or a
// test sets, and whether a finger drags it.
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
    public Vector2 axis { get; set; }

    public bool isSwiping { get; protected set; }

    public void StopSwipe()
    {
        isSwiping = false;
        axis = Vector2.zero;
    }
}
