/*
 * Enumerates the two client OS platforms, with Invalid at -1.
 */
namespace BraveRix
{
    public enum eOSType
    {
        eOSType_Invalid = -1,

        eOSType_Android,
        eOSType_IOS,

        eOSType_Count
    }
}
