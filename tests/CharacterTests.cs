/*
 * Opens the character panel in Shop1, which starts with 100 experience and 100 gems. Three stat
 * purchases spend experience and two outfit purchases spend gems. After the panel closes, the test
 * checks the panel texts, the outfit sprite and the first floor's balloon price.
 */
using Xunit;

public class CharacterTests {

    const string Panel = "Main Camera/Canvas/CharacterPanel/";

    [Fact]
    public void ExperienceRaisesTheStatsAndGemsBuyOutfitsThatRaiseTheBalloonPrice() {
        MainScript main = Saved.Shop("Shop1", ("CharackterExp", "100"), ("Dimonds", "100"));
        Play.Click("BuyButton(Clone)");
        Assert.Equal("1", Play.TextAt("Workshops/Workshop1/Canvas/BaloonCost"));

        Play.Click("Main Camera/Canvas/TopPanel/CharacterButton");
        Play.Click(Panel + "Params/PriceParam/Button");
        Play.Click(Panel + "Params/ExpParam/Button");
        Play.Click(Panel + "Params/WorkTimeParam/Button");
        Play.Click(Panel + "Outfits/Outfit0/Button");
        Play.Click(Panel + "Outfits/Outfit1/Button");
        Play.Click("Main Camera/Canvas/CharacterCloseButton");

        // The three stat purchases cost 10, 10 and 20 experience, which leaves the 60 shown in the
        // panel.
        Assert.Equal(100 - 10 - 10 - 20, MainScript.charackter.exp);
        Assert.Equal("60", Play.TextAt(Panel + "ExpText"));
        Assert.Equal("20.00%", Play.TextAt(Panel + "Params/PriceParam/ProgressBar/Text"));
        // One work-time purchase adds 0.5 h to the 2 h a closed shop keeps working.
        Assert.StartsWith("2.50 ", Play.TextAt(Panel + "Params/WorkTimeParam/ProgressBar/Text"));
        // The two outfits cost 10 and 50 gems.
        Assert.Equal(100 - 10 - 50, main.Dimonds());
        Assert.Equal("outfit1", MainScript.charackter.GetCharacterSprite().name);
        // 1 coin x1.2 (price stat) x3 (second outfit), rounded down.
        Assert.Equal("3", Play.TextAt("Workshops/Workshop1/Canvas/BaloonCost"));
        Assert.Empty(Play.exceptions);
    }
}
