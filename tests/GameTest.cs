using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, network and PlayerPrefs, loads the start's scenes and
/// fails on any exception the engine logs.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly List<string> exceptions = new List<string>();

    protected GameTest()
    {
        Host.Start(1);
        PlayerPrefs.DeleteAll();
        GameInfo.gGameMode = GameInfo.GameMode.classicOfflineMode;
        GameInfo.gBetMode = GameInfo.BetMode.classicMode;
        GameInfo.gBetAmount = 100;
        GameInfo.OfflinePlayers = 2;
        GameInfo.isAgainstBot = false;
        GameInfo.MyPlayerID = 0;
        PUNMenu.IsInRoom = PUNMenu.IsInLobby = PUNMenu.IsInMaster = false;
        Application.logMessageReceived += Catch;
    }

    void Catch(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) exceptions.Add(condition + "\n" + stackTrace);
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= Catch;
        Assert.Empty(exceptions);
    }

    protected static GameManager GM => GameManager.Instance;

    protected static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Host.Wait(0.1f);
    }

    protected static int[] Squares(int seat) => GM.players[seat].currentPosOfUnit;

    /// <summary>Rolls the turn holder's numbers as the dice would, then lets the moves play.</summary>
    protected static void Roll(params int[] numbers)
    {
        foreach (int n in numbers) GM.FinishedRollDice(n);
        Host.Wait(1f);
    }

    protected static void Tap(string objectName, string method = "OnMouseDown", params string[] args)
    {
        Assert.Null(Host.Click(objectName, method, args));
        Host.Wait(1f);
    }

    /// <summary>Sets a token on a catchable square of its path, as if it had walked there.</summary>
    protected static void Place(int seat, int uid, int square)
    {
        UnitCS unit = GM.players[seat].units[uid];
        GM.UpdateUnitFromArray(unit.gameObject, true);
        Squares(seat)[uid] = square;
        unit.inBase = false;
        unit.bCanBeCatched = true;
        unit.bEnteringHome = square >= 52;
        unit.Finished = square == 57;
        GM.UpdateUnitFromArray(unit.gameObject, false);
    }
}
