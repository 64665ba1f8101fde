/*
 * Drives the bonus panel through its buttons: the coin, gem and store tabs, the offers each one
 * lists, and what a purchase changes in money, gems, floor income and the no-ads state. Store
 * requests are read from the shared list returned by AdsTests.Log. In these tests, a store offer
 * is granted only after GameAssets.wholeParams.debugMode is set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class BonusShopTests {

    const string Panel = "Main Camera/Canvas/BonusPanel";
    const string Offer = Panel + "/Scroll/Viewport/Content/Promo(Clone)";
    const string BuyOffer = Offer + "/TextPanel/BuyButton";

    /// <summary>Presses the buy button of the open tab's offer with that name (several offers share a path).</summary>
    static void BuyOfferNamed(string name) {
        // Takes the first child whose TextPanel/Name text matches and skips children without a
        // name label. An absent offer gives null, which fails the assert below with the offer's
        // name.
        Transform offer = Play.Find(Panel + "/Scroll/Viewport/Content").transform.Cast<Transform>()
            .FirstOrDefault(o => o.Find("TextPanel/Name") != null && o.Find("TextPanel/Name").GetComponent<Text>().text == name);
        Assert.True(offer != null, "no offer " + name);
        Button buy = offer.Find("TextPanel/BuyButton").GetComponent<Button>();
        // Only a visible, interactable button counts. Its onClick is invoked directly, because a
        // path click could hit another offer with the same path.
        Assert.True(buy.gameObject.activeInHierarchy && buy.interactable, name + " cannot be bought");
        buy.onClick.Invoke();
        Play.Wait(0.1f);
    }

    [Fact]
    public void IncomeIsBoughtForCoinsAndMoneyForGems() {
        MainScript main = FloorTests.ShopWithFirstFloor(1000, 30);
        WorkshopScript floor = main.workshops[0];
        Play.Click("Main Camera/Canvas/TopPanel/BonusButton");
        Assert.True(Play.Find(Panel).activeSelf);
        Transform content = Play.Find(Panel + "/Scroll/Viewport/Content").transform;

        // With padding of 20 on the left and right, the first offer starts at x 20 and is 1000 -
        // 20 - 20 = 960 wide.
        content.GetComponent<AutoExpandGridLayoutGroup>().padding = new RectOffset(20, 20, 0, 0);
        Play.Click(Panel + "/TabBar/Tabs/CoinsTab");
        Assert.Equal("More profit: Balloon Dogs", Play.TextAt(Offer + "/TextPanel/Name"));
        var first = (RectTransform)content.GetChild(0);   // the offers fill the 1000 wide list inside its padding
        Assert.Equal(new Vector2(20, 960), new Vector2(first.offsetMin.x, first.rect.width));
        double money = main.Money(), balloon = floor.baloonCost;
        Play.Click(BuyOffer);
        Assert.Equal(money - 300, main.Money());
        Assert.Equal(2 * balloon, floor.baloonCost);
        // After the 300-coin purchase, the button shows the next price, ten times dearer: 3000,
        // written as 3k.
        Assert.Equal("3k", Play.TextAt(BuyOffer + "/Text"));

        Play.Click(Panel + "/TabBar/Tabs/GemsTab");
        Assert.Equal("Instant profit", Play.TextAt(Offer + "/TextPanel/Name"));
        money = main.Money();
        // Income for 4 * 3600 seconds is measured before buying; the coins gained must fall within
        // 10 of it.
        double income = main.GetMoneyInTime(4 * 3600);
        Play.Click(BuyOffer);
        Play.Wait(2);
        Assert.Equal(10, main.Dimonds());
        Assert.InRange(main.Money() - money, income - 10, income + 10);

        Play.Click("Main Camera/Canvas/TopPanel/CloseBonusesButton");
        Assert.False(Play.Find(Panel).activeSelf);
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void AStorePurchaseIsGrantedOnlyInDebugMode() {
        MainScript main = Play.Shop();
        var log = AdsTests.Log();
        Play.Click("Main Camera/Canvas/TopPanel/BonusButton");
        Play.Click(Panel + "/TabBar/Tabs/StoreTab");
        Assert.Equal("Handful of crystals", Play.TextAt(Offer + "/TextPanel/Name"));
        Play.Click(BuyOffer);
        Play.Wait(2);
        Assert.Contains("[Purchasing stand-in] purchase of dimonds_small declined", log);
        Assert.Equal(0, main.Dimonds());

        // After the declined try, debug mode lets the same button grant 50 gems. Assert.Single
        // then shows that this grant logged no second store request.
        GameAssets.wholeParams.debugMode = true;
        Play.Click(BuyOffer);
        Play.Wait(2);
        Assert.Equal(50, main.Dimonds());
        Assert.Single(log, line => line.Contains("purchase of dimonds_small"));
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void AfterASaleEachStoreOfferStillAsksForItsOwnProduct() {
        Saved.Shop("Shop1", ("Shop1Money", "1e10"), ("Shop1AllEarnedMoney", "1e8"));
        // Clicks BuyButton(Clone) once for each of the GameAssets.Floors floors before the shop is
        // sold.
        for (int i = 0; i < GameAssets.Floors; i++) {
            Play.Click("BuyButton(Clone)");
        }
        Play.Wait(5);
        Play.Click("BuisnessMan/Canvas/SellButton");
        Play.Click("Main Camera/Canvas/SellingPanel/SellButton");
        Play.Wait(3);
        var log = AdsTests.Log();
        Play.Click("Main Camera/Canvas/OptionsButton");
        Play.Click("Main Camera/Canvas/OptionsPanel/NoAdsButton");
        BuyOfferNamed("No ads");
        Play.Wait(2);
        // The no_ads id in the declined line shows that, after the sale, the offer still asks the
        // store for its own product.
        Assert.Contains("[Purchasing stand-in] purchase of no_ads declined", log);
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void RestoreAsksTheStoreAndNoAdsIsBoughtThere() {
        Play.Shop();
        var log = AdsTests.Log();
        AdsController ads = AdsController.Instance();
        Play.Click("Main Camera/Canvas/OptionsButton");
        Play.Click("Main Camera/Canvas/OptionsPanel/RestoreButton");
        // Without debug mode the restore request fails and leaves no-ads off.
        Assert.Contains("Restoration process failed", log);
        Assert.False(ads.IsNoAds());

        GameAssets.wholeParams.debugMode = true;
        Play.Click("Main Camera/Canvas/OptionsPanel/NoAdsButton");
        BuyOfferNamed("No ads");
        Assert.True(ads.IsNoAds());
        // Once No ads is bought, its offer is no longer listed in the panel.
        Assert.DoesNotContain(Play.Find(Panel + "/Scroll/Viewport/Content").GetComponentsInChildren<Text>(), t => t.text == "No ads");
        Assert.Empty(Play.exceptions);
    }
}
