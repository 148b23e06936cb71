// Stand-in for I2.Loc.eSpreadsheetUpdateMode (I2 Localization, not available here): how an import
// treats the terms already held; only Replace is used.
namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode
    {
        Replace
    }
}
