// Stand-in for NGUI's UITexture (NGUI widget library, not available here): a widget that draws a
// whole texture through a UV rectangle.
using System.Collections.Generic;
using UnityEngine;

public class UITexture : UIBasicSprite
{
    Rect mRect = new Rect(0f, 0f, 1f, 1f);
    Texture mTexture;
    Material mMat;
    Shader mShader;
    Dictionary<string, Texture> mNamedTextures;

    public override Texture mainTexture
    {
        get
        {
            if (mTexture != null) return mTexture;
            if (mMat != null) return mMat.mainTexture;
            return null;
        }
        set
        {
            if (mTexture != value)
            {
                mTexture = value;
                MarkAsChanged();
            }
        }
    }

    public override Material material
    {
        get { return mMat; }
        set
        {
            if (mMat != value)
            {
                mMat = value;
                MarkAsChanged();
            }
        }
    }

    public override Shader shader
    {
        get
        {
            if (mMat != null) return mMat.shader;
            // Null when neither is set; NGUI falls back to its default unlit transparent shader.
            return mShader;
        }
        set
        {
            if (mShader != value)
            {
                mShader = value;
                MarkAsChanged();
            }
        }
    }

    public Rect uvRect
    {
        get { return mRect; }
        set
        {
            if (!mRect.Equals(value))
            {
                mRect = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>Binds an extra texture to a named shader property of this widget's drawing.</summary>
    public void SetTexture(string propertyName, Texture tex)
    {
        if (mNamedTextures == null) mNamedTextures = new Dictionary<string, Texture>();
        mNamedTextures[propertyName] = tex;
        MarkAsChanged();
    }

    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        // NGUI skips the fill without a texture and cuts the border from the inner rectangle;
        // neither happens here.
        Fill(verts, uvs, cols, mRect, mRect);
    }
}
