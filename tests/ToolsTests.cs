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
            Assert.Equal(new Vector2(content.rect.width / 2, -150 - 300 * i), offer.anchoredPosition);
            Assert.Equal(content.rect.width, offer.rect.width);
        }
    }

    [Fact]
    public void TheBonusButtonShowsADotWhileACoinOfferIsAffordable() {
        // With no floor built, the cheapest coin offer is income x2 for every floor, 1M coins.
        Saved.Shop("Shop1", ("Shop1Money", "1000000"));
        Image dot = Play.Find("Main Camera/Canvas/TopPanel/BonusButton/Notification").GetComponent<Image>();
        Assert.True(dot.enabled);
        Play.Click("BuyButton(Clone)");
        Assert.False(dot.enabled);
    }

    [Fact]
    public void ACustomerCarriesTheBalloonOnARopeFromTheHand() {
        Play.Shop();
        Play.Click("BuyButton(Clone)");
        GameObject holder = null;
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
        Play.Wait(0.5f);
        LineRenderer rope = holder.transform.Find("Rope").GetComponent<LineRenderer>();
        Assert.Equal(holder.transform.Find("Hand").position, rope.GetPosition(0));
        Assert.Equal(holder.transform.Find("Baloon/RopeEnd").position, rope.GetPosition(rope.positionCount - 1));
    }
}
