/*
 * Checks MainScript against stated rules, either by setting PlayerPrefs before a load or by
 * changing fields of a loaded shop. The rules cover the offline pay window and greeting threshold,
 * building order and price, loudspeaker expiry, whole-cycle counting, the balloon queue and camera
 * clamping. They also cover what a reset keeps, gems shared across shops, and the loading scene's
 * default. Bought marks floors as bought without paying.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>MainScript's rules: offline earnings cap, balloon queue, camera bounds, reset, shared gems; the loader.</summary>
public class MainScriptRuleTests {

    static void Bought(MainScript main, params int[] floors) {
        foreach (int i in floors) {
            main.workshops[i].isBuyed = true;
        }
    }

    // Floor 1 bought, left hoursAway ago. The shop works 2 h after closing, +1 h per level of the
    // work-time stat (0.5 a purchase), 24 h with all-day work; no welcome under 10 minutes.
    [Theory]
    [InlineData(0.1, false, 0, 0)]
    [InlineData(1, false, 0, 1)]
    [InlineData(10, false, 0, 2)]
    [InlineData(10, false, 2, 3)]
    [InlineData(30, true, 0, 24)]
    public void OfflineEarningsStopAfterTheHoursTheShopWorks(double hoursAway, bool allDay, int workTimePurchases, double paidHours) {
        Play.Fresh();
        PlayerPrefs.SetInt("TutorialPhase", 20);
        PlayerPrefs.SetInt("Shop1Workshop0", 1);
        PlayerPrefs.SetInt("Shop1AllDayWork", allDay ? 1 : 0);
        // Two work-time purchases raise the paid hours from 2 to 3.
        PlayerPrefs.SetInt("CharacktertimeAfterCloseLevelupgradeCount", workTimePurchases);
        PlayerPrefs.SetString("Shop1LeaveTime", (DateTime.UtcNow - TimeSpan.FromHours(hoursAway)).Ticks.ToString());
        MainScript main = Play.Load("Shop1");

        GameObject panel = Program.Find("Main Camera/Canvas/GreetingPanel(Clone)");
        // Zero paid hours marks the 0.1 h case: six minutes is under the 10-minute threshold, so
        // no greeting panel is created.
        if (paidHours == 0) {
            Assert.Null(panel);
            return;
        }
        // One hour away pays one hour, which is under the cap. Earnings must still grow in the
        // last minute of the window, so the text match below tells the exact window apart from one
        // a minute shorter.
        double earned = main.GetMoneyInTime(paidHours * 3600);
        Assert.True(earned > main.GetMoneyInTime(paidHours * 3600 - 60));
        Assert.Equal(MathHelper.DoubleToBeautyText(earned), Play.TextAt("Main Camera/Canvas/GreetingPanel(Clone)/MoneyText"));
    }

    // Floor 2 costs 50 and goes under floor 1.
    [Theory]
    [InlineData(100, false, false)]
    [InlineData(49, true, false)]
    [InlineData(50, true, true)]
    public void AFloorIsBuiltOnlyUnderABuiltOneAndWithItsPrice(double money, bool firstBuilt, bool built) {
        MainScript main = Play.Shop();
        if (firstBuilt) {
            main.workshops[0].Buy(true);
        }
        // The balance is set after floor 1 is built, so it equals the case's amount whatever the
        // building did to it.
        main.UpgradeMoney(money - main.Money());
        WorkshopScript second = main.workshops[1];
        // The buy button's interactable flag must agree with whether Buy() succeeds.
        Assert.Equal(built, second.buyButtonSprite.interactable);
        second.Buy();
        Assert.Equal(built, second.isBuyed);
        Assert.Equal(built ? 0 : money, main.Money());
    }

    // A 4-hour loudspeaker with timeLeft hours to go, the player away for hoursAway.
    [Theory]
    [InlineData(4, 1, true)]
    [InlineData(4, 5, false)]
    public void LoudspeakerTimeRunsOutWhileAway(float timeLeft, double hoursAway, bool active) {
        Play.Fresh();
        PlayerPrefs.SetInt("TutorialPhase", 20);
        // The remaining time is stored in seconds.
        PlayerPrefs.SetFloat("Shop1ruporTime", timeLeft * 3600);
        PlayerPrefs.SetString("Shop1LeaveTime", (DateTime.UtcNow - TimeSpan.FromHours(hoursAway)).Ticks.ToString());
        Play.Load("Shop1");
        // Four hours left with one hour away leaves it running; with five hours away it runs out,
        // and the cost increase falls back to 1.
        Assert.Equal(active, ShopScript.instance.IsActive());
        Assert.Equal(active ? 2 : 1, ShopScript.instance.GetCostIncrease());
    }

    [Fact]
    public void OnlyBoughtFloorsEarnAndOnlyWholeCycles() {
        MainScript main = Play.Shop();
        Assert.Equal(0, main.GetMoneyInTime(3600));
        main.workshops[0].Buy(true);
        // Floor 1 at level 0: 1 coin every (0.1 + 0.1) / 0.4 + 1.5 = 2 s.
        Assert.Equal(0, main.GetMoneyInTime(1.9));
        // 1.9 s falls short of the first 2 s cycle; 7 s holds three whole cycles, and the leftover
        // second pays nothing.
        Assert.Equal(3, main.GetMoneyInTime(7));
    }

    [Fact]
    public void BalloonQueueSellsEachReadyBalloonOnceFromTheTopFloor() {
        MainScript main = Play.Shop();
        Bought(main, 0, 2);
        main.workshops[0].isCanBuyBaloon = main.workshops[1].isCanBuyBaloon = main.workshops[2].isCanBuyBaloon = true;
        // Two rounds of MakeBaloonCanBuy and BuyBaloon use up the two bought floors, so the third
        // round finds nothing to sell.
        main.MakeBaloonCanBuy();
        main.BuyBaloon();
        main.MakeBaloonCanBuy();
        Assert.True(main.IsCanBuyBaloon());
        main.BuyBaloon();
        main.MakeBaloonCanBuy();
        Assert.False(main.IsCanBuyBaloon());   // floor 2 is not bought

        // GetBaloon reports the floor index through the ref argument, starting at index 0 (the top
        // floor), and sets it to -1 once the queue is empty.
        int floor = -1;
        Assert.Equal("balloon1_3", main.GetBaloon(ref floor).name);
        Assert.Equal(0, floor);
        Assert.NotNull(main.GetBaloon(ref floor));
        Assert.Equal(2, floor);
        Assert.Null(main.GetBaloon(ref floor));
        Assert.Equal(-1, floor);
        main.MakeBaloonCanBuy();
        // Serving the balloons leaves no floor ready to sell again.
        Assert.False(main.IsCanBuyBaloon());
    }

    // The view (9.6 above and below the camera) stays under upperPoint (12) and reaches the first
    // floor not bought (floor i at -2 - 6 i), or downPoint (-56) once all nine are bought.
    [Theory]
    [InlineData(0, 0f, true, 0f)]
    [InlineData(0, 10f, false, 2.4f)]
    [InlineData(0, -20f, false, -2f)]
    [InlineData(9, -40f, true, -40f)]
    [InlineData(9, -50f, false, -46.4f)]
    public void CameraIsKeptBetweenTheTopAndTheLowestReachableFloor(int bought, float y, bool inside, float clampedY) {
        MainScript main = Play.Shop();
        for (int i = 0; i < bought; i++) {
            Bought(main, i);
        }
        main.transform.position = new Vector3(0, y, -10);
        // CheckCamBounds returns whether the position was already inside, and moves it back when
        // it was not. At y 10 the view's top of 19.6 passes 12, so y becomes 12 - 9.6 = 2.4. With
        // nothing bought, y -20 stops at floor 1's -2. With all nine bought, -50 stops at -56 +
        // 9.6 = -46.4.
        Assert.Equal(inside, main.CheckCamBounds());
        Assert.Equal(clampedY, main.transform.position.y, 3);
    }

    [Fact]
    public void ASaleKeepsGemsGemBonusesAndAllDayWorkButNotFloorsOrCoinBonuses() {
        MainScript main = Play.Shop();
        main.UpgradeMoney(1e6);
        main.UpgradeDimonds(40);
        main.workshops[0].Buy(true);
        main.workshops[1].Buy(true);
        main.workshops[0].UpgradeLevel(5);
        BonusesScript panel = main.bonusPanel;
        foreach (string name in new[] { "coinsXFloor1", "dimondsX3All", "allDay" }) {
            panel.bonuses.Find(b => b.name == name).Buy(panel, main.transform, "Shop1", true);
        }

        main.ResetAllProgress();

        Assert.Equal(3, main.Money());
        Assert.Equal(0, main.AllEarnedMoney());
        Assert.Equal(40, main.Dimonds());
        Assert.Equal(0, main.BuyedWorkshopsCount());
        Assert.Equal(0, main.workshops[0].GetLevel());
        Assert.False(main.workshops[0].GetXFactors().ContainsKey("coinsXCost"));
        // The coin-bought bonus is on sale again at its price of 300.
        Assert.Equal(300, panel.bonuses.Find(b => b.name == "coinsXFloor1").moneyCost);
        Assert.Equal(3, main.workshops[0].GetXFactors()["dimondsXCost"]);
        Assert.True(panel.bonuses.Find(b => b.name == "dimondsX3All").IsBuyed());
        Assert.Equal(1, PlayerPrefs.GetInt("Shop1AllDayWork"));
        Assert.True(main.workshops[1].buyButton.gameObject.activeSelf);
    }

    [Fact]
    public void GemsAreSharedByEveryShopMoneyIsNot() {
        MainScript main = Play.Shop();
        main.UpgradeMoney(1000);
        main.UpgradeDimonds(40);
        // Save writes the balances before the scene changes, so Shop1 reloads with 3 + 1000 =
        // 1003.
        main.Save();
        main = Play.Load("Shop2");
        Assert.Equal(40, main.Dimonds());
        // Shop2 starts at 3 x 100 coins and keeps a separate balance.
        Assert.Equal(300, main.Money());
        main = Play.Load("Shop1");
        Assert.Equal(1003, main.Money());
    }

    [Fact]
    public void LoaderOpensTheFirstShopWhenNoneWasSaved() {
        Play.Fresh();
        Play.Load("LoadingScene");
        Play.Wait(0.5f);
        Assert.Equal("Shop1", SceneManager.GetActiveScene().name);
    }
}
