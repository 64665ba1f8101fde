/*
 * Starts with no save except CurrentLevel set to Shop2, agrees to the policy on the logo scene,
 * and checks that Shop2 is the active scene within 10 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LogoTests {

    [Fact]
    public void AgreeingToThePolicyLeadsThroughTheLogoToTheSavedShop() {
        Play.Fresh();
        PlayerPrefs.SetString("CurrentLevel", "Shop2");
        Play.Load("Logo");
        Play.Click("Canvas/PolicyPanel/AgreeButton");
        Play.Wait(10);
        Assert.Equal("Shop2", SceneManager.GetActiveScene().name);
        Assert.Empty(Play.exceptions);
    }
}
