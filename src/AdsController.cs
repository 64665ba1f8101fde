/*
 * Shows ads through the AdsProviders of the scene. Awake reads Resources/AdsSettings, gives it to
 * every provider, Inits them and shows the top banner. ShowAd picks one provider that has the ad
 * ready, at random weighted by chance, and answers false at once when none can show it. No-ads is
 * kept in PlayerPrefs: it stops interstitials, skippable videos and banners, while rewarded
 * (unskippable) videos still play.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdsController : MonoBehaviour
{
    static AdsController instance;

    AdsProvider[] providers;

    bool bannerShowing;

    public static AdsController Instance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<AdsController>();
        }
        return instance;
    }

    void Awake()
    {
        instance = this;
        AdsSettings settings = new AdsSettings(Resources.Load<TextAsset>("AdsSettings").text);
        providers = FindObjectsOfType<AdsProvider>();
        foreach (AdsProvider provider in providers)
        {
            provider.adsSettings = settings;
            provider.Init();
        }
        ShowTopBanner();
    }

    public void ShowAd(AdsProvider.AdType type, System.Action<bool> callback)
    {
        List<AdsProvider> ready = new List<AdsProvider>();
        float sum = 0;
        if (!IsNoAds() || type == AdsProvider.AdType.unskipablevideo)
        {
            foreach (AdsProvider provider in providers)
            {
                if (provider.chance > 0 && provider.IsAdReady(type))
                {
                    ready.Add(provider);
                    sum += provider.chance;
                }
            }
        }

        if (ready.Count == 0)
        {
            callback(false);
            return;
        }

        float r = Random.Range(0, sum);
        int i = 0;
        while (i < ready.Count - 1 && r >= ready[i].chance)
        {
            r -= ready[i].chance;
            i++;
        }
        ready[i].ShowAd(type, callback);
    }

    public void ShowTopBanner()
    {
        if (IsNoAds())
        {
            return;
        }
        bannerShowing = true;
        foreach (AdsProvider provider in providers)
        {
            provider.ShowAd(AdsProvider.AdType.banner);
        }
    }

    public void HideBanner()
    {
        bannerShowing = false;
        foreach (AdsProvider provider in providers)
        {
            provider.HideBanner();
        }
    }

    public bool IsBannerShowing()
    {
        return bannerShowing;
    }

    public void NoAds()
    {
        PlayerPrefs.SetInt("NoAds", 1);
        PlayerPrefs.Save();
        HideBanner();
    }

    public bool IsNoAds()
    {
        return PlayerPrefs.GetInt("NoAds", 0) == 1;
    }
}
