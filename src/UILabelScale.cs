/*
 * Holds a global static label scale factor and a serialisable list that pairs localName strings
 * with font sizes.
 */
using UnityEngine;

public class UILabelScale : MonoBehaviour
{
    public static float ms_scaleFactor = 1.0f;

    public UiLabelScaleFactor[] arrScaleFactor;
}

[System.Serializable]
public class UiLabelScaleFactor
{
    public string localName = string.Empty;
    public int FontSize = 1;
}
