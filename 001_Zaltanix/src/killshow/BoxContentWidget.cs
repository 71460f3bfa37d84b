/*
 * Fills one content entry with an icon sprite, a tint and a label, activates it, and rebuilds its
 * layout one frame later so the layout uses the updated text size.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow {
    public class BoxContentWidget : MonoBehaviour {
        public Image icon;
        public TextMeshProUGUI label;
        public RectTransform layoutRectTransform;

        public void Setup (Sprite iconSprite, Color iconColor, string labelText) {
            gameObject.SetActive(true);
            icon.sprite = iconSprite;
            icon.color = iconColor;
            label.text = labelText;

            // The GameObject is activated above because Unity only runs coroutines on active
            // objects.
            StartCoroutine(WaitAndRebuildLayout());
        }

        private IEnumerator WaitAndRebuildLayout () {
            // wait for the TextMeshPro.Label text be updated.
            yield return null;
            
            // Marks the layout root dirty so Unity recalculates sizes in its next layout pass.
            LayoutRebuilder.MarkLayoutForRebuild(layoutRectTransform);
        }
    }
}
