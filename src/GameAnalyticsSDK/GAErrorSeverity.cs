/*
 * Lists GameAnalytics error severities in rising order from Debug to Critical, with Undefined
 * first.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
