// Stand-in for the Unity engine (UnityEngine): Material, a shader and the values set on it. Nothing
// is drawn; the values are held and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            foreach (KeyValuePair<string, object> pair in source.m_Values)
            {
                m_Values[pair.Key] = pair.Value;
            }
            name = source.name;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return Get("_MainTex_ST_Offset", Vector2.zero); }
            set { m_Values["_MainTex_ST_Offset"] = value; }
        }

        public bool HasProperty(string name)
        {
            return m_Values.ContainsKey(name);
        }

        private T Get<T>(string name, T missing)
        {
            return m_Values.TryGetValue(name, out object value) && value is T found ? found : missing;
        }

        public Color GetColor(string name)
        {
            return Get(name, Color.white);
        }

        public void SetColor(string name, Color value)
        {
            m_Values[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get(name, 0f);
        }

        public void SetFloat(string name, float value)
        {
            m_Values[name] = value;
        }

        public int GetInt(string name)
        {
            return Get(name, 0);
        }

        public void SetInt(string name, int value)
        {
            m_Values[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return Get<Texture>(name, null);
        }

        public void SetTexture(string name, Texture value)
        {
            m_Values[name] = value;
        }
    }
}
