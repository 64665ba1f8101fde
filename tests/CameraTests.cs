/*
 * Checks camera movement in a shop with three floors bought. The down and up buttons jump between
 * the lowest reachable floor and the starting height, and a drag moves the view down and keeps it
 * moving afterwards.
 */
using UnityEngine;
using Xunit;

public class CameraTests {

    [Fact]
    public void TheButtonsJumpToTheEndsAndADragMovesTheViewOnWithInertia() {
        // 1000 saved coins pay for three floors, so workshops[3] is then the first floor not yet
        // built.
        MainScript main = Saved.Shop("Shop1", ("Shop1Money", "1000"));
        for (int i = 0; i < 3; i++) {
            Play.Click("BuyButton(Clone)");
        }
        Play.Wait(1);
        Transform cam = main.transform;
        float top = cam.position.y;

        Play.Click("Main Camera/Canvas/GoDownButton");
        // The lowest floor the player can reach is the first one not built yet.
        Assert.Equal(main.workshops[3].transform.position.y, cam.position.y);
        Play.Click("Main Camera/Canvas/GoUpButton");
        Assert.Equal(top, cam.position.y);

        Play.Type("drag 600");
        float dragged = cam.position.y;
        Assert.True(dragged < top - 1, "the drag moved the view from " + top + " to " + dragged);
        // For inertia, the view must keep sinking during the second after the drag and end at
        // least 0.1 below where the drag left it.
        Play.Wait(1);
        Assert.True(cam.position.y < dragged - 0.1f, "no inertia after the drag: " + dragged + " -> " + cam.position.y);
        Assert.Empty(Play.exceptions);
    }
}
