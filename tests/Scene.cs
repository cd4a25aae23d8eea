using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on the scenes as the start program builds them, with no server.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        GenericConstants.AppBackground = false;
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        Scenes.Register();
        Host.LoadFirstScene("Main Menu");
        Host.RunFrames(1);
    }

    protected static void RunUntil(Func<bool> done, float seconds = 30)
    {
        for (int i = 0; i < seconds * Host.FramesPerSecond && !done(); i++) Host.Frame();
        Assert.True(done(), "timed out");
    }

    /// <summary>What the game logs to the console while act runs.</summary>
    protected static string Logged(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    protected static GameViewController Table { get { return GameManager.Instance.GetGame(); } }

    protected static LudoPlayer Corner(int slot)
    {
        return new Player[] { Table.playerMe, Table.playerOther1, Table.playerOther2, Table.playerOther3 }[slot].ludoplayer;
    }

    /// <summary>Opens the offline menu, picks the count and plays, as a person taps them.</summary>
    protected static void StartOffline(int players)
    {
        Assert.True(Host.Tap("Offline"));
        Host.Frame();
        Assert.True(Host.Tap(players + " Players"));
        Assert.True(Host.Tap("Play"));
        RunUntil(() => Table != null && Corner(0).diceIndicators[0].interactable);
    }

    protected static int Seat()
    {
        return Enumerable.Range(0, 4).FirstOrDefault(s => Corner(s).diceIndicators[0].interactable, -1);
    }

    /// <summary>Rolls dnum for the seat whose dice is on, and waits for its pieces or the next turn.</summary>
    protected static void Roll(int dnum)
    {
        int seat = Seat();
        Assert.True(seat >= 0, "no seat's turn");
        Table.ludoHandler.DiceRollWithdnum(dnum);
        RunUntil(() => Seat() >= 0 || Corner(seat).piece.Any(p => p.GetComponent<Button>().interactable) || Won() >= 0);
    }

    protected static void Tap(LudoPiece piece)
    {
        Assert.True(Host.Tap(piece.name));
        RunUntil(() => Seat() >= 0 || Won() >= 0);
    }

    protected static int Won()
    {
        return Enumerable.Range(0, 4).FirstOrDefault(s => Corner(s).winScreen.activeSelf, -1);
    }
}
