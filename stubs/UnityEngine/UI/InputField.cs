// Stand-in for the Unity engine (UnityEngine.UI): InputField, an editable string. There is no
// keyboard here: code sets and reads text, cut to the character limit.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField]
        private int m_CharacterLimit;
        [SerializeField]
        protected string m_Text = "";

        /// <summary>The most characters text keeps; 0 for no limit.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Mathf.Max(0, value); }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string cut = value ?? "";
                m_Text = m_CharacterLimit > 0 && cut.Length > m_CharacterLimit ? cut.Substring(0, m_CharacterLimit) : cut;
            }
        }
    }
}
