/// <summary>
/// One language's font settings in Resources/LocalInfo: the dynamic font under Resources/Fonts,
/// the spacing and offset, and the label scale (scaleRev) to use with it.
/// </summary>
public class LocalData
{
    public string fontName;
    public float spaceX;
    public float spaceY;
    public float scaleRev;
    public float posX;
    public float posY;
}
