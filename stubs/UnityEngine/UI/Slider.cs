// Stand-in for the Unity engine (UnityEngine.UI): Slider, a value in its default range 0..1 (the
// project sets no other) that tells its onValueChanged listeners when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private RectTransform m_FillRect;
        [SerializeField]
        protected float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set { m_FillRect = value; }
        }

        /// <summary>Clamped to 0..1; listeners hear of a change.</summary>
        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_Value != clamped)
                {
                    m_Value = clamped;
                    m_OnValueChanged.Invoke(clamped);
                }
            }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }
}
