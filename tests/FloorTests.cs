/*
 * Plays Shop1's first floors through the UI: building right after a swipe, spending the starting
 * money, and earning per cycle. It also follows a customer carrying a balloon off to the left,
 * upgrades by x1, x10 and max, and speeds a floor up by tapping. ShopWithFirstFloor lets other
 * tests start from a save with the first floor built and chosen amounts of money and gems.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FloorTests {

    const string BuyFloor = "BuyButton(Clone)/CoinNText";
    const string MoneyText = "Main Camera/Canvas/PanelMoney/MoneyText";
    const string Upgrade = "Workshops/Workshop1/Canvas/UpgradePanel/UpgradeButton";
    const string Switcher = "Main Camera/Canvas/GradeSwitcher";

    /// <summary>Shop1 loaded from a save that holds this money and gems and its first floor built.</summary>
    public static MainScript ShopWithFirstFloor(double money, double gems = 0) {
        // The save is written after Play.Shop and read back by Play.Load, so the returned shop
        // starts from these values.
        Play.Shop();
        PlayerPrefs.SetString("Shop1Money", money.ToString());
        PlayerPrefs.SetString("Dimonds", gems.ToString());
        PlayerPrefs.SetInt("Shop1Workshop0", 1);
        return Play.Load("Shop1");
    }

    [Fact]
    public void AFloorIsBuiltRightAfterASwipe() {
        Play.Shop();
        Play.Wait(1);
        Play.Type("drag 400");
        // The click comes right after the drag, with no wait in between.
        Play.Type("click " + BuyFloor);
        Assert.True(Play.Find("Workshops/Workshop1").activeInHierarchy);
    }

    [Fact]
    public void BuildingTheFirstFloorSpendsTheStartingMoney() {
        MainScript main = Play.Shop();
        // Floor 1 costs the whole starting 3 coins, and the button then offers floor 2 at 50.
        Assert.Equal("3", Play.TextAt(BuyFloor + "/Text"));
        Play.Click(BuyFloor);
        Assert.True(Play.Find("Workshops/Workshop1").activeInHierarchy);
        Assert.Equal(0, main.Money());
        Assert.Equal("50", Play.TextAt(BuyFloor + "/Text"));
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void ABuiltFloorEarnsACoinEachCycle() {
        MainScript main = Play.Shop();
        Play.Click(BuyFloor);
        // Thirty seconds of 2 s cycles pay 15 coins; 14 is also accepted in case the last cycle
        // has not finished.
        Play.Wait(30);
        Assert.InRange(main.Money(), 14, 15);   // a 2 s cycle at level 1
        // Below 1000 the money label shows the plain number.
        Assert.Equal(main.Money().ToString(), Play.TextAt(MoneyText));
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void ACustomerTakesAReadyBalloonAndLeavesToTheLeft() {
        MainScript main = Play.Shop();
        Play.Click(BuyFloor);
        CharacterScript taker = null;
        // Polls for up to 20 s for an active customer holding a balloon.
        for (int i = 0; i < 40 && taker == null; i++) {
            Play.Wait(0.5f);
            taker = main.manPool.FirstOrDefault(c => c.gameObject.activeSelf && c.baloon.activeSelf);
        }
        Assert.NotNull(taker);
        float lastX = taker.transform.position.x;
        // The customer took the balloon at or to the left of the point where balloons are handed
        // over.
        Assert.True(lastX <= MainScript.getBaloonPoint.position.x);
        // Follows the customer for up to 10 s, updating lastX only while it is still active and
        // holding the balloon, so lastX is its last position before it went away.
        for (int i = 0; i < 40 && taker.gameObject.activeSelf && taker.baloon.activeSelf; i++) {
            lastX = taker.transform.position.x;
            Play.Wait(0.25f);
        }
        // That last position must already be past the left edge of the camera bounds.
        Assert.True(lastX < main.cameraBounds.min.x, "the customer left at x " + lastX);
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void UpgradingByOneTenAndMaxLevelsTheFloorUpForItsPrice() {
        MainScript main = ShopWithFirstFloor(1000);
        WorkshopScript floor = main.workshops[0];
        double money = main.Money();
        // The level label reads GetLevel() + 1, so after x1 it shows 2 lvl and after a further x10
        // it shows 12 lvl.
        foreach (var (grade, levels) in new[] { ("x1", 1), ("x10", 11) }) {
            Assert.Equal(grade, Play.TextAt(Switcher + "/Text"));
            // The cost is read before the click because the upgrade changes it.
            double cost = floor.GetCurrentUpgradeCost();
            Play.Click(Upgrade);
            Assert.Equal(money - cost, main.Money());
            Assert.Equal(levels + 1 + " lvl", Play.TextAt("Workshops/Workshop1/Canvas/Level"));
            money = main.Money();
            // Each click on the switcher moves to the next grade: x1, then x10, then max.
            Play.Click(Switcher);
        }
        Assert.Equal("max", Play.TextAt(Switcher + "/Text"));
        // Max keeps buying levels until the next one is unaffordable, which also disables the
        // button.
        Play.Click(Upgrade);
        Assert.True(floor.GetLevel() > 20);
        Assert.True(main.Money() < floor.UpgradeCost(floor.GetLevel()));
        Assert.False(Play.Find(Upgrade).GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Equal("1x", Play.TextAt("Workshops/Workshop1/Canvas/GradePanel/GradeText"));
        money = main.Money();
        Play.Wait(10);
        // Past level 50 a cycle is about 1 s, so 10 s must bring in at least 9 balloons' worth.
        Assert.True(main.Money() - money >= 9 * floor.baloonCost, "the cycle is down to 1 s past level 50");
        Play.Find(BuyFloor).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();   // read before any coin comes in
        // Floor 2's grade label shows how many upgrades the remaining money would buy for it.
        Assert.Equal(main.workshops[1].MaxUpgradesCount() + "x", Play.TextAt("Workshops/Workshop2/Canvas/GradePanel/GradeText"));
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void TappingAFloorSpeedsItUpButNotThroughAnOpenWindow() {
        MainScript main = Play.Shop();
        Play.Click(BuyFloor);
        // While the options window is open, a tap must not show the x2 effect.
        Play.Click("Main Camera/Canvas/OptionsButton");
        Play.Type("tap Workshops/Workshop1");
        Assert.DoesNotContain(Object.FindObjectsOfType<FlyingElement>(), f => f.justText.text == "x2");
        Play.Click("Main Camera/Canvas/OptionsPanel/CloseButton");
        Play.Type("tap Workshops/Workshop1");
        Assert.Contains(Object.FindObjectsOfType<FlyingElement>(), f => f.justText.text == "x2");
        // Keeps tapping every half second for 15 s.
        for (int i = 0; i < 30; i++) {
            Play.Wait(0.5f);
            Play.Type("tap Workshops/Workshop1");
        }
        // Untouched, the floor earns 7 coins in these 15 s.
        Assert.True(main.Money() >= 14, "earned " + main.Money());
        Assert.Empty(Play.exceptions);
    }
}
