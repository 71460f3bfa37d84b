using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    /// <summary>
    /// Fits the canvas to the screen: a screen narrower than the reference resolution (an iPad's
    /// 4:3 against a phone's layout) scales by its width, any other by its height. The choice is
    /// shared, so that draggables convert their drags on the same axis.
    /// </summary>
    [RequireComponent(typeof(CanvasScaler))]
    public class IpadCanvasScaler : MonoBehaviour
    {
        public static float matchWidthOrHeight;

        private void Awake()
        {
            var scaler = GetComponent<CanvasScaler>();
            float referenceAspect = scaler.referenceResolution.x / scaler.referenceResolution.y;
            matchWidthOrHeight = (float)Screen.width / Screen.height < referenceAspect ? 0f : 1f;
            scaler.matchWidthOrHeight = matchWidthOrHeight;
        }
    }
}
