using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots the game as a fresh process would, in its own save folder with a fixed seed, and drives it
/// through the start's scenes and commands, as a player does.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string Saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Restart();
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Saves, true); } catch (IOException) { }
    }

    /// <summary>Starts the app again on the same saves.</summary>
    protected void Restart()
    {
        Host.Boot(Saves, 1);
    }

    protected static string Run(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Run));
    }

    protected static void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>A private field, read as the inspector shows it.</summary>
    protected static T Get<T>(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
                return (T)info.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Whether an object of that name is on screen (active, and not in a hidden popup).</summary>
    protected static bool Shown(string name)
    {
        return !Run("show " + name).StartsWith("nothing named");
    }

    protected static void Click(string button, float wait = 1)
    {
        var said = Run("click " + button);
        Assert.DoesNotContain("no active button", said);
        Wait(wait);
    }

    /// <summary>The first done tutorials complete and the rest not; by default every one, as for a player past the first battle.</summary>
    protected static void SkipTutorials(int done = int.MaxValue)
    {
        for (int i = 0; i < GamePlayerPrefs.Tutorials.Length; i++)
            GamePlayerPrefs.Tutorials[i] = i < done ? 1 : 0;
    }

    protected static void ToLevel()
    {
        Click("btnStart");
        Assert.Equal("level", Scene);
    }

    protected static void ToMap(int land = 1)
    {
        ToLevel();
        Click("btnMap" + land);
        Assert.Equal("map", Scene);
    }

    /// <summary>Touches a stage button of the map (global index), as the player taps it.</summary>
    protected static void TouchStage(int index)
    {
        var at = Regex.Match(Run("show stage" + (index + 1)), @"touch (-?\d+) (-?\d+)");
        Assert.True(at.Success, "stage " + (index + 1) + " is not touchable");
        Run("touch " + at.Groups[1] + " " + at.Groups[2], "release");
        Wait(1);
    }

    /// <summary>From the menu to the battle of a stage of land 1, tutorials done.</summary>
    protected static void ToBattle(int index = 0)
    {
        SkipTutorials();
        ToMap();
        TouchStage(index);
        Click("btnFight");
        Assert.Equal("game", Scene);
    }

    protected static Piece[,] Pieces()
    {
        return Get<Piece[,]>(Find<Board>(), "m_Pieces");
    }

    /// <summary>A swap of two neighbours that lines up three of a kind, as "x1 y1 x2 y2", or null.</summary>
    protected static string MatchingSwap()
    {
        var p = Pieces();
        int w = p.GetLength(0), h = p.GetLength(1);
        MatchValue? At(int x, int y) => x < 0 || y < 0 || x >= w || y >= h || p[x, y] == null ? null : p[x, y].matchValue;
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                {
                    int x2 = x + dx, y2 = y + dy;
                    if (x2 >= w || y2 >= h || p[x, y] == null || p[x2, y2] == null || p[x, y] is Bomb || p[x2, y2] is Bomb)
                        continue;
                    MatchValue? Swapped(int i, int j) => i == x && j == y ? At(x2, y2) : i == x2 && j == y2 ? At(x, y) : At(i, j);
                    bool Lined(int i, int j)
                    {
                        var v = Swapped(i, j);
                        int run(int sx, int sy) { int n = 0; for (int k = 1; v != null && Swapped(i + sx * k, j + sy * k) == v; k++) n++; return n; }
                        return run(1, 0) + run(-1, 0) >= 2 || run(0, 1) + run(0, -1) >= 2;
                    }
                    if (Lined(x, y) || Lined(x2, y2))
                        return $"{x} {y} {x2} {y2}";
                }
        return null;
    }

    /// <summary>Swaps a matching pair and lets the board settle.</summary>
    protected static void SwapMatch()
    {
        var swap = MatchingSwap();
        Assert.NotNull(swap);
        Run("swap " + swap);
        Wait(3);
    }
}
