/*
 * Walks the tutorial through its phases and checks that lessons resume from saves written straight
 * into PlayerPrefs. The first test starts with the tutorial on and follows phases 1 to 3, tapping
 * the floor until enough coins are earned. The others set TutorialPhase and related keys before
 * Play.Load, so the scene starts partway through the tutorial and must pick the right lesson back
 * up.
 */
using GameCore.Localization;
using UnityEngine;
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
        // In phase 2 the upgrade button stays hidden; it appears only once phase 3 teaches
        // upgrading.
        Assert.False(Play.Find(Upgrade).activeSelf);

        // Taps once a second, at most 60 times, until the balance reaches 20 coins, which is what
        // moves the lesson on to phase 3.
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

    [Fact]
    public void ASaleDuringTheMapLessonReturnsToItOnceTheCharacterIsShown() {
        Play.Fresh();
        PlayerPrefs.SetInt("TutorialPhase", 10);
        PlayerPrefs.SetString("Shop1AllEarnedMoney", "1e8");
        for (int i = 0; i < GameAssets.Floors; i++) {
            // Marks every floor bought by key so the shop loads already built and can be sold
            // during phase 10.
            PlayerPrefs.SetInt("Shop1Workshop" + i, 1);
        }
        Play.Load("Shop1");
        Play.Wait(5);
        Play.Click("BuisnessMan/Canvas/SellButton");
        Play.Click("Main Camera/Canvas/SellingPanel/SellButton");
        Play.Wait(3);
        Play.Click("Main Camera/Canvas/TopPanel/CharacterButton");
        Play.Click("Main Camera/Canvas/CharacterCloseButton");
        // Opening and closing the character panel after the sale must return to phase 11 rather
        // than stay on the sale.
        Assert.Equal(11, TutorialScript.instance.GetPhase());
        Play.Type("click Main Camera/Canvas/TopPanel/MapButton");
        // The map click goes through the typed host command, and opening the map must record
        // isTeachToMap as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("isTeachToMap"));
        Assert.Empty(Play.exceptions);
    }

    [Fact]
    public void ACharacterLessonAlreadyTaughtGoesBackToTheSavedLessonWithItsFinger() {
        Play.Fresh();
        PlayerPrefs.SetInt("TutorialPhase", 100);
        // Loading with TutorialPhase 100 and WasPhase 11 must return to phase 11 and show its
        // finger on the map button.
        PlayerPrefs.SetInt("WasPhase", 11);
        PlayerPrefs.SetInt("isTeachToPump", 1);
        Play.Load("Shop1");
        Play.Wait(2);
        Assert.Equal(11, TutorialScript.instance.GetPhase());
        Assert.True(Play.Find("Main Camera/Canvas/TopPanel/MapButton/Finger(Clone)").activeSelf);
        Assert.Empty(Play.exceptions);
    }
}
