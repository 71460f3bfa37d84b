// Stand-in for TextMesh Pro (TMPro): TMP_Text, the base of TextMesh Pro's text components: a
// string shown in a colour. Nothing is drawn; ForceMeshUpdate lays the characters out as mesh data
// (textInfo) whose vertex colours the caller may change. Rich-text tags (<...>) are not characters.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex s_Tag = new Regex("<[^<>]+>");

        [SerializeField]
        private string m_text = "";
        private readonly TMP_TextInfo m_TextInfo = new TMP_TextInfo();

        /// <summary>Setting another string tells TMPro_EventManager.TEXT_CHANGED_EVENT's listeners.</summary>
        public string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (m_text != value)
                {
                    m_text = value;
                    SetVerticesDirty();
                    TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
                }
            }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        /// <summary>The mesh data of the text as ForceMeshUpdate last built it (the same object each time).</summary>
        public TMP_TextInfo textInfo
        {
            get { return m_TextInfo; }
        }

        /// <summary>Rebuilds textInfo from the text: four vertices per visible character, in the text's colour.</summary>
        public void ForceMeshUpdate()
        {
            string shown = s_Tag.Replace(m_text, "");
            m_TextInfo.characterCount = shown.Length;
            m_TextInfo.characterInfo = new TMP_CharacterInfo[shown.Length];
            int vertexCount = 0;
            for (int i = 0; i < shown.Length; i++)
            {
                bool visible = !char.IsWhiteSpace(shown[i]) && !char.IsControl(shown[i]);
                m_TextInfo.characterInfo[i] = new TMP_CharacterInfo
                {
                    isVisible = visible,
                    materialReferenceIndex = 0,
                    vertexIndex = vertexCount
                };
                if (visible)
                {
                    vertexCount += 4;
                }
            }
            var colors = new Color32[vertexCount];
            Color32 vertexColor = color;
            for (int i = 0; i < vertexCount; i++)
            {
                colors[i] = vertexColor;
            }
            m_TextInfo.meshInfo = new[] { new TMP_MeshInfo { colors32 = colors } };
        }

        /// <summary>Hands the changed mesh data to the renderer; nothing is drawn here.</summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
        }
    }
}
