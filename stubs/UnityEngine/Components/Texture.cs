// Stand-in for UnityEngine.Texture and UnityEngine.Texture2D (Unity engine, not available here): image
// size and, for Texture2D, its pixels; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        // A blank placeholder texture is 4x4, like Unity's built-in white texture.
        internal int m_Width = 4;
        internal int m_Height = 4;

        internal Texture()
        {
        }

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        TextureFormat m_Format = TextureFormat.RGBA32;
        internal bool m_Applied;

        internal Texture2D()
        {
            m_Pixels = new Color[m_Width * m_Height];
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        internal TextureFormat format { get { return m_Format; } }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
                return;
            m_Pixels[y * m_Width + x] = color;
            m_Applied = false;
        }

        internal Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        // Uploads the pixels to the GPU in Unity; here it only marks them as applied.
        public void Apply()
        {
            m_Applied = true;
        }
    }
}
