using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

/// <summary>A game started on a save made beforehand: the tutorial done, then the given PlayerPrefs strings.</summary>
static class Saved {

    public static MainScript Shop(string scene, params (string key, string value)[] prefs) {
        Play.Fresh();
        PlayerPrefs.SetInt("TutorialPhase", 20);
        PlayerPrefs.SetInt("isTeachToPump", 1);
        PlayerPrefs.SetInt("isTeachToMap", 1);
        foreach (var p in prefs) {
            PlayerPrefs.SetString(p.key, p.value);
        }
        return Play.Load(scene);
    }

    /// <summary>Quits as the player leaves, then starts the game again on what was saved to disk.</summary>
    public static MainScript Relaunch(string scene) {
        EngineLoop.Quit();
        EngineLoop.Reset();
        NotificationManager.Scheduled.Clear();
        GameAssets.RegisterAll();
        Scenes.RegisterAll();
        return Play.Load(scene);
    }
}

public class SaveTests {

    [Fact]
    public void TheShopComesBackAsItWasLeft() {
        MainScript main = Saved.Shop("Shop1", ("Shop1Money", "100"), ("Dimonds", "20"));
        Play.Click("BuyButton(Clone)");
        Play.Click("Workshops/Workshop1/Canvas/UpgradePanel/UpgradeButton");
        Play.Click("Main Camera/Canvas/TopPanel/CharacterButton");
        Play.Click("Main Camera/Canvas/CharacterPanel/Outfits/Outfit0/Button");
        Play.Click("Main Camera/Canvas/CharacterCloseButton");
        Play.Click("Shop/Canvas/OpenShopButton");
        Play.Click("Main Camera/Canvas/RuporPanel/activate");
        Play.Wait(1);
        double money = main.Money();

        main = Saved.Relaunch("Shop1");
        // A bought floor pays one balloon (1 coin or more) as the shop opens.
        double balloon = MathHelper.StringToDouble(Play.TextAt("Workshops/Workshop1/Canvas/BaloonCost"));
        Assert.InRange(main.Money(), money + 1, money + balloon);
        Assert.Equal(10, main.Dimonds());
        Assert.Equal("2 lvl", Play.TextAt("Workshops/Workshop1/Canvas/Level"));
        Assert.Equal("50", Play.TextAt("BuyButton(Clone)/CoinNText/Text"));
        Assert.Equal("outfit0", MainScript.charackter.GetCharacterSprite().name);
        Assert.True(ShopScript.instance.IsActive());
        Assert.Empty(Play.exceptions);
    }
}
