using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>BonusScriptableObject.Buy for each payment kind, XBonusScript prices and factors.</summary>
public class BonusRuleTests {

    static BonusScriptableObject Bonus(MainScript main, string name) {
        return main.bonusPanel.bonuses.Find(b => b.name == name);
    }

    static void Buy(MainScript main, string name, bool free = false) {
        Bonus(main, name).Buy(main.bonusPanel, main.transform, "Shop1", free);
    }

    // coinsXFloor1: 300 coins, x2 on floor 1; dimondsX3All: 100 gems, x3 on every floor.
    [Theory]
    [InlineData("coinsXFloor1", 1000, 0, 700, 0, "coinsXCost")]
    [InlineData("coinsXFloor1", 299, 0, 299, 0, null)]
    [InlineData("dimondsX3All", 0, 150, 0, 50, "dimondsXCost")]
    [InlineData("dimondsX3All", 0, 99, 0, 99, null)]
    public void BuyTakesItsOwnKindOfPaymentOnlyWhenTheBalanceCovers(string name, double money, double gems, double moneyAfter, double gemsAfter, string factor) {
        MainScript main = Play.Shop();
        main.UpgradeMoney(money - main.Money());
        main.UpgradeDimonds(gems);
        Buy(main, name);
        Assert.Equal(moneyAfter, main.Money());
        Assert.Equal(gemsAfter, main.Dimonds());
        Assert.Equal(factor != null, main.workshops[0].GetXFactors().ContainsKey(factor ?? ""));
    }

    [Fact]
    public void FreeGrantSkipsPaymentAndABoughtOneTimeBonusIsNotSoldAgain() {
        MainScript main = Play.Shop();
        Buy(main, "dimondsX3All", free: true);
        Assert.True(Bonus(main, "dimondsX3All").IsBuyed());
        Assert.Equal(3, main.workshops[8].GetXFactors()["dimondsXCost"]);
        main.UpgradeDimonds(500);
        Buy(main, "dimondsX3All");
        Assert.Equal(500, main.Dimonds());
    }

    // bonusUpgradeMultiplayer 10: each purchase makes the next ten times dearer and adds x2 more.
    [Theory]
    [InlineData(1, 300, 3000, 2)]
    [InlineData(3, 33300, 300000, 6)]
    public void RepeatableCoinBonusGetsDearerAndStronger(int purchases, double spent, double nextCost, int factor) {
        MainScript main = Play.Shop();
        main.UpgradeMoney(1e9);
        for (int i = 0; i < purchases; i++) {
            Buy(main, "coinsXFloor1");
        }
        Assert.Equal(nextCost, Bonus(main, "coinsXFloor1").moneyCost);
        Assert.Equal(factor, main.workshops[0].GetXFactors()["coinsXCost"]);
        Assert.Equal(1e9 + 3 - spent, main.Money());
    }

    [Fact]
    public void CoinPricesFollowTheShopsMultiplierGemPricesDoNot() {
        MainScript main = Play.Shop("Shop2");
        Assert.Equal(30000, Bonus(main, "coinsXFloor1").moneyCost);
        Assert.Equal(100, Bonus(main, "dimondsX3All").moneyCost);
    }

    // DimondsPackSmall: a store purchase of 50 gems. Even one the store takes payment for is not
    // granted: its receipt does not pass the validator, which the game asks on Android.
    [Fact]
    public void APaidStorePurchaseIsNotGrantedWithoutAValidReceipt() {
        MainScript main = Play.Shop();
        StoreStandIn.paid = true;
        Application.platform = RuntimePlatform.Android;
        try {
            Buy(main, "DimondsPackSmall");
            Play.Wait(8);
        } finally {
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
        Assert.Equal(0, main.Dimonds());
        Assert.False(Play.Find("Main Camera/Canvas/PurchaseBlock").activeSelf);
    }
}
