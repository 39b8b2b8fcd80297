/*
 * Helpers shared by the tests: they clear PlayerPrefs and open a game through the menus, find the
 * current spawner and player, and read rows and the timer back out of the screen text.
 * pathToFinish runs a breadth-first search over the spawner's route, and walkToRow replays the
 * keys it returns.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>Starts the game with no saved settings and reads what the scripts show.</summary>
static class Play
{
    public static Launcher start(int seed = 7)
    {
        // Clearing PlayerPrefs first makes every launcher start from default settings.
        PlayerPrefs.DeleteAll();
        return new Launcher(seed);
    }

    public static Launcher game(int mode, int difficulty, int seed = 7)
    {
        Launcher launcher = start(seed);
        launcher.Run("click Play");
        launcher.Run("click Mode" + mode);
        launcher.Run("click Difficulty" + difficulty);
        return launcher;
    }

    /// <summary>
    /// These properties look the object up again on every access, so they return whatever exists at
    /// that moment.
    /// </summary>
    public static CubeSpawner spawner { get { return Object.FindObjectOfType<CubeSpawner>(); } }
    public static PlayerController player { get { return Object.FindObjectOfType<PlayerController>(); } }

    /// <summary>The board's row y, as the screen prints it top row first.</summary>
    public static string row(Launcher launcher, int y)
    {
        string[] lines = launcher.screen().Split('\n');
        return lines[spawner.cubesSorted.GetLength(1) - 1 - y];
    }

    public static float timer(string screen)
    {
        // Adding 7 skips the "Timer: " label, and parsing with the invariant culture reads '.' as
        // the decimal point in any locale.
        int at = screen.IndexOf("Timer: ") + 7;
        return float.Parse(screen.Substring(at, screen.IndexOf(' ', at) - at), CultureInfo.InvariantCulture);
    }

    /// <summary>Checks that exactly the middle tiles off the route are barriers, and counts them.</summary>
    public static int barriersFollowTheRoute()
    {
        int height = spawner.route.GetLength(1), barriers = 0;
        foreach (CubeProperties tile in spawner.cubesSorted)
        {
            int x = (int)tile.position.x, y = (int)tile.position.y;
            // A tile must be a barrier exactly when it lies in a middle row and off the route, so
            // the first and last rows never hold barriers.
            Assert.Equal(y > 0 && y < height - 1 && !spawner.route[x, y], tile.isBarrier);
            if (tile.isBarrier) barriers++;
        }
        return barriers;
    }

    public static void walkToRow(Launcher launcher, int y)
    {
        // The path is computed once, from where the player stands now. The walk stops early when
        // the target row is reached, or ends with the path.
        foreach (string key in pathToFinish())
        {
            launcher.Run("key " + key);
            if (player.position.y == y) return;
        }
    }

    /// <summary>The arrow keys of a shortest walk over open tiles from the player to the finish row.</summary>
    public static List<string> pathToFinish()
    {
        bool[,] route = spawner.route;
        int width = route.GetLength(0), height = route.GetLength(1);
        (int x, int y) from = ((int)player.position.x, (int)player.position.y);
        // The start tile maps to itself with no key, which marks where the back-walk stops.
        Dictionary<(int, int), ((int, int), string)> previous = new Dictionary<(int, int), ((int, int), string)> { { from, (from, null) } };
        Queue<(int x, int y)> queue = new Queue<(int x, int y)>();
        queue.Enqueue(from);
        (int, int, string)[] steps = { (0, 1, "UpArrow"), (0, -1, "DownArrow"), (-1, 0, "LeftArrow"), (1, 0, "RightArrow") };
        while (queue.Count > 0)
        {
            (int x, int y) at = queue.Dequeue();
            // The first finish-row tile to leave the queue lies at the fewest steps, and its keys
            // are rebuilt by walking back through previous and inserting each key at the front.
            if (at.y == height - 1)
            {
                List<string> keys = new List<string>();
                for ((int, int) back = at; back != from; back = previous[back].Item1) { keys.Insert(0, previous[back].Item2); }
                return keys;
            }
            foreach ((int dx, int dy, string key) in steps)
            {
                (int x, int y) next = (at.x + dx, at.y + dy);
                // The first and last rows are always open, and a middle tile is open only where
                // the route is true.
                bool open = next.y == 0 || next.y == height - 1 || (next.y > 0 && next.y < height && next.x >= 0 && next.x < width && route[next.x, next.y]);
                if (next.x < 0 || next.x >= width || !open || previous.ContainsKey(next)) continue;
                previous[next] = (at, key);
                queue.Enqueue(next);
            }
        }
        // Null means no open path reaches the finish row.
        return null;
    }
}
