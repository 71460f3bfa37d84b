using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The pool of the battle's HUD widgets, which are shown on the canvas.
    /// </summary>
    public class WidgetPool : GameObjectPool
    {
        public new static WidgetPool instance { get; private set; }

        public RectTransform canvas;

        protected override void Awake()
        {
            instance = this;
        }

        protected override Transform GetParent()
        {
            return canvas;
        }
    }
}
