/*
 * Opens the map from Shop1 with 2e7 lifetime earnings saved and checks that the list starts at its
 * top with Shop3 still locked. It then goes to Shop2 and checks that Shop2 opens with its starting
 * 300 coins and is saved as opened and current.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests {

    const string Map = "Main Camera/chooseWorldCanvas/Map(Clone)/";

    [Fact]
    public void TheMapUnlocksTheShopThisOneHasEarnedAndGoesThere() {
        Saved.Shop("Shop1", ("Shop1AllEarnedMoney", "2e7"));
        Play.Click("Main Camera/Canvas/TopPanel/MapButton");
        Assert.Equal(1, Play.Find(Map + "Scroll").GetComponent<ScrollRect>().verticalNormalizedPosition, 3);   // the list starts at its top
        Assert.False(Play.Find(Map + "Scroll/Content/Shop3/GoToButton").GetComponent<Button>().interactable);
        Play.Wait(1);
        Play.Click(Map + "Scroll/Content/Shop2/GoToButton");
        Play.Wait(1);

        Assert.Equal("Shop2", SceneManager.GetActiveScene().name);
        Assert.Equal(3 * 100, MainScript.instance.Money());
        Assert.Equal(1, PlayerPrefs.GetInt("Shop2isOpened"));
        Assert.Equal("Shop2", PlayerPrefs.GetString("CurrentLevel"));
        Assert.Empty(Play.exceptions);
    }
}
