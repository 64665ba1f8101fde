/*
 * Checks how AdsController chooses among the AdsProvider components in the scene, and what the
 * no-ads state still lets through. The first test builds fake networks as GameObjects before the
 * controller, each with a chance and a ready flag, and counts the full-screen ads each one was
 * asked to show. The second test goes through a saved shop and a relaunch.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>AdsController: which provider shows an ad, and the no-ads state.</summary>
public class AdsRuleTests {

    /// <summary>A network that is ready or not and counts what it was asked to show.</summary>
    class Network : AdsProvider {
        public bool ready = true;
        public int shown;
        public override void Init() { inited = true; }
        public override bool IsAdReady(AdType type) { return ready; }
        public override void ShowAd(AdType type, System.Action<bool> onFinish = null) {
            // Banners are neither counted nor answered, so shown measures only full-screen
            // requests.
            if (type != AdType.banner) {
                shown++;
                onFinish(true);
            }
        }
    }

    static Network Add(string name, float chance, bool ready = true) {
        Network n = new GameObject(name).AddComponent<Network>();
        n.chance = chance;
        n.ready = ready;
        return n;
    }

    [Fact]
    public void AReadyNetworkIsPickedByItsChanceAndNoneReadyAnswersFalseAtOnce() {
        Play.Fresh();
        // A fixed seed makes the 4000 picks repeat exactly, so the range bounds below give the
        // same result on every run.
        Random.InitState(7);
        Network light = Add("Light", 1), heavy = Add("Heavy", 3), off = Add("Off", 0), busy = Add("Busy", 5, false);
        AdsController ads = new GameObject("AdsController").AddComponent<AdsController>();
        var answers = new List<bool>();
        for (int i = 0; i < 4000; i++) {
            ads.ShowAd(AdsProvider.AdType.interstitial, answers.Add);
        }
        // Among the ready networks Light has chance 1 against Heavy's 3, so about a quarter of
        // 4000, near 1000, should land on it. Off (chance 0) and Busy (not ready) must get none.
        Assert.InRange(light.shown, 850, 1150);
        Assert.Equal(4000, light.shown + heavy.shown);
        Assert.Equal(0, off.shown + busy.shown);
        Assert.DoesNotContain(false, answers);

        light.ready = heavy.ready = false;
        bool? answer = null;
        // With no network ready, the callback must already hold false when ShowAd returns, with no
        // wait in between.
        ads.ShowAd(AdsProvider.AdType.unskipablevideo, b => answer = b);
        Assert.False(answer);
    }

    [Fact]
    public void NoAdsStopsInterstitialsAndBannersButNotRewardedVideosAcrossLaunches() {
        Play.Shop();
        AdsController.Instance().NoAds();
        // The relaunch shows that NoAds was saved rather than only held in memory.
        Saved.Relaunch("Shop1");

        AdsController ads = AdsController.Instance();
        Assert.True(ads.IsNoAds());
        ads.ShowTopBanner();
        Assert.False(ads.IsBannerShowing());
        bool? interstitial = null, rewarded = null;
        ads.ShowAd(AdsProvider.AdType.interstitial, b => interstitial = b);
        Assert.False(interstitial);
        ads.ShowAd(AdsProvider.AdType.unskipablevideo, b => rewarded = b);
        Play.Wait(1);
        Assert.True(rewarded);
    }
}
