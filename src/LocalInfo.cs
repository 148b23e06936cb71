/// <summary>
/// One localinfo entry of Resources/LocalInfo: the UIFont it applies to (fontName) and that
/// font's settings for each language.
/// </summary>
public class LocalInfo
{
    public string fontName;

    public LocalData english;
    public LocalData french;
    public LocalData spanish;
    public LocalData portuguese;
    public LocalData italian;
    public LocalData russian;
    public LocalData japanese;
    public LocalData chinese;
    public LocalData turkish;
    public LocalData german;
    public LocalData korean;
}
