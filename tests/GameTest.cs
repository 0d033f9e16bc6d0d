using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start program does (scene 0 built by example/Scenes), on an empty store in a
/// fresh HOME, and plays it by typed actions. A test fails when the engine printed an exception during it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    readonly List<string> exceptions = new List<string>();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
        PlayerLoop.Reset();
        Application.logMessageReceived += OnLog;
        Actions.Clock = Actions.ClockMode.Test;
        System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
        Scenes.Register();
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Add(condition);
        if (type == LogType.Exception)
            exceptions.Add(condition + "\n" + stackTrace);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
    }

    protected void Launch()
    {
        SceneManager.LoadScene(0);
        Wait(3);
    }

    /// <summary>
    /// The program ends and starts again: every object goes, the saved store stays.
    /// </summary>
    protected void Restart()
    {
        PlayerLoop.Reset();
        Launch();
    }

    /// <summary>
    /// A later start: the tutorial was played on an earlier one.
    /// </summary>
    protected void LaunchAfterTutorial(int coins = 0, int diamonds = 0)
    {
        Vars.isFirstStartCompleted.Value = true;
        Vars.CoinsTotal.Value = coins;
        Vars.DiamondsTotal.Value = diamonds;
        Launch();
    }

    protected static void Wait(float seconds)
    {
        Actions.Wait(seconds);
    }

    /// <summary>
    /// Lets time pass until the condition holds, failing when it does not within the given seconds.
    /// </summary>
    protected static void WaitUntil(Func<bool> condition, float seconds = 60)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
            Wait(0.1f);
        Assert.True(condition());
    }

    protected static void Tap(string path)
    {
        Assert.Equal("", Actions.Do("tap " + path));
        Wait(0.1f);
    }

    protected static string Text(string path)
    {
        return Actions.Find(path).GetComponent<Text>().text;
    }

    protected static bool Shown(string path)
    {
        var go = Actions.Find(path);
        return go != null && go.activeInHierarchy;
    }

    protected static List<GameCell> Cells
    {
        get { return GamePlay.Instance.BoardCells(c => true); }
    }

    protected static void TapCell(GameCell cell)
    {
        Tap(Actions.PathOf(cell.gameObject));
    }

    /// <summary>
    /// Taps every odd cell round its cycle until the board is one colour, then lets the reward fly and the next
    /// level (or the checkpoint) come.
    /// </summary>
    protected static void SolveBoard()
    {
        int target = Cells.GroupBy(c => c.ColorId).OrderByDescending(g => g.Count()).First().Key;
        foreach (var cell in Cells.Where(c => c.ColorId != target).ToList())
            for (int i = 0; i < 10 && cell.ColorId != target; i++)
                TapCell(cell);
        Wait(3);
    }
}
