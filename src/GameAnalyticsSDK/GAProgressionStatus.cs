/*
 * Lists progression event statuses (start, complete, fail), with Undefined as the default zero
 * value.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    } ;
}
