/*
 * Pins down the game's number rules on freshly loaded shops. These cover floor and balloon prices
 * under each shop's multiplier, upgrade cost sums and how many upgrades money buys, and cycle time
 * and mining speed per level. They also cover stacked balloon bonuses, stat prices and levels, and
 * the balance tool's integral, time and price calculations. Most checks call WorkshopScript, Param
 * and CalculateUpgradeTimeScript directly instead of clicking.
 */
using UnityEngine;
using Xunit;

/// <summary>Prices, levels and speeds: floors (WorkshopScript), character stats (Param), balance tools.</summary>
public class EconomyTests {

    /// <summary>
    /// Adds the difference between the target and the current balance, which is negative when
    /// lowering it; a fresh Shop1 holds 3, so SetMoney(main, 10) adds 7.
    /// </summary>
    static void SetMoney(MainScript main, double money) {
        main.UpgradeMoney(money - main.Money());
    }

    // GameAssets: floor 1 costs 3 and its first upgrade 3, floor 2 costs 50, floor 9 1.5e9; balloons 0.8 x 6^i.
    [Theory]
    [InlineData("Shop1", 1)]
    [InlineData("Shop2", 100)]
    public void FloorPricesFollowTheShopsMultiplier(string scene, double x) {
        MainScript main = Play.Shop(scene);
        Assert.Equal(3 * x, main.Money());
        Assert.Equal(3 * x, main.workshops[0].buildingCost);
        Assert.Equal(50 * x, main.workshops[1].buildingCost);
        Assert.Equal(1.5e9 * x, main.workshops[8].buildingCost);
        Assert.Equal(3 * x, main.workshops[0].UpgradeCost(0));
        // The cases here fit GetBaloonCost(level) = base x (level + 1): floor 1 gives 0.8 and 1.6
        // in the next test, and floor 2 at level 2 gives 4.8 x 3 = 14.4 in Shop1.
        Assert.Equal(4.8 * x * 3, main.workshops[1].GetBaloonCost(2), 3);
    }

    [Fact]
    public void BalloonPriceNeverFallsBelowOneCoin() {
        MainScript main = Play.Shop();
        Assert.Equal(1, main.workshops[0].GetBaloonCost(0));   // 0.8 before the floor
        Assert.Equal(1.6, main.workshops[0].GetBaloonCost(1), 3);
    }

    // UpgradeCost(l) = 3 e^(0.01908 l): levels 5..14 sum to 36.02 (whole coins below 100).
    [Theory]
    [InlineData(0, 1, 3)]
    [InlineData(5, 10, 36)]
    public void UpgradeCostSumsTheLevelsFromTheCurrentOne(int level, int times, double cost) {
        MainScript main = Play.Shop();
        // The floor starts at level 0, so after this call it sits at the given level and the sum
        // starts there.
        main.workshops[0].UpgradeLevel(level);
        // From level 0, one upgrade costs 3 e^0 = 3; from level 5, ten levels add up to 36.02,
        // which is returned as 36.
        Assert.Equal(cost, main.workshops[0].CalculateUpgradeCost(times));
    }

    // Running totals from level 0: 3, 6.06, 9.17, 12.35, ...
    [Theory]
    [InlineData(3, 1)]
    [InlineData(10, 3)]
    public void MaxUpgradesCountIsWhatTheMoneyPaysForAtLeastOne(double money, int count) {
        MainScript main = Play.Shop();
        SetMoney(main, money);
        // 3 coins buy only the level-0 upgrade; 10 coins cover the three-upgrade total of 9.17 but
        // not the four-upgrade total of 12.35.
        Assert.Equal(count, main.workshops[0].MaxUpgradesCount());
    }

    [Fact]
    public void CycleTimeHalvesEveryFiftyLevelsDownToOneSecond() {
        MainScript main = Play.Shop();
        WorkshopScript last = main.workshops[8];   // miningTime0 10 s; Prepare+Finish take 0.5 s at moveSpeed 0.4
        Assert.Equal(10, last.AllProcessTime(0), 3);
        Assert.Equal(5, last.AllProcessTime(50), 3);
        // At level 1000 the halving would go far below a second, so the one-second limit applies.
        Assert.Equal(1, last.AllProcessTime(1000));
        // The speed at level 0 is 1 / 9.5: the 10 s cycle minus the 0.5 s of Prepare and Finish.
        Assert.Equal(1 / 9.5f, last.GetMiningSpeed(0), 3);
        Assert.Equal(2, last.GetMiningSpeed(1000), 3);   // under maxMiningSpeed 5: every level's cycle shows
    }

