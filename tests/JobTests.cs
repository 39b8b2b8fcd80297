/*
 * Drives a Launcher with text commands ("click", "key", "drag", "wait") and checks the screen text
 * it returns, the values saved in PlayerPrefs, and the spawner and player objects read through
 * Play. Most tests begin with Play.start or Play.game, which clear PlayerPrefs, so saved settings
 * from one test do not leak into the next.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Escape backs out one menu level at a time, and pressing it on the main menu sets quit.
    /// </summary>
    [Fact]
    public void menuStepsThroughModesDifficultiesAndSettingsAndQuits()
    {
        Launcher launcher = Play.start();
        Assert.Contains("menu: gamemodes\nbuttons: Mode0 Mode1 Mode2 Mode3", launcher.Run("click Play"));
        Assert.Contains("menu: difficulties\nbuttons: Difficulty0 Difficulty1 Difficulty2 Difficulty3", launcher.Run("click Mode1"));
        Assert.Contains("menu: gamemodes\nbuttons: Mode0 Mode1 Mode2 Mode3", launcher.Run("key Escape"));
        Assert.Contains("menu: mainmenu\nbuttons: Play Settings", launcher.Run("key Escape"));
        // With no saved settings both checkboxes show ticked, and each thumb sits at its default
        // x.
        Assert.Contains("menu: settings\nbuttons: sizeThumb(x=164) opacityThumb(x=578) spreadThumb(x=164) posXThumb(x=342) posYThumb(x=613) GridCheckbox[x] AnimCheckbox[x]", launcher.Run("click Settings"));
        Assert.Contains("menu: mainmenu\nbuttons: Play Settings", launcher.Run("key Escape"));
        Assert.False(launcher.quit);
        launcher.Run("key Escape");
        Assert.True(launcher.quit);
    }

    /// <summary>
    /// Ticking means the feature is on: one click on GridCheckbox saves gridDisabled 1, and two
    /// clicks on AnimCheckbox leave resetAnimDisabled at 0.
    /// </summary>
    [Fact]
    public void settingsAreSavedAndShownAgainAfterARestart()
    {
        Launcher launcher = Play.start();
        launcher.Run("click Settings");
        Assert.Contains("sizeThumb(x=540)", launcher.Run("drag sizeThumb 540"));
        // The drag to 200 is shown as 190 after the restart below.
        launcher.Run("drag posXThumb 200");
        launcher.Run("click GridCheckbox");
        launcher.Run("click AnimCheckbox");
        launcher.Run("click AnimCheckbox");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("buttonSizeSlider"), 4);
        Assert.Equal(1, PlayerPrefs.GetInt("gridDisabled"));
        Assert.Equal(0, PlayerPrefs.GetInt("resetAnimDisabled"));

        // A new Launcher built without Play.start keeps PlayerPrefs, so the settings screen shows
        // the saved values.
        string again = new Launcher(7).Run("click Settings");
        Assert.Contains("sizeThumb(x=540) opacityThumb(x=578) spreadThumb(x=164) posXThumb(x=190) posYThumb(x=613) GridCheckbox[ ] AnimCheckbox[x]", again);
    }

    /// <summary>
    /// Each difficulty fixes the board size, for example difficulty 1 gives 9 by 16.
    /// </summary>
    [Theory]
    [InlineData(0, 5, 8)]
    [InlineData(1, 9, 16)]
    [InlineData(2, 19, 32)]
    [InlineData(3, 37, 64)]
    public void startingAGameBuildsTheBoardOfItsDifficulty(int difficulty, int width, int height)
    {
        Launcher launcher = Play.game(1, difficulty);
        Assert.Equal(1, Play.spawner.gamemode);
        string[] lines = launcher.screen().Split('\n');
        // The first height lines are board rows of width characters, and the next line lists the
        // buttons.
        Assert.All(lines[..height], line => Assert.Equal(width, line.Length));
        Assert.StartsWith("buttons:", lines[height]);
        Assert.Equal(new string('F', width), Play.row(launcher, height - 1));
        // The player starts in the bottom row at x = width / 2 with integer division, so a width
        // of 5 gives "..P..".
        Assert.Equal(new string('.', width / 2) + "P" + new string('.', width - width / 2 - 1), Play.row(launcher, 0));
        Assert.Equal(new Vector2(width / 2, 0), Play.player.position);
    }

    /// <summary>
    /// With seed 5 on a 9 by 16 board, the first child mesh has one vertex per barrier and the
    /// third has 135 minus that count.
    /// </summary>
    [Fact]
    public void theRouteLinksStartToFinishAndIsMergedIntoMeshes()
    {
        Launcher launcher = Play.game(0, 1, 5);
        CubeSpawner spawner = Play.spawner;
        Assert.NotNull(Play.pathToFinish());
        int barriers = Play.barriersFollowTheRoute();
        Transform meshes = spawner.batcher.transform;
        Assert.Equal(barriers, meshes.GetChild(0).GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal(9 * 15 - barriers, meshes.GetChild(2).GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal("FFFFFFFFF", Play.row(launcher, 15));
        // Barriers exist, yet row 7 prints as all dots while playing mode 0.
        Assert.Equal(".........", Play.row(launcher, 7));

        bool[,] first = spawner.route;
        // The same seed gives the same route, so generation depends only on the seed.
        Play.game(0, 1, 5);
        Assert.Equal(first, Play.spawner.route);
    }

    [Fact]
    public void walkingTheRouteCompletesTheLevel()
    {
        // Seed 2 on the 5 by 8 board; a key press and a click on the on-screen arrow both move the
        // player.
        Launcher launcher = Play.game(0, 0, 2);
        launcher.Run("key LeftArrow");
        Assert.Equal(".P...", Play.row(launcher, 0));
        launcher.Run("click RightArrow");
        Assert.Equal("..P..", Play.row(launcher, 0));
        Play.walkToRow(launcher, 7);
        Assert.True(Play.player.levelComplete);
        Assert.Equal(7, Play.player.position.y);
        Assert.Contains("P", Play.row(launcher, 7));
        // After the level is complete, row 1 shows its barriers and DownArrow no longer moves the
        // player.
        Assert.Equal("X...X", Play.row(launcher, 1));
        Vector2 end = Play.player.position;
        launcher.Run("key DownArrow");
        Assert.Equal(end, Play.player.position);
    }

    /// <summary>
    /// From (2, 0), two steps left and then up hit a barrier at (0, 1), which sends the player back
    /// to the start tile.
    /// </summary>
    [Fact]
    public void steppingOntoABarrierSendsThePlayerBackWithTheResetFlashUnlessItIsOff()
    {
        foreach (int animDisabled in new[] { 0, 1 })
        {
            Launcher launcher = Play.start(2);
            // The setting is changed after the Launcher is built but before the game starts, and
            // it still takes effect.
            PlayerPrefs.SetInt("resetAnimDisabled", animDisabled);
            launcher.Run("click Play");
            launcher.Run("click Mode0");
            launcher.Run("click Difficulty0");
            launcher.Run("key LeftArrow");
            launcher.Run("key LeftArrow");
            string screen = launcher.Run("key UpArrow");
            Assert.Equal(new Vector2(2, 0), Play.player.position);
            Assert.Equal(animDisabled == 0, screen.Contains("reset flash"));
        }
    }

    /// <summary>
    /// After bumping the barrier at (0, 1) and moving away, mode 1 keeps the X shown while mode 0
    /// does not.
    /// </summary>
    [Fact]
    public void eachModeShowsWhatItShould()
    {
        foreach ((int mode, string shown) in new[] { (0, "....."), (1, "X....") })
        {
            Launcher launcher = Play.game(mode, 0, 2);
            launcher.Run("key LeftArrow");
            launcher.Run("key LeftArrow");
            launcher.Run("key UpArrow");
            launcher.Run("key RightArrow");
            Assert.Equal(shown, Play.row(launcher, 1));
        }

        // In mode 3 the P disappears from the whole screen off the start row and shows again back
        // on row 0.
        Launcher hidden = Play.game(3, 0, 2);
        hidden.Run("key UpArrow");
        Assert.Equal(new Vector2(2, 1), Play.player.position);
        Assert.DoesNotContain("P", hidden.screen());
        hidden.Run("key DownArrow");
        Assert.Equal("..P..", Play.row(hidden, 0));
    }

    [Fact]
    public void theCountdownRunsOffTheStartRowAndEndsTheLevelAtZero()
    {
        // The countdown stays at 15 while the player is on the start row, and the T marks show the
        // next row to reach.
        Launcher launcher = Play.game(2, 1, 2);
        Assert.Equal(15, Play.timer(launcher.Run("wait 1")));
        Assert.Equal("TTTTTTTTT", Play.row(launcher, 1));
        Play.walkToRow(launcher, 1);
        // Reaching row 1 raises the timer into this range, and the T marks move ahead to row 2.
        Assert.InRange(Play.timer(launcher.screen()), 18.6f, 18.75f);
        Assert.Equal("TTTTTTTTT", Play.row(launcher, 2));
        Assert.InRange(Play.timer(launcher.Run("wait 1")), 17.6f, 17.75f);

        // Running the timer down to zero shows the failure message and ends the level.
        string screen = launcher.Run("wait 20");
        Assert.Contains("Fail: Time's  up! at (540, 960)", screen);
        Assert.True(Play.player.levelComplete);
    }

    /// <summary>
    /// Default arrow placement, the default grid overlay, and a timer only in mode 2.
    /// </summary>
    [Fact]
    public void theArrowsGridAndTimerFollowTheDefaults()
    {
        string screen = Play.game(0, 0).screen();
        Assert.Contains("UpArrow at (540, 450) size 162 opacity 140", screen);
        Assert.Contains("LeftArrow at (378, 288) size 162 opacity 140", screen);
        Assert.Contains("grid overlay: grid0", screen);
        Assert.DoesNotContain("Timer", screen);
        Assert.Contains("Timer: 15.00", Play.game(2, 1).screen());
    }

    /// <summary>
    /// After a failed level, Escape and NewMaze each ask for confirmation, and No closes the
    /// dialog.
    /// </summary>
    [Fact]
    public void theConfirmDialogsReturnToTheMenuOrBuildANewMaze()
    {
        Launcher launcher = Play.game(2, 1, 2);
        Play.walkToRow(launcher, 1);
        launcher.Run("wait 20");
        Assert.True(Play.player.levelComplete);

        Assert.Contains("confirm: Are you sure you want to return to the main menu?", launcher.Run("key Escape"));
        Assert.DoesNotContain("confirm:", launcher.Run("click No"));
        Assert.Contains("confirm: Are you sure you want to start a new maze?", launcher.Run("click NewMaze"));
        bool[,] before = (bool[,])Play.spawner.route.Clone();
        // Yes resets the player to (9 / 2, 0) = (4, 0), restores the 15-second timer and builds a
        // different route that still matches the barriers.
        string screen = launcher.Run("click Yes");
        Assert.Equal(new Vector2(4, 0), Play.player.position);
        Assert.False(Play.player.levelComplete);
        Assert.Contains("Timer: 15.00", screen);
        Assert.NotEqual(before, Play.spawner.route);
        Play.barriersFollowTheRoute();

        launcher.Run("key Escape");
        Assert.StartsWith("menu: mainmenu", launcher.Run("click Yes"));
    }

    /// <summary>
    /// Delete on the main menu removes the saved keys, so a fresh Launcher shows the default
    /// thumbs.
    /// </summary>
    [Fact]
    public void theDeleteKeyClearsEverySavedSetting()
    {
        Launcher launcher = Play.start();
        launcher.Run("click Settings");
        launcher.Run("drag sizeThumb 540");
        launcher.Run("click GridCheckbox");
        launcher.Run("key Escape");
        launcher.Run("key Delete");
        Assert.False(PlayerPrefs.HasKey("buttonSizeSlider"));
        Assert.False(PlayerPrefs.HasKey("gridDisabled"));
        Assert.Contains("sizeThumb(x=164) opacityThumb(x=578) spreadThumb(x=164) posXThumb(x=342) posYThumb(x=613) GridCheckbox[x]", new Launcher(7).Run("click Settings"));
    }
}
