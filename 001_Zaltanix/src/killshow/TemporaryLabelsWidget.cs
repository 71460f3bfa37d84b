/*
 * Places pooled TemporaryLabel objects at a fixed set of slot positions, cycling through the
 * slots. When a label finishes, the next slot moves back to that label's slot if it is lower.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class TemporaryLabelsWidget : MonoBehaviour
    {
        public Vector2[] temporaryLabelPositions;
        public Transform temporaryLabelsContainer;

        private int _temporaryLabelsCount;
        
        public void Reset()
        {
            _temporaryLabelsCount = 0;
        }
        
        public void ShowTemporaryLabel(string text, TemporaryLabel.LABEL_TYPES labelType)
        {
            var temporaryLabel = WidgetPool.instance.getObject("TemporaryLabel", true).GetComponent<TemporaryLabel>();
            var cachedTransform = temporaryLabel.cachedTransform;
            
            cachedTransform.SetParent(temporaryLabelsContainer);
            cachedTransform.localScale = Vector3.one;
            // _temporaryLabelsCount is the next slot. With 3 positions, successive labels use
            // slots 0, 1, 2 and then 0 again.
            cachedTransform.anchoredPosition = temporaryLabelPositions[_temporaryLabelsCount];
            temporaryLabel.Show(_temporaryLabelsCount, text, labelType, OnTemporaryLabelComplete);
            _temporaryLabelsCount = (_temporaryLabelsCount + 1) % temporaryLabelPositions.Length;
        }

        private void OnTemporaryLabelComplete(TemporaryLabel label)
        {
            // Takes the lower of the two slots: if the next slot is 2 and the label from slot 0
            // finishes, the next label uses slot 0.
            _temporaryLabelsCount = Mathf.Min(_temporaryLabelsCount, label.siblingIndex);
        }
    }
}