    // Floor 2 at level 0 sells at 4.8; x2 income bonus, loudspeaker x2 and a price stat at level 2 make 38.4.
    [Fact]
    public void BalloonPriceMultipliesEveryBonus() {
        MainScript main = Play.Shop();
        WorkshopScript w = main.workshops[1];
        w.AddXFactor(2, "coinsXCost");
        // Activate switches on the loudspeaker, which gives the second x2.
        MainScript.shopScript.Activate();
        // Five purchases give a stat level of 1 + 5 x 0.2 = 2, which acts as a x2 on the price.
        MainScript.charackter.baloonCostLevel.upgradeCount = 5;
        // Parameters are recomputed so that the new bonuses reach baloonCost, which keeps the
        // whole part of 38.4.
        main.UpdateWorkshopsParametres();
        Assert.Equal(38, w.baloonCost);
    }

    // Base 10, x1.15 per purchase, times the shop's multiplier, rounded down; level 1 + 0.2 per purchase.
    [Theory]
    [InlineData("Shop1", 0, 10, 1)]
    [InlineData("Shop1", 3, 15, 1.6)]
    [InlineData("Shop2", 2, 1320, 1.4)]
    public void StatPriceAndLevelGrowWithPurchases(string scene, int purchases, double price, float level) {
        Play.Shop(scene);
        Param stat = MainScript.charackter.expLevel;
        stat.upgradeCount = purchases;
        // With three purchases Shop1 gives 10 x 1.15^3 = 15.21, taken down to 15. With two
        // purchases Shop2 gives 10 x 1.3225 x 100 = 1322.5, and 1320 is expected, so larger prices
        // drop to a coarser step than whole coins.
        Assert.Equal(price, stat.UpgradeCharackterCost());
        Assert.Equal(level, stat.GetLevel(), 4);
    }

    [Fact]
    public void StatLevelsUpOnTheFourthPurchaseAndPaysGems() {
        MainScript main = Play.Shop();
        Param stat = MainScript.charackter.expLevel;
        Assert.Equal("Level 1", stat.levelText.text);
        // This experience pays for four purchases at 10 x 1.15^n rounded down: 10 + 11 + 13 + 15 =
        // 49.
        MainScript.charackter.AddExp(100);
        for (int i = 0; i < 3; i++) {
            stat.Upgrade(main, 2);
        }
        Play.Wait(2);
        Assert.Equal("Level 1", stat.levelText.text);
        Assert.Equal(0, main.Dimonds());
        stat.Upgrade(main, 2);
        Play.Wait(2);
        // After the fourth purchase the text reads Level 2 and the progress bar starts empty
        // again.
        Assert.Equal("Level 2", stat.levelText.text);
        Assert.Equal(2, main.Dimonds());
        Assert.Equal(100 - (10 + 11 + 13 + 15), MainScript.charackter.exp);
        Assert.Equal(0, stat.progressBar.fillAmount);

        MainScript.charackter.exp = 5;   // the next one costs 17
        // With 5 experience against a price of 17 the purchase is refused, so neither the count
        // nor the experience changes.
        stat.Upgrade(main, 2);
        Assert.Equal(4, stat.upgradeCount);
        Assert.Equal(5, MainScript.charackter.exp);
    }

    [Theory]
    [InlineData(false, 0, 3, 3.003)]
    [InlineData(true, 0, 2, 2)]
    [InlineData(false, 1, 1, 0)]
    public void IntegralIsALeftSumOverAThousandSlices(bool linear, float from, float to, float result) {
        // Results are compared to 2 decimal places: a constant 1 over 0..3 gives about 3, x over
        // 0..2 gives about 2, and an empty range gives 0.
        Assert.Equal(result, CalculateUpgradeTimeScript.CalculateIntegral(x => linear ? x : 1, from, to), 2);
    }

    [Fact]
    public void TheTimeToTheNextFloorIsTheLeastWithOrWithoutUpgradesAndPriceHitsTheTargetHours() {
        MainScript main = Play.Shop();
        WorkshopScript first = main.workshops[0], second = main.workshops[1];
        // This is the time to afford floor 2 with no upgrades at all: its price divided by floor
        // 1's income at level 0.
        float withoutUpgrades = (float)(second.buildingCost / first.MoneyPerSecondInternal(0));
        float time = CalculateUpgradeTimeScript.CalculateTime(first, second);
        // Buying upgrades on the way must beat that time by more than a second.
        Assert.InRange(time, 1, withoutUpgrades - 1);

        // CalculatePrice is asked for a price that takes 1 hour to reach; when the price is fed
        // back, the computed time must land within 5% of 3600 s.
        second.buildingCost = CalculateUpgradeTimeScript.CalculatePrice(first, second, 1);
        Assert.InRange(CalculateUpgradeTimeScript.CalculateTime(first, second), 3600 * 0.95f, 3600 * 1.05f);

        // At a price no upgrade can shorten, the least time is the one without them.
        second.buildingCost = 1;
        Assert.Equal((float)(1 / first.MoneyPerSecondInternal(0)), CalculateUpgradeTimeScript.CalculateTime(first, second));
    }
}
