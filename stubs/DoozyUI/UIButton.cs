// Stand-in for DoozyUI (DoozyUI): UIButton, DoozyUI's button behaviour. Its click runs what the
// editor set on the button (click animations, elements to show or hide); no such settings exist
// here, so a click changes nothing.
using UnityEngine;

namespace DoozyUI
{
    public class UIButton : MonoBehaviour
    {
        public void ExecuteButtonClick()
        {
        }

        public void StartOnClickAnimations()
        {
        }
    }
}
