// Stand-in for FyberPlugin.Fyber and FyberLogger (Fyber ads SDK, not available here): starting the
// SDK with an app id and security token, and its log switch.
namespace FyberPlugin
{
    public class Fyber
    {
        static bool s_isStarted;

        string m_appId;
        string m_securityToken;

        Fyber(string appId)
        {
            m_appId = appId;
        }

        internal static bool IsStarted
        {
            get { return s_isStarted; }
        }

        public static Fyber With(string appId)
        {
            return new Fyber(appId);
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            m_securityToken = securityToken;
            return this;
        }

        public void Start()
        {
            s_isStarted = !string.IsNullOrEmpty(m_appId);
        }
    }

    public static class FyberLogger
    {
        static bool s_isEnabled;

        public static void EnableLogging(bool shouldEnableLogging)
        {
            s_isEnabled = shouldEnableLogging;
        }
    }
}
