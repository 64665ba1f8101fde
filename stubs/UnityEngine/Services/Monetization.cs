// Stand-in for Unity Monetization (UnityEngine.Monetization), as UnityAdsProvider uses it: it
// initializes at once, every placement is ready once initialized, and a shown ad calls back
// ShowResult.Finished on the next frame, as if watched to the end. No ad is fetched or displayed.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }
    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent
    {
        public string placementId { get; private set; }
        public PlacementContent(string placementId) { this.placementId = placementId; }
        public bool ready { get { return Monetization.isInitialized; } }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public ShowAdPlacementContent(string placementId) : base(placementId) { }

        public void Show(ShowAdFinishCallback callback)
        {
            Debug.Log("[Ads stand-in] ad " + placementId + " shown to the end");
            if (callback != null) EngineLoop.nextFrame.Add(() => callback(ShowResult.Finished));
        }
    }

    public static class Monetization
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("[Ads stand-in] Monetization initialized for game " + gameId);
        }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return isInitialized ? new ShowAdPlacementContent(placementId) : null;
        }
    }
}
