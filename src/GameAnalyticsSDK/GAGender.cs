/*
 * Lists the gender values accepted by GameAnalytics, with Undefined as the default zero value.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined,
        male,
        female
    } ;
}
