/*
 * Wraps Unity Monetization for video ads and Unity Ads for banners. Init applies the overrides
 * from the settings, initializes both services and starts two coroutines. One coroutine requests a
 * banner whenever loadBanner is set, and the other hands each video result to onVideoFinished on a
 * later frame. ShowAd uses the default placement for skippable videos and interstitials and the
 * rewarded placement for unskippable video, and it sets showing so no second ad starts before
 * AdFinished clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Advertisements;
using UnityEngine.Monetization;

public class UnityAdsProvider : AdsProvider
{
    public int unityAdsGameID = 61740;
    public string unityAdsBannerZone = "banner";
    public string unityAdsDefaultZone = "video";
    public string unityAdsRewardedZone = "rewardedVideo";

    /// <summary>
    /// For default-placement ads this only clears showing; for rewarded ads it is the caller's
    /// callback, which gets true only for a Finished result.
    /// </summary>
    System.Action<bool> onVideoFinished;
    /// <summary>
    /// True from ad.Show until AdFinished; while it is set, ShowAd returns early and IsAdReady
    /// reports false.
    /// </summary>
    bool showing;

    /// <summary>
    /// Request flag consumed by BannerCoroutine; no-ads mode never sets it.
    /// </summary>
    bool loadBanner;

    public override void Init()
    {
        // Init runs again from ShowAd until the service reports initialized: the coroutines of the
        // earlier call stop, so one of each runs and a result is handed on once.
        StopAllCoroutines();
        if (adsSettings != null)
        {
            unityAdsGameID = adsSettings.GetValue<int>("UNITYADSGAMEID", unityAdsGameID);
            unityAdsDefaultZone = adsSettings.GetValue<string>("UADEFAULTZONE", unityAdsDefaultZone);
            unityAdsRewardedZone = adsSettings.GetValue<string>("UAREWARDEDZONE", unityAdsRewardedZone);
            chance = adsSettings.GetValue<float>(name + "CHANCE", chance);
        }

        Monetization.Initialize("" + unityAdsGameID, false);
        Advertisement.Initialize("" + unityAdsGameID, false);

        if (AdsController.Instance().IsNoAds() == false)
        {
            loadBanner = true;
        }

        StartCoroutine(BannerCoroutine());

        // inited follows Monetization.isInitialized at this moment; while it is false, each ShowAd
        // call runs Init again.
        inited = Monetization.isInitialized;

        Logger.Instance().Log("Unity inited " + inited + " " + Advertisement.isInitialized);


        StartCoroutine(AdResultCoroutine());
    }

    /// <summary>
    /// Waits for Advertisement to initialize, then every half second issues one banner load if
    /// loadBanner is set and clears the flag; BannerFailedToLoad sets the flag again, so failed
    /// loads are retried unless no-ads is on.
    /// </summary>
    IEnumerator BannerCoroutine()
    {
        while (Advertisement.isInitialized == false)
        {
            yield return null;
        }

        while (true)
        {
            yield return new WaitForSeconds(0.5F);

            if (loadBanner)
            {
                BannerLoadOptions bannerOptions = new BannerLoadOptions();
                bannerOptions.errorCallback = BannerFailedToLoad;

                Advertisement.Banner.Load(unityAdsBannerZone, bannerOptions);

                loadBanner = false;
            }

            yield return null;
        }
    }

    void BannerFailedToLoad(string error)
    {
        if (AdsController.Instance().IsNoAds() == false)
        {
            loadBanner = true;
        }
    }

    public override void ShowAd(AdType type, System.Action<bool> onFinish = null)
    {
        if (!inited)
        {
            Init();
            if (!inited)
            {
                return;
            }
        }

        if (showing)
        {
            return;
        }

        Logger.Instance().Log("Try show unity");

        if ((type == AdType.skipablevideo || type == AdType.interstitial) && Monetization.IsReady(unityAdsDefaultZone))
        {
            Logger.Instance().Log("Ready");

            // For this placement the caller's onFinish is replaced by a callback that only clears
            // showing.
            onVideoFinished = (bool b) => { this.showing = false; };

            var ad = Monetization.GetPlacementContent(unityAdsDefaultZone) as ShowAdPlacementContent;
            if (ad != null)
            {
                ad.Show(AdFinished);
                showing = true;
            }
        }
        else if (type == AdType.unskipablevideo && Monetization.IsReady(unityAdsRewardedZone))
        {
            Logger.Instance().Log("Ready");
            onVideoFinished = onFinish;

            var ad = Monetization.GetPlacementContent(unityAdsRewardedZone) as ShowAdPlacementContent;
            if (ad != null)
            {
                ad.Show(AdFinished);
                showing = true;
            }
        }
        else if (type == AdType.banner)
        {
            Advertisement.Banner.Show(unityAdsBannerZone);
        }
        else
        {
            Logger.Instance().Log("Not ready");
        }
    }

    /// <summary>
    /// Passed from AdFinished to AdResultCoroutine, so the result callback runs from the coroutine
    /// rather than from inside the ad SDK's call.
    /// </summary>
    bool adFinished;
    UnityEngine.Monetization.ShowResult result;

    /// <summary>
    /// Polls every frame for adFinished and waits one more frame. It then calls onVideoFinished
    /// with true for Finished and false for Skipped or any other result, and clears the flag for
    /// the next ad.
    /// </summary>
    IEnumerator AdResultCoroutine()
    {
        while (true)
        {
            while (adFinished == false)
            {
                yield return null;
            }

            yield return null;

            if (result == UnityEngine.Monetization.ShowResult.Finished)
            {
                if (onVideoFinished != null)
                {
                    onVideoFinished(true);
                }
            }
            else if (result == UnityEngine.Monetization.ShowResult.Skipped)
            {
                if (onVideoFinished != null)
                {
                    onVideoFinished(false);
                }
            }
            else
            {
                if (onVideoFinished != null)
                {
                    onVideoFinished(false);
                }
            }

            adFinished = false;

            yield return null;
        }
    }

    /// <summary>
    /// Records the outcome and clears showing; the result callback is left to AdResultCoroutine.
    /// </summary>
    void AdFinished(UnityEngine.Monetization.ShowResult result)
    {
        showing = false;
        this.result = result;
        adFinished = true;
    }

    /// <summary>
    /// Uses the same placement per ad type as ShowAd; every type reports not ready while an ad is
    /// showing.
    /// </summary>
    public override bool IsAdReady(AdType type)
    {
        if (showing)
        {
            return false;
        }

        if (type == AdType.skipablevideo || type == AdType.interstitial)
        {
            return Monetization.IsReady(unityAdsDefaultZone);
        }
        else if (type == AdType.unskipablevideo)
        {
            return Monetization.IsReady(unityAdsRewardedZone);
        }
        else if (type == AdType.banner)
        {
            return Advertisement.IsReady(unityAdsBannerZone);
        }

        return false;
    }

    void VideoFinished()
    {
        showing = false;
        if (onVideoFinished != null)
        {
            onVideoFinished(true);
        }
    }

    void BannerClosed()
    {
        showing = false;
        if (onVideoFinished != null)
        {
            onVideoFinished(false);
        }
    }

    public override bool IsInitialized()
    {
        return Monetization.isInitialized;
    }

    public override void HideBanner()
    {
        Advertisement.Banner.Hide();
    }
}
