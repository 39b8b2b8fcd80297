/*
 * Checks individual rules of the game with exact numbers: how slider drags snap, clamp and save
 * under separate keys, where the arrows land from saved fractions, how each route row connects to
 * the next, where the player is stopped, and when the countdown adds time.
 */
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void sliderDragSnapsClampsAndSavesEachTracksOwnKey()
    {
        Launcher launcher = Play.start();
        launcher.Run("click Settings");
        // Drag targets snap to nearby positions (300 becomes 301, 528 becomes 540, and 745 becomes
        // 739).
        Assert.Contains("sizeThumb(x=301)", launcher.Run("drag sizeThumb 300"));
        Assert.Equal(0.1816f, PlayerPrefs.GetFloat("buttonSizeSlider"), 3);
        Assert.Contains("opacityThumb(x=540)", launcher.Run("drag opacityThumb 528"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("buttonOpacitySlider"), 4);
        // Targets past either end are clamped, so 1070 becomes 916 with value 1, and 0 becomes 164
        // with value 0.
        Assert.Contains("spreadThumb(x=916)", launcher.Run("drag spreadThumb 1070"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("buttonSpreadSlider"), 4);
        Assert.Contains("posXThumb(x=164)", launcher.Run("drag posXThumb 0"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("buttonPosXSlider"), 4);
        Assert.Contains("posYThumb(x=739)", launcher.Run("drag posYThumb 745"));
        Assert.Equal(0.503f, PlayerPrefs.GetFloat("buttonPosYSlider"), 3);
    }

    [Fact]
    public void refreshUIPlacesTheArrowsFromTheSavedFractions()
    {
        Launcher launcher = Play.start();
        // The fractions are saved after start cleared PlayerPrefs and before the game opens, so
        // the board uses them.
        PlayerPrefs.SetFloat("buttonSizeSlider", 1);
        PlayerPrefs.SetFloat("buttonPosXSlider", 0.2f);
        PlayerPrefs.SetFloat("buttonPosYSlider", 0.5f);
        PlayerPrefs.SetFloat("buttonSpreadSlider", 1);
        PlayerPrefs.SetFloat("buttonOpacitySlider", 0.2f);
        PlayerPrefs.SetInt("gridDisabled", 1);
        launcher.Run("click Play");
        launcher.Run("click Mode0");
        string screen = launcher.Run("click Difficulty2");
        Assert.Contains("UpArrow at (216, 1770) size 324 opacity 50", screen);
        Assert.Contains("LeftArrow at (-594, 960) size 324 opacity 50", screen);
        // When gridDisabled is 1, no grid overlay is shown.
        Assert.Contains("grid overlay: off", screen);
    }

    [Fact]
    public void everyMiddleRowOfTheRouteMeetsTheRowsAroundIt()
    {
        // Seed 11 on the 37 by 64 board. For rows 1 to 61, some column is on the route in both
        // that row and the next, so a single vertical step joins each middle row to the one above.
        // The first and last rows hold no barriers, so rows 1 and 62 can always reach them.
        Play.game(0, 3, 11);
        bool[,] route = Play.spawner.route;
        for (int y = 1; y < 62; y++)
        {
            bool meets = false;
            for (int x = 0; x < 37; x++) { meets |= route[x, y] && route[x, y + 1]; }
            Assert.True(meets, "row " + y);
        }
        for (int x = 0; x < 37; x++)
        {
            Assert.False(Play.spawner.cubesSorted[x, 0].isBarrier);
            Assert.False(Play.spawner.cubesSorted[x, 63].isBarrier);
        }
    }

    [Fact]
    public void theFirstStepUpIsCheckedAndThePlayerStopsAtTheEdges()
    {
        // With seed 7 the first step up hits a barrier, and mode 1 then shows it at (2, 1).
        Launcher blocked = Play.game(1, 0, 7);
        blocked.Run("key UpArrow");
        Assert.Equal(new Vector2(2, 0), Play.player.position);
        Assert.Equal("..X..", Play.row(blocked, 1));

        Launcher open = Play.game(0, 0, 2);
        // DownArrow on the start row does nothing.
        open.Run("key DownArrow");
        Assert.Equal(new Vector2(2, 0), Play.player.position);
        open.Run("key UpArrow");
        Assert.Equal(new Vector2(2, 1), Play.player.position);
        open.Run("key DownArrow");
        // Extra steps past either edge leave the player at x = 0 or x = 4.
        for (int i = 0; i < 3; i++) { open.Run("key LeftArrow"); }
        Assert.Equal(new Vector2(0, 0), Play.player.position);
        for (int i = 0; i < 5; i++) { open.Run("key RightArrow"); }
        Assert.Equal(new Vector2(4, 0), Play.player.position);
    }

    [Fact]
    public void theCountdownAddsTimeOnlyAtANewRow()
    {
        // Returning to row 0 pauses the countdown, so after a one-second wait the timer is within
        // 0.1 of where it was.
        Launcher launcher = Play.game(2, 1, 2);
        Play.walkToRow(launcher, 1);
        float reached = Play.timer(launcher.screen());
        launcher.Run("key DownArrow");
        float paused = Play.timer(launcher.Run("wait 1"));
        Assert.InRange(paused, reached - 0.1f, reached + 0.1f);
        // Stepping back onto row 1, which was already reached, adds no time, so the timer keeps
        // falling.
        Assert.True(Play.timer(launcher.Run("key UpArrow")) < paused);
    }
}
