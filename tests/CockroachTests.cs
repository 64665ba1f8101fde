using UnityEngine;
using Xunit;

public class CockroachTests {

    [Fact]
    public void ATappedCockroachPaysCoinsOrOpensTheMoneyWindow() {
        MainScript main = Play.Shop();
        Play.Click("BuyButton(Clone)");
        GameObject roach = Play.Find("Cockroach");
        // It comes out 1 to 2 minutes after the start (long frames: nothing else matters meanwhile).
        for (int i = 0; i < 130 && !roach.activeSelf; i++) {
            EngineLoop.Run(1, 0.25f);
        }
        Assert.True(roach.activeSelf, "the cockroach never ran out");
        Vector3 from = roach.transform.position;
        for (int i = 0; i < 15 && roach.transform.position == from; i++) {
            Play.Wait(0.1f);
        }
        Assert.NotEqual(from, roach.transform.position);

        bool window = Play.Find("Cockroach/birka").activeSelf;
        // What the first floor earns in the 5 minutes the roach settings give for one floor, paid
        // in coins that each carry a whole share: six from the roach, ten from the window.
        int coins = window ? 10 : 6;
        double pay = System.Math.Truncate(main.GetMoneyInTime(5 * 60) / coins) * coins;
        double before = main.Money();
        Play.Click("Cockroach/Canvas/Button");
        Play.Wait(3);
        if (window) {
            Play.Click("Main Camera/Canvas/MoneyWindow(Clone)/CloseButton");
            Play.Wait(3);
        }

        Assert.True(main.Money() >= before + pay, main.Money() + " < " + before + " + " + pay);
        Assert.False(roach.activeSelf);
        Assert.Empty(Play.exceptions);
    }
}
