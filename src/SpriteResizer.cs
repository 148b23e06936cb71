/*
 * On Awake, scales the attached UISprite's height by how far the screen's height-to-width ratio
 * differs from 1.5.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class SpriteResizer : MonoBehaviour 
{
    public const float DEFAULT_SCREEN_WIDTH = 640f;
    public const float DEFAULT_SCREEN_HEIGHT = 960f;

    public UISprite uiSprite;

    // Use this for initialization
    void Awake () 
    {
        uiSprite = GetComponent<UISprite>();
        UpdateResize();
    }

    void UpdateResize()
    {
        Transform camTransform = transform;
        float width = Screen.width;
        float height = Screen.height;

        float SetScreenSizeRate = 1.5f;

        float sizeRate = height / width; // default 1.5

        // Example: a 640x1136 screen gives a ratio of 1.775 and a rate of about 1.183, so a height
        // of 100 becomes 118.
        float rate = sizeRate / SetScreenSizeRate;

        // The cast drops any fractional part.
        uiSprite.height = (int)(uiSprite.height * rate);
    }
}
