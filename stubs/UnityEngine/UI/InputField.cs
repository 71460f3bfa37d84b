// Stand-in for the Unity engine (UnityEngine.UI): InputField, an editable string. There is no
// keyboard here: code sets text (onValueChanged hears of it), and ending the edit (deactivating or
// deselecting the field) tells the onEndEdit listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected Text m_TextComponent;
        [SerializeField]
        protected Graphic m_Placeholder;
        [SerializeField]
        private ContentType m_ContentType;
        [SerializeField]
        private int m_CharacterLimit;
        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        private bool m_Focused;

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        /// <summary>The string, cut to characterLimit (0: no limit); the shown Text follows it.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string cut = value ?? "";
                if (m_CharacterLimit > 0 && cut.Length > m_CharacterLimit)
                {
                    cut = cut.Substring(0, m_CharacterLimit);
                }
                if (m_Text == cut)
                {
                    return;
                }
                m_Text = cut;
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = cut;
                }
                m_OnValueChanged.Invoke(cut);
            }
        }

        public bool isFocused
        {
            get { return m_Focused; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                m_Focused = true;
            }
        }

        public void DeactivateInputField()
        {
            if (m_Focused)
            {
                m_Focused = false;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }
    }
}
