/*
 * Checks how the money window pays out and how the selling panel turns earnings into experience,
 * each test on a fresh shop from Play.Shop with the tutorial already done. The asserted balances
 * include 3 coins the shop holds besides any payout, which is why every money check adds 3.
 * MoneyWindow opens the window through MainScript and then fetches its clone from the canvas, so
 * it needs a loaded shop. SellingPanel buys every workshop before activating the panel, so each
 * sale has a built shop to sell.
 */
using UnityEngine;
using Xunit;

/// <summary>GreetingPanelSettings' payouts and SellingPanelScript's experience.</summary>
public class PayoutRuleTests {

    /// <summary>
    /// Opens the window for the given amount and returns its settings component; Play.Find asserts
    /// the clone exists, so a window that fails to open fails the test here.
    /// </summary>
    static GreetingPanelSettings MoneyWindow(MainScript main, double money) {
        main.OpenMoneyWindow(money);
        return Play.Find("Main Camera/Canvas/MoneyWindow(Clone)").GetComponent<GreetingPanelSettings>();
    }

    [Fact]
    public void ClosingWithoutChoosingPaysTheAmountOnce() {
        MainScript main = Play.Shop();
        GreetingPanelSettings window = MoneyWindow(main, 100);
        // Closing twice must pay the amount only once: 100 plus the 3 coins already held gives
        // 103, not 203.
        window.Close();
        window.Close();
        // The wait lets payouts made after Close returns reach the balance before it is read.
        Play.Wait(3);
        Assert.Equal(103, main.Money());
    }

    // x3 for 10 gems; the window then closes without paying the plain amount too.
    [Theory]
    [InlineData(10, 300, 0)]
    [InlineData(9, 0, 9)]
    public void GemPayoutNeedsTheGems(double gems, double paid, double gemsAfter) {
        MainScript main = Play.Shop();
        main.UpgradeDimonds(gems);
        GreetingPanelSettings window = MoneyWindow(main, 100);
        window.UseDimonds();
        Play.Wait(3);
        Assert.Equal(3 + paid, main.Money());
        Assert.Equal(gemsAfter, main.Dimonds());
        // With 10 gems the window is paid 300 and is then destroyed or hidden; with 9 it pays
        // nothing, keeps the gems and stays shown.
        Assert.Equal(paid == 0, window != null && window.gameObject.activeSelf);
    }

    [Fact]
    public void AdPayoutWaitsForAnAdAndPaysNothingWithoutOne() {
        MainScript main = Play.Shop();
        Object.FindObjectOfType<UnityAdsProvider>().chance = 0;   // the only network with rewarded videos
        GreetingPanelSettings window = MoneyWindow(main, 100);
        window.UseAds();
        Play.Wait(12);   // waitForAdsTime is 10 s
        // Without an ad neither the tripled nor the plain amount is paid, so the balance stays at
        // the 3 coins.
        Assert.Equal(3, main.Money());
        Assert.True(window.gameObject.activeSelf);
    }

    static SellingPanelScript SellingPanel(MainScript main) {
        main.UpgradeMoney(1.001e6);   // earned in total: x 0.0001 (a float) = 100.1, 100 experience
        for (int i = 0; i < main.workshops.Count; i++) {
            main.workshops[i].Buy(true);
        }
        // Passing true lets GetComponentInChildren find the panel while it is still inactive,
        // before Activate shows it.
        SellingPanelScript panel = main.canvas.GetComponentInChildren<SellingPanelScript>(true);
        panel.Activate();
        return panel;
    }

    [Fact]
    public void SaleExperienceIsMultipliedByTheExperienceStat() {
        MainScript main = Play.Shop();
        MainScript.charackter.expLevel.upgradeCount = 5;   // level 2
        SellingPanelScript panel = SellingPanel(main);
        // The 100 experience from SellingPanel, doubled at level 2, gives the 200 shown and later
        // awarded.
        Assert.Equal("200", panel.expForSellingText.text);
        panel.Sell(false);
        Assert.Equal(200, MainScript.charackter.exp);
    }

    [Fact]
    public void GemSaleWithoutEnoughGemsDoesNothing() {
        MainScript main = Play.Shop();
        main.UpgradeDimonds(9);   // costForX is 10
        SellingPanelScript panel = SellingPanel(main);
        // The button is disabled, yet Sell(true) is called directly to prove it still does
        // nothing: no experience, no gems spent, every bought floor kept and the camera still
        // movable.
        Assert.False(panel.bestSellButton.interactable);
        panel.Sell(true);
        Play.Wait(3);
        Assert.Equal(0, MainScript.charackter.exp);
        Assert.Equal(9, main.Dimonds());
        Assert.Equal(9, main.BuyedWorkshopsCount());
        Assert.True(main.GetComponent<CameraMove>().enabled);
    }
}
