using UnityEngine;
using Xunit;

public class SellingTests {

    const string Panel = "Main Camera/Canvas/SellingPanel/";

    // 1e8 coins earned give 1e8 / 10000 = 10000 experience, rounded down in steps of 15: 9990.
    [Theory]
    [InlineData("plain", 9990, 50)]
    [InlineData("ad", 9990 * 1.2, 50)]
    [InlineData("gems", 9990 * 2, 40)]
    public void SellingTheBuiltShopGivesExperienceAndStartsItOver(string way, double exp, double gems) {
        MainScript main = Saved.Shop("Shop1", ("Shop1Money", "1e10"), ("Shop1AllEarnedMoney", "1e8"), ("Dimonds", "50"));
        for (int i = 0; i < GameAssets.Floors; i++) {
            Play.Click("BuyButton(Clone)");
        }
        Play.Wait(5);
        Play.Click("BuisnessMan/Canvas/SellButton");
        Assert.Equal("9.99k", Play.TextAt(Panel + "ExpText"));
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
        Play.Wait(3);

        Assert.Equal(exp, MainScript.charackter.exp);
        Assert.Equal(gems, main.Dimonds());
        Assert.Equal(0, main.BuyedWorkshopsCount());
        Assert.Equal(3, main.Money());
        Assert.Equal("3", Play.TextAt("BuyButton(Clone)/CoinNText/Text"));
        Assert.Empty(Play.exceptions);
    }
}
