/*
 * Shows and hides a panel that exposes one input field for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class ChatSelectPlayerWidget : MonoBehaviour
    {
        public InputField friendInputField;

        public void Show()
        {
            gameObject.SetActive( true );
        }
        
        public void Hide()
        {
            gameObject.SetActive( false );
        }
    }
}
