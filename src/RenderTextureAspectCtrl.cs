/*
 * On start, crops the UITexture's UV rectangle horizontally to the texture's width-to-height ratio
 * and centres the crop.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class RenderTextureAspectCtrl : MonoBehaviour
{
    // UITexture 
    private UITexture uiTexture;

    void Start()
    {
        // integrity check.
        uiTexture = gameObject.GetComponent<UITexture>();
        if (null != uiTexture)
        {
            Texture uiTextureData = uiTexture.mainTexture;
            if (uiTextureData != null)
            {
                Rect texRect = uiTexture.uvRect;

                float uiAspect = (float)uiTextureData.width / (float)uiTextureData.height;

                // For a 1:2 texture the aspect is 0.5, giving width 0.5 and x 0.25, so the window
                // sits in the middle.
                float subOffset = 1f - uiAspect;
                float xOffset = subOffset * 0.5f;

                texRect.width = uiAspect;
                texRect.x = xOffset;

                uiTexture.uvRect = texRect;
            }
        }
    }
}
