/*
 * Maps character template ids to preview camera widgets and remembers the last one handed out so
 * Hide can switch it off. Initialize builds the map once and hides each listed camera widget while
 * doing so. Show and Hide both call Initialize, so GetCameraWidget can be used only after one of
 * them has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.killshow
{
    public class CharacterPreviewMenuCamerasWidget : MonoBehaviour
    {
        public CharacterPreviewCameraWidget[] cameraWidgets;

        private Dictionary<string, CharacterPreviewCameraWidget> _cameraWidgetsByTemplateId;
        private CharacterPreviewCameraWidget _lastCameraWidget;

        public void Initialize()
        {
            if (_cameraWidgetsByTemplateId == null)
            {
                _cameraWidgetsByTemplateId = new Dictionary<string, CharacterPreviewCameraWidget>();
                for (int i = 0; i < cameraWidgets.Length; i++)
                {
                    CharacterPreviewCameraWidget cameraWidget = cameraWidgets[i];
                    cameraWidget.Hide();

                    // Dictionary.Add throws if two camera widgets share a template id.
                    _cameraWidgetsByTemplateId.Add(cameraWidget.characterTemplateId, cameraWidget);
                }
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            Initialize();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Initialize();

            if (_lastCameraWidget != null)
            {
                _lastCameraWidget.Hide();
            }
        }

        public CharacterPreviewCameraWidget GetCameraWidget(string templateId)
        {
            // An unknown id yields null, and that null also replaces the remembered last widget.
            _cameraWidgetsByTemplateId.TryGetValue(templateId, out CharacterPreviewCameraWidget cameraWidget);
            _lastCameraWidget = cameraWidget;

            return cameraWidget;
        }
    }
}
