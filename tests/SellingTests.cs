/*
 * Sells a fully built shop in each of the three sale ways and checks the experience, gems and
 * restart that follow. The save gives enough coins to buy every floor, and a relaunch then loads
 * the shop already built, so the businessman with the sell button is there without the arrival
 * animation. After the sale the shop flies off, a new one arrives with its money and floors reset,
 * and buying every floor again must call the businessman back.
 */
using UnityEngine;
using Xunit;

public class SellingTests {

    const string Panel = "Main Camera/Canvas/SellingPanel/";

    // 1e8 coins earned and the first balloon each floor pays as the shop loads (1.61M) give 10161 experience,
    // rounded down in steps of 15: 10155.
    [Theory]
    [InlineData("plain", 10155, 50)]
    [InlineData("ad", 10155 * 1.2, 50)]
    [InlineData("gems", 10155 * 2, 40)]
    public void SellingTheBuiltShopGivesExperienceAndStartsItOver(string way, double exp, double gems) {
        // The ad sale gives 1.2 times and the gem sale twice the plain experience, the gem sale
        // also spending 10 of the 50 gems.
        MainScript main = Saved.Shop("Shop1", ("Shop1Money", "1e10"), ("Shop1AllEarnedMoney", "1e8"), ("Dimonds", "50"));
        for (int i = 0; i < GameAssets.Floors; i++) {
            Play.Click("BuyButton(Clone)");
        }
        main = Saved.Relaunch("Shop1");   // the shop loads with its floors built: it never flew in
        Play.Click("BuisnessMan/Canvas/SellButton");
        Assert.Equal("10.15k", Play.TextAt(Panel + "ExpText"));
        if (way == "plain") {
            Play.Click(Panel + "SellButton");
        } else if (way == "gems") {
            Play.Click(Panel + "BestSellButton");
        } else {
            Play.Click(Panel + "AdsSellButton");
            Play.Click(Panel + "OfferForAds/WatchAdsButton");
        }
        Play.Wait(0.5f);
        Assert.True(Play.Find("Shop").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fly"));
        Play.Wait(4);
        Assert.True(Play.Find("Shop/Papers").GetComponent<ParticleSystem>().isPlaying, "a new shop arrives");
        Assert.True(MainScript.buisnessManScript.enabled);
        Assert.Equal(MainScript.buisnessManScript.start, MainScript.buisnessManScript.transform.position);   // he stays away

        Assert.Equal(exp, MainScript.charackter.exp);
        Assert.Equal(gems, main.Dimonds());
        Assert.Equal(0, main.BuyedWorkshopsCount());
        // A new shop starts with 3 coins and its first floor costs 3, matching what a fresh save
        // shows.
        Assert.Equal(3, main.Money());
        Assert.Equal("3", Play.TextAt("BuyButton(Clone)/CoinNText/Text"));

        main.UpgradeMoney(1e10);
        for (int i = 0; i < GameAssets.Floors; i++) {
            Play.Click("BuyButton(Clone)");
        }
        Play.Wait(2);
        // He is expected below his start once every floor is bought again, showing the call works
        // after a sale as well as on first build.
        Assert.True(MainScript.buisnessManScript.transform.position.y < MainScript.buisnessManScript.start.y, "every floor bought again calls him");
        Assert.Empty(Play.exceptions);
    }
}
