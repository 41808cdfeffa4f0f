/*
 * Lists resource flow directions, Source for gains and Sink for spending, after Undefined as zero.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    } ;
}
