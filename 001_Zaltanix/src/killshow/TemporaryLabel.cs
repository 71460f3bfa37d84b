/*
 * Animates a short floating text, colored by the kind of event, which rises and fades into view,
 * holds, then sinks back and fades out. Show sets the text, the color, the sibling order and the
 * completion callback, then starts a coroutine that runs the DOTween animations. At the end the
 * callback receives the label and the object deactivates. OnDisable then clears the callback and
 * returns the object to the GameObjectPool.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace zaltanix.killshow
{
    public class TemporaryLabel : MonoBehaviour
    {
        public delegate void OnComplete(TemporaryLabel label);
        
        public RectTransform cachedTransform;
        
        [SerializeField] private TextMeshProUGUI label;
        
        [Header("Local Player Damage")]
        [SerializeField] private Color localPlayerDamageColor = Color.red;
        
        [Header("Enemy Player Damage")]
        [SerializeField] private Color enemyDamageColor = Color.white;
        
        [Header("Local Player Heal")]
        [SerializeField] private Color localPlayerHealColor = Color.green;
        
        [Header("Ally Heal")]
        [SerializeField] private Color allyHealColor = Color.green;
        
        /// <summary>
        /// Times are in seconds. Each tween lasts 0.2, and the coroutine waits 0.6 between starting
        /// the fade-in and starting the fade-out, so a label lasts about 0.8 seconds in all.
        /// </summary>
        private const float TWEEN_DURATION = 0.2f;
        private const float LABEL_DURATION = 1f;
        private const float IDLE_DURATION = 0.6f;
        /// <summary>
        /// The label starts 20 units below the position it was given and rises 50 from there, so it
        /// ends 30 above the given position.
        /// </summary>
        private const float BOTTOM_DELTA_Y = -20f;
        private const float TOP_DELTA_Y = 50f;
        
        public OnComplete completeCallback { get; private set; }
        public int siblingIndex { get; private set; }
        
        public enum LABEL_TYPES
        {
            LOCAL_PLAYER_DAMAGE,
            ENEMY_DAMAGE,
            LOCAL_PLAYER_HEAL,
            ALLY_HEAL
        }
        
        private void OnDisable()
        {
            completeCallback = null;
            GameObjectPool.instance.unloadObject(gameObject);
        }
        
        public void Show(int newSiblingIndex, string text, LABEL_TYPES labelType, OnComplete newCompleteCallback)
        {
            label.text = text;
            siblingIndex = newSiblingIndex;
            // The sibling index sets the draw order within the parent and is kept so the owner can
            // learn the slot when the label completes.
            cachedTransform.SetSiblingIndex(newSiblingIndex);
            label.color = GetColorByType(labelType);
            
            completeCallback = newCompleteCallback;

            StartCoroutine(WaitAndShow());
        }

        private IEnumerator WaitAndShow()
        {
            var anchoredPosition = cachedTransform.anchoredPosition;
            anchoredPosition.y += BOTTOM_DELTA_Y;
            cachedTransform.anchoredPosition = anchoredPosition;
            // DOComplete finishes any tweens still running on the transform before the new ones
            // start.
            cachedTransform.DOComplete();
            cachedTransform.DOAnchorPos(new Vector2(cachedTransform.anchoredPosition.x, cachedTransform.anchoredPosition.y + TOP_DELTA_Y), TWEEN_DURATION).SetEase(Ease.InOutQuad);
            var colorAlpha = label.color;
            colorAlpha.a = 0;
            label.color = colorAlpha;
            colorAlpha.a = 1;
            label.DOColor(colorAlpha, TWEEN_DURATION).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(IDLE_DURATION);
            // anchoredPosition still holds the lowered start, so the label sinks back to 20 below
            // where it was placed.
            cachedTransform.DOAnchorPos(anchoredPosition, TWEEN_DURATION).SetEase(Ease.InOutQuad);
            colorAlpha = label.color;
            colorAlpha.a = 0;
            label.DOColor(colorAlpha, TWEEN_DURATION).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(TWEEN_DURATION);

            if (completeCallback != null)
            {
                completeCallback(this);
            }

            // Deactivating triggers OnDisable, which hands the object back to the pool.
            gameObject.SetActive(false);
        }

        private Color GetColorByType(LABEL_TYPES labelType)
        {
            switch (labelType)
            {
                case LABEL_TYPES.LOCAL_PLAYER_DAMAGE:
                    return localPlayerDamageColor;
                
                case LABEL_TYPES.ENEMY_DAMAGE:
                    return enemyDamageColor;
                
                case LABEL_TYPES.LOCAL_PLAYER_HEAL:
                    return localPlayerHealColor;
                
                case LABEL_TYPES.ALLY_HEAL:
                    return allyHealColor;
            }
            
            // Only reached for a value outside the four enum members.
            return Color.white;
        }
    }
}
