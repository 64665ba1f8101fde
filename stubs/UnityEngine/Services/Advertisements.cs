// Stand-in for the Unity Ads package (UnityEngine.Advertisements), as UnityAdsProvider uses it: it
// initializes at once, every placement is ready once initialized, and banners load at once and show or
// hide (Banner.isLoaded / Banner.isShowing keep the state); a banner shown before it was loaded loads and
// shows. No ad is fetched or displayed.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class BannerLoadOptions
    {
        public delegate void LoadCallback();
        public delegate void ErrorCallback(string message);
        public LoadCallback loadCallback;
        public ErrorCallback errorCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("[Ads stand-in] Advertisement initialized for game " + gameId);
        }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static class Banner
        {
            public static bool isLoaded { get; private set; }
            public static bool isShowing { get; private set; }

            public static void Load(string placementId, BannerLoadOptions options)
            {
                isLoaded = true;
                if (options != null && options.loadCallback != null) options.loadCallback();
            }

            public static void Show(string placementId)
            {
                isLoaded = isShowing = true;
                Debug.Log("[Ads stand-in] banner " + placementId + " shown");
            }

            public static void Hide(bool destroy = false)
            {
                isShowing = false;
                if (destroy) isLoaded = false;
            }
        }
    }
}
