// Stand-in for the Unity engine (UnityEngine): TextMesh, text shown in the scene; it holds its string.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}
