/*
 * Each platform class returns fixed literals, so every call yields the same string. Both classes
 * currently hold identical values, so a release must edit both.
 */
namespace Version
{
    // VERSION MAJOR.MINOR.PATCH
    public static class AOS
    {
        public static string BuildVersionString { get { return "1.01.01"; } }
        /// <summary>
        /// The detail string adds one more dot-separated part after the build version.
        /// </summary>
        public static string BuildVersionDetailString { get { return "1.01.01.000003"; } }
    }
    public static class IOS
    {
        public static string BuildVersionString { get { return "1.01.01"; } }
        public static string BuildVersionDetailString { get { return "1.01.01.000003"; } }
    }
}
