using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static Launcher start(int seed = 7)
    {
        PlayerPrefs.DeleteAll();
        return new Launcher(seed);
    }

    static Launcher play(int mode, int difficulty, int seed = 7)
    {
        Launcher launcher = start(seed);
        launcher.Run("click Play");
        launcher.Run("click Mode" + mode);
        launcher.Run("click Difficulty" + difficulty);
        return launcher;
    }

    [Theory]
    [InlineData(0, 5, 8)]
    [InlineData(1, 9, 16)]
    [InlineData(2, 19, 32)]
    [InlineData(3, 37, 64)]
    public void startingAGameBuildsTheBoardOfItsDifficulty(int difficulty, int width, int height)
    {
        Launcher launcher = play(1, difficulty);
        CubeSpawner spawner = Object.FindObjectOfType<CubeSpawner>();
        Assert.Equal(1, spawner.gamemode);
        Assert.Equal(difficulty, spawner.difficulty);
        string[] rows = launcher.screen().Split('\n');
        Assert.Equal(new string('F', width), rows[0]);
        Assert.Equal(new string('.', width / 2) + "P" + new string('.', width - width / 2 - 1), rows[height - 1]);
        Assert.Equal(new Vector2(width / 2, 0), Object.FindObjectOfType<PlayerController>().position);
    }
}
