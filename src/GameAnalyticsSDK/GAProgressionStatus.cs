/*
 * Progression event states for GameAnalytics, with Undefined as zero.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start,
        Complete,
        Fail
    }
}
