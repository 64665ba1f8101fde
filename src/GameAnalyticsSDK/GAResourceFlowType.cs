/*
 * Marks a GameAnalytics resource event as gaining (Source) or spending (Sink).
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source,
        Sink
    }
}
