/*
 * Holds one preview camera setup, with the template id it serves, the anchor a previewed character
 * is parented to and its camera controller, and switches its object on or off.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class CharacterPreviewCameraWidget : MonoBehaviour
    {
        public string characterTemplateId;
        public Transform previewTransform;
        public PreviewCameraController previewCameraController;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
