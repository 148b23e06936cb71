/*
 * Selects whether the Adjust SDK reports to sandbox or production.
 */
namespace com.adjust.sdk {
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    };
}
