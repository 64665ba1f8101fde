/*
 * Plays ad scenes end to end: the game's own promo shown in place of a network interstitial, the
 * banner and promo a shop opens with, and the loudspeaker panel that doubles income for each
 * rewarded ad. Debug output is gathered into one static list through Unity's log event. Tests that
 * need it call Log first to empty the list, and other test classes read the same list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsTests {

    const string Rupor = "Main Camera/Canvas/RuporPanel";

    static readonly List<string> log = new List<string>();

    /// <summary>
    /// Subscribed once per type, so every later log line lands in the shared list for all tests
    /// that follow.
    /// </summary>
    static AdsTests() {
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
    }

    /// <summary>Every Debug line from now on (the service stand-ins report what they received there).</summary>
    public static List<string> Log() {
        // Clearing rather than replacing keeps the list the handler writes to, so callers hold a
        // live view of new lines.
        log.Clear();
        return log;
    }

    [Fact]
    public void TheOwnPromoCoversTheGameUntilTappedThenOpensTheGamesPage() {
        Play.Shop();
        // As AdsSettings' UnityAdsProviderCHANCE=0 would: the interstitial can only be the own promo.
        Play.Find("OwnAdsProvider/UnityAdsProvider").GetComponent<UnityAdsProvider>().chance = 0;
        bool? finished = null;
        Time.timeScale = 0;   // a paused game: the promo runs it and gives the pause back
        AdsController.Instance().ShowAd(AdsProvider.AdType.interstitial, b => finished = b);
        Play.Wait(0.1f);
        Assert.False(Play.Find("Main Camera").activeSelf);
        Assert.True(Play.Find("OwnAdsProvider/AdCanvas/Vertical").activeInHierarchy);
        Assert.Null(finished);

        // Console output is redirected only around the tap and restored in finally, so a failing
        // click still leaves the console as it was. The captured text is then searched for the
        // page being opened.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try {
            Play.Type("click OwnAdsProvider/AdCanvas/Vertical");   // a finger on the promo, with the camera off
            Play.Wait(0.2f);
        } finally {
            Console.SetOut(console);
        }
        Assert.True(finished);
        Assert.True(Play.Find("Main Camera").activeSelf);
        Assert.False(Play.Find("OwnAdsProvider/AdCanvas").activeSelf);
        Assert.Contains("OpenURL https://example.com/game", output.ToString());
        // The promo hands back the paused time scale it found; the test then restores normal time
        // itself.
        Assert.Equal(0, Time.timeScale);
        Time.timeScale = 1;

        // The network provider kept running under the promo: a rewarded video still comes back.
        Play.Find("OwnAdsProvider/UnityAdsProvider").GetComponent<UnityAdsProvider>().chance = 1;
        bool? rewarded = null;
        AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, b => rewarded = b);
        Play.Wait(0.2f);
        Assert.True(rewarded);
        Assert.Empty(Play.exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AShopThatTheTutorialNoLongerHoldsStartsWithTheBannerAndAnInterstitial(bool noAds) {
        Play.Fresh();
        PlayerPrefs.SetInt("TutorialPhase", 20);
        PlayerPrefs.SetInt("NoAds", noAds ? 1 : 0);
        SceneManager.LoadScene("Shop1");
        Play.Wait(0.5f);
        // Set after the load wait, because the provider is looked up in the loaded scene; the
        // opening interstitial is then left to the promo.
        Play.Find("OwnAdsProvider/UnityAdsProvider").GetComponent<UnityAdsProvider>().chance = 0;
        Play.Wait(1);
        // With no-ads on, the promo does not appear and the camera stays on. Without it, the promo
        // is up and the camera is off until Close is pressed.
        Assert.Equal(!noAds, Play.Find("OwnAdsProvider/AdCanvas/Vertical").activeInHierarchy);
        Assert.Equal(noAds, Play.Find("Main Camera").activeSelf);
        if (!noAds) {
            Play.Click("OwnAdsProvider/AdCanvas/Vertical/Close");
        }
        Assert.Equal(!noAds, Advertisement.Banner.isShowing);   // the promo gave the banner back
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void TheLoudspeakerDoublesIncomeForFourHoursPerAd() {
        MainScript main = FloorTests.ShopWithFirstFloor(0);
        double balloon = main.workshops[0].baloonCost;
        var log = Log();
        Play.Click("Shop/Canvas/OpenShopButton");
        Play.Click(Rupor + "/activate");
        Play.Wait(1);
        Assert.Contains("[Ads stand-in] ad rewardedVideo shown to the end", log);
        // One second after activation the four-hour timer reads 3:59:5x. Continue adds another
        // four hours, hence 7:59:5x below.
        Assert.StartsWith("3:59:5", Play.TextAt(Rupor + "/TimerText"));
        Assert.Equal(2 * balloon, main.workshops[0].baloonCost);

        Play.Click(Rupor + "/continue");
        Play.Wait(1);
        Assert.StartsWith("7:59:5", Play.TextAt(Rupor + "/TimerText"));
        Play.Click(Rupor + "/Close");
        Assert.False(Play.Find(Rupor).activeSelf);
        Assert.Empty(Play.exceptions);
    }
}
