/*
 * Turns drag events on a UI element into callbacks and records positions and a scaled movement
 * delta. It never moves the element itself. Beginning a drag records the original anchored
 * position and stops the element from blocking raycasts, so drop targets underneath receive the
 * pointer. Ending a drag records the final position and restores raycast blocking.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class DraggableWidget : EventTrigger
    {
        public RectTransform rectTransform { get; private set;}
        public CanvasGroup canvasGroup;
        public Vector2 originalPosition {get; private set;}
        public Vector2 finalPosition {get; private set;}

        public Action<PointerEventData> onDragStart;
        public Action<PointerEventData> onDragged;
        public Action<PointerEventData> onDragEnd;
        public Action<PointerEventData> onDropped;

        public Vector2 deltaMovement { get; private set; }
        
        /// <summary>
        /// Static, so it is computed on the first drag of any instance and then shared by all of
        /// them. It converts screen pixels to reference-resolution units, using width when
        /// matchWidthOrHeight is 0 and height otherwise. With a reference width of 1080 on a
        /// 2160-pixel screen, the factor is 0.5, so a 10-pixel drag gives 5.
        /// </summary>
        private static float _deltaFactor = 0f;
        private CanvasScaler _canvasScaler;

        /// <summary>
        /// Caches the rect transform and the nearest parent CanvasScaler that OnBeginDrag relies
        /// on.
        /// </summary>
        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            _canvasScaler = GetComponentInParent<CanvasScaler>();
        }

        public override void OnBeginDrag(PointerEventData data)
        {
            if(_deltaFactor == 0f)
            {
                if(IpadCanvasScaler.matchWidthOrHeight == 0f)
                {
                    _deltaFactor = _canvasScaler.referenceResolution.x / Screen.width;
                }
                else
                {
                    _deltaFactor = _canvasScaler.referenceResolution.y / Screen.height;
                }
            }

            originalPosition = rectTransform.anchoredPosition;
            canvasGroup.blocksRaycasts = false;
            onDragStart?.Invoke(data);
        }

        public override void OnDrag(PointerEventData data)
        {
            deltaMovement = data.delta * _deltaFactor;

            onDragged?.Invoke(data);
        }

        public override void OnEndDrag(PointerEventData data)
        {
            finalPosition = rectTransform.anchoredPosition;
            canvasGroup.blocksRaycasts = true;
            onDragEnd?.Invoke(data);
        }

        public override void OnDrop(PointerEventData data)
        {
            onDropped?.Invoke(data);
        }
    }
}
