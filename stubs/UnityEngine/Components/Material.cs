// Stand-in for UnityEngine.Material (Unity engine, not available here): a shader plus a table of named
// properties (floats, colors, vectors, textures and texture offset/scale); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader m_Shader;
        int m_RenderQueue = 2000;
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        readonly Dictionary<string, Vector4> m_TextureST = new Dictionary<string, Vector4>();

        // A blank material: the default shader with its color and main texture slots.
        internal Material() : this(Shader.Find("Standard"))
        {
        }

        /// <summary>
        /// Unity fills a new material with every property of its shader at their defaults; here
        /// only _Color (white) and _MainTex exist, so getters give zero for other names until they
        /// are set.
        /// </summary>
        internal Material(Shader shader)
        {
            m_Shader = shader;
            m_Properties["_Color"] = Color.white;
            m_Properties["_MainTex"] = null;
        }

        // A copy, as Unity makes for Renderer.material.
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
            m_TextureST = new Dictionary<string, Vector4>(source.m_TextureST);
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public int renderQueue
        {
            get { return m_RenderQueue; }
            set { m_RenderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get
            {
                object value;
                m_Properties.TryGetValue("_MainTex", out value);
                return value as Texture;
            }
            set { m_Properties["_MainTex"] = value; }
        }

        public Vector2 mainTextureScale
        {
            get
            {
                Vector4 st = GetTextureST("_MainTex");
                return new Vector2(st.x, st.y);
            }
            set
            {
                Vector4 st = GetTextureST("_MainTex");
                m_TextureST["_MainTex"] = new Vector4(value.x, value.y, st.z, st.w);
            }
        }

        /// <summary>
        /// True only for _Color, _MainTex and names already given a value or a texture offset here,
        /// unlike Unity, which answers from the shader's own property list.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return propertyName != null && m_Properties.ContainsKey(propertyName);
        }

        public float GetFloat(string propertyName)
        {
            object value;
            if (propertyName != null && m_Properties.TryGetValue(propertyName, out value) && value is float f)
                return f;
            return 0f;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Properties[propertyName] = value;
        }

        public void SetColor(string propertyName, Color value)
        {
            m_Properties[propertyName] = value;
        }

        // Colors and vectors share storage in Unity, so either getter reads either kind.
        public Vector4 GetVector(string propertyName)
        {
            object value;
            if (propertyName != null && m_Properties.TryGetValue(propertyName, out value))
            {
                if (value is Vector4 v)
                    return v;
                if (value is Color c)
                    return new Vector4(c.r, c.g, c.b, c.a);
            }
            return Vector4.zero;
        }

        public void SetVector(string propertyName, Vector4 value)
        {
            m_Properties[propertyName] = value;
        }

        public void SetTextureOffset(string propertyName, Vector2 value)
        {
            Vector4 st = GetTextureST(propertyName);
            m_TextureST[propertyName] = new Vector4(st.x, st.y, value.x, value.y);
            if (!m_Properties.ContainsKey(propertyName))
                m_Properties[propertyName] = null;
        }

        internal Color GetColor(string propertyName)
        {
            object value;
            if (propertyName != null && m_Properties.TryGetValue(propertyName, out value))
            {
                if (value is Color c)
                    return c;
                if (value is Vector4 v)
                    return new Color(v.x, v.y, v.z, v.w);
            }
            return new Color(0f, 0f, 0f, 0f);
        }

        internal Vector2 GetTextureOffset(string propertyName)
        {
            Vector4 st = GetTextureST(propertyName);
            return new Vector2(st.z, st.w);
        }

        // Scale in x/y, offset in z/w; scale (1, 1) and offset (0, 0) until set.
        Vector4 GetTextureST(string propertyName)
        {
            Vector4 st;
            if (propertyName != null && m_TextureST.TryGetValue(propertyName, out st))
                return st;
            return new Vector4(1f, 1f, 0f, 0f);
        }
    }
}
