/*
 * Loads Shop1 from a save left 26 hours ago with one floor and 15 gems, then checks the greeting
 * panel's earnings and away time. It then presses one of the panel's four buttons. The InlineData
 * gives how many times that button pays the two-hour earnings and how many gems it costs.
 */
using System;
using UnityEngine;
using Xunit;

public class GreetingTests {

    const string Panel = "Main Camera/Canvas/GreetingPanel(Clone)";

    [Theory]
    [InlineData("CloseButton", 1, 0)]
    [InlineData("AdsButton", 2, 0)]
    [InlineData("AdsButton2", 4, 0)]
    [InlineData("DimondsButton", 3, 10)]
    public void AfterADayAwayTheShopsHoursAfterClosingArePaidOnceByTheChosenWay(string button, int times, int gems) {
        Play.Shop();
        PlayerPrefs.SetInt("Shop1Workshop0", 1);
        PlayerPrefs.SetString("Dimonds", "15");
        PlayerPrefs.SetString("Shop1LeaveTime", (DateTime.UtcNow - TimeSpan.FromHours(26)).Ticks.ToString());
        MainScript main = Play.Load("Shop1");
        double earned = main.GetMoneyInTime(2 * 3600), money = main.Money();
        Assert.Equal(MathHelper.DoubleToBeautyText(earned), Play.TextAt(Panel + "/MoneyText"));
        Assert.Equal("26:00:00", Play.TextAt(Panel + "/WastedTimeText"));

        Play.Click(Panel + "/" + button);
        Play.Wait(2);
        Assert.Null(Program.Find(Panel));
        // Up to 2 extra coins are allowed for cycles that finish during the 2 s wait.
        Assert.InRange(main.Money() - money, times * earned, times * earned + 2);
        Assert.Equal(15 - gems, main.Dimonds());
        Assert.Empty(Play.exceptions);
    }
}
