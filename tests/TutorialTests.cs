using GameCore.Localization;
using Xunit;

public class TutorialTests {

    const string Bubble = "Main Camera/Canvas/TutorialPanel/Bubble/Text";
    const string Upgrade = "Workshops/Workshop1/Canvas/UpgradePanel/UpgradeButton";

    [Fact]
    public void TheTutorialTeachesBuildingThenEarningThenUpgrading() {
        MainScript main = Play.Shop(tutorial: true);
        Play.Wait(8);
        Assert.Equal(1, TutorialScript.instance.GetPhase());
        Assert.Equal(Localizer.instance.GetText("tutorialPhase1"), Play.TextAt(Bubble));

        Play.Click("BuyButton(Clone)");
        Play.Wait(1);
        Assert.Equal(2, TutorialScript.instance.GetPhase());
        Assert.False(Play.Find(Upgrade).activeSelf);

        for (int i = 0; i < 60 && main.Money() < 20; i++) {
            Play.Type("tap Workshops/Workshop1");
            Play.Wait(1);
        }
        Play.Wait(1);
        Assert.Equal(3, TutorialScript.instance.GetPhase());
        Assert.True(Play.Find(Upgrade).activeSelf);
        Assert.Equal(Localizer.instance.GetText("tutorialPhase3"), Play.TextAt(Bubble));
        Assert.Empty(Play.exceptions);
    }
}
