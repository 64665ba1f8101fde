/*
 * Gender values for GameAnalytics, with Undefined as zero.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined = 0,
        male,
        female
    }
}
