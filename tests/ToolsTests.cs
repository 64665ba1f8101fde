/*
 * Checks the layout and visuals of a loaded shop: the bonus shop's offer list and tabs, the top
 * strip's height, the map's first scroll position, the businessman's trail, floor walls shown by
 * view, the bonus notification dot and a customer's balloon rope. Most tests start from Play.Shop;
 * those needing coins or bought floors use Saved.Shop to seed the balance. Expected sizes are read
 * in canvas units under the 1080 by 1920 screen that Play.Fresh sets.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolsTests {

    [Fact]
    public void TheBonusShopListsItsOffersOneUnderAnotherAcrossTheWholeWidth() {
        Play.Shop();
        Play.Click("Main Camera/Canvas/TopPanel/BonusButton");
        var content = (RectTransform)Play.Find("Main Camera/Canvas/BonusPanel/Scroll/Viewport/Content").transform;
        Assert.True(content.childCount > 2);
        for (int i = 0; i < content.childCount; i++) {
            var offer = (RectTransform)content.GetChild(i);
            // Each offer is centred across the content and 300 units below the previous one, the
            // first at -150: the third, i = 2, sits at y = -150 - 600 = -750.
            Assert.Equal(new Vector2(content.rect.width / 2, -150 - 300 * i), offer.anchoredPosition);
            Assert.Equal(content.rect.width, offer.rect.width);
        }
    }

    [Fact]
    public void TheBonusTabsShareTheirStripAndTheFirstLabelsBestFitSize() {
        Play.Shop();
        Play.Click("Main Camera/Canvas/TopPanel/BonusButton");
        Transform tabs = Play.Find("Main Camera/Canvas/BonusPanel/TabBar/Tabs").transform;
        for (int i = 0; i < tabs.childCount; i++) {
            // Every tab has the same 250 by 120 size; the first label is checked by the size best
            // fit picked, the others by their set font size.
            Assert.Equal(new Vector2(250, 120), ((RectTransform)tabs.GetChild(i)).rect.size);
            // 40: the size "Bonus shop" best fits the first label at.
            Assert.Equal(40, i == 0 ? tabs.GetChild(0).GetComponentInChildren<Text>().cachedTextGenerator.fontSizeUsedForBestFit
                : tabs.GetChild(i).GetComponentInChildren<Text>().fontSize);
        }
    }

    [Fact]
    public void TheUpperPanelIsAStripAtTheTopWhoseButtonTheCharacterCloseButtonCopies() {
        Play.Shop();
        // The third argument is the precision in decimal places, so the height must be 140 to
        // three places.
        Assert.Equal(140, ((RectTransform)Play.Find("Main Camera/Canvas/TopPanel").transform).rect.height, 3);
        Play.Click("Main Camera/Canvas/TopPanel/CharacterButton");
        Assert.Equal(140, ((RectTransform)Play.Find("Main Camera/Canvas/CharacterCloseButton").transform).rect.height, 3);
    }

    [Fact]
    public void TheCityMapOpensScrolledToItsTop() {
        Play.Shop();
        Play.Click("Main Camera/Canvas/TopPanel/MapButton");
        // The city is 1700 high in a 1500-high view: its top at the view's top.
        Assert.Equal(-100, Play.Find("Main Camera/chooseWorldCanvas/Map(Clone)/Scroll/Content").GetComponent<RectTransform>().anchoredPosition.y);
    }

    [Fact]
    public void TheBusinessmansTrailFadesAsHeComesDownToTheShop() {
        Saved.Shop("Shop1", ("Shop1Money", "1e10"));
        for (int i = 0; i < GameAssets.Floors; i++) {
            Play.Click("BuyButton(Clone)");
        }
        // Right after the last floor is bought the trail is more than half opaque; five seconds
        // later, as he reaches the shop, it must be almost fully transparent.
        LineRenderer trail = Play.Find("Trail").GetComponent<LineRenderer>();
        Assert.True(trail.startColor.a > 0.5f);
        Play.Wait(5);
        Assert.True(trail.startColor.a < 0.01f);
    }

    [Fact]
    public void AFloorsWallShowsOnlyWhileTheViewOverlapsIt() {
        Saved.Shop("Shop1", ("Shop1Money", "1000"));
        for (int i = 0; i < 3; i++) {
            Play.Click("BuyButton(Clone)");
        }
        GameObject first = Play.Find("Workshops/Workshop1/Art/Wall"), third = Play.Find("Workshops/Workshop3/Art/Wall");
        // With the view at the top only the first floor's wall is active; after GoDownButton moves
        // the view, the third's shows and the first's is hidden.
        Assert.True(first.activeSelf && !third.activeSelf);
        Play.Click("Main Camera/Canvas/GoDownButton");
        Assert.True(!first.activeSelf && third.activeSelf);
    }

    [Fact]
    public void TheBonusButtonShowsADotWhileACoinOfferIsAffordable() {
        // With no floor built, the cheapest coin offer is income x2 for every floor, 1M coins.
        Saved.Shop("Shop1", ("Shop1Money", "1000000"));
        Image dot = Play.Find("Main Camera/Canvas/TopPanel/BonusButton/Notification").GetComponent<Image>();
        Assert.True(dot.enabled);
        // After a floor is bought no coin offer is affordable any longer, so the dot must turn
        // off.
        Play.Click("BuyButton(Clone)");
        Assert.False(dot.enabled);
    }

    [Fact]
    public void ACustomerCarriesTheBalloonOnARopeFromTheHand() {
        Play.Shop();
        Play.Click("BuyButton(Clone)");
        GameObject holder = null;
        // Polls every half second, at most 120 times or about a minute of game time, for any
        // customer whose balloon is shown.
        for (int t = 0; t < 120 && holder == null; t++) {
            Play.Wait(0.5f);
            for (int i = 0; i < ShopScene.Customers && holder == null; i++) {
                GameObject c = Play.Find("Customers/Customer" + i);
                if (c.transform.Find("Baloon").gameObject.activeInHierarchy) {
                    holder = c;
                }
            }
        }
        Assert.True(holder != null, "no customer took a balloon");
        // One more half second lets the rope follow the hand and balloon before its first and last
        // points are compared with them.
        Play.Wait(0.5f);
        LineRenderer rope = holder.transform.Find("Rope").GetComponent<LineRenderer>();
        Assert.Equal(holder.transform.Find("Hand").position, rope.GetPosition(0));
        Assert.Equal(holder.transform.Find("Baloon/RopeEnd").position, rope.GetPosition(rope.positionCount - 1));
    }
}
