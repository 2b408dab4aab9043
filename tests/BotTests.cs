/*
 * Checks that bot seats play by themselves. After a scene loads with isAgainstBot set, PlayRounds
 * steps the engine in half-second frames, passes whenever seat 0 holds the turn, and records each
 * change of turn holder. The tests then check the order of seats and that some bot token has moved
 * past square 0.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BotTests : GameTest
{
    /// <summary>Plays with the human passing on its turns; returns the seats in the order their turns came.</summary>
    static List<int> PlayRounds(float seconds)
    {
        // The seat holding the turn at the start is the first entry. Later entries are added only
        // when the holder changes, so a seat that takes two turns in a row appears once.
        List<int> turns = new List<int> { GM.MyPlayerID };
        for (float t = 0; t < seconds; t += 0.5f)
        {
            if (GM.MyPlayerID == 0 && GM.status == GameManager.Status.MyTurn) GM.FinishedRollDice(1);
            Host.Wait(0.5f);
            if (GM.MyPlayerID != turns[turns.Count - 1]) turns.Add(GM.MyPlayerID);
        }
        return turns;
    }

    [Fact]
    public void OneOnOneBotIsNamedRollsAndMovesByItself()
    {
        GameInfo.gGameMode = GameInfo.GameMode.PvPMode;
        GameInfo.isAgainstBot = true;
        Load("game1on1");
        Assert.Equal(-100, GameInfo.CoinAmount);            // the stake is taken
        Player bot = GM.players[2];
        Assert.True(bot.isBot);
        Assert.Contains(GM.PlayerUI[2].GetComponent<PlayerUI>().GetPlayerName(), File.ReadAllLines("Resources/BotNames.txt"));
        Assert.All(bot.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
        Assert.False(GM.players[1].gameObject.activeSelf);

        List<int> turns = PlayRounds(120f);
        Assert.True(turns.Count > 10);
        // Seats alternate between 0 and 2: i % 2 * 2 gives 0, 2, 0, 2 for i = 0, 1, 2, 3, matching
        // the one-on-one board, where seat 1 is inactive.
        for (int i = 0; i < turns.Count; i++) Assert.Equal(i % 2 * 2, turns[i]);
        Assert.Contains(bot.currentPosOfUnit, square => square > 0);
    }

    [Fact]
    public void FourPlayerBotsTakeTheirTurnsRound()
    {
        GameInfo.gGameMode = GameInfo.GameMode.Player4Mode;
        GameInfo.isAgainstBot = true;
        Load("game4players");
        Assert.Equal(new[] { false, true, true, true }, GM.players.Select(p => p.isBot));

        List<int> turns = PlayRounds(120f);
        Assert.True(turns.Count > 10);
        for (int i = 0; i < turns.Count; i++) Assert.Equal(i % 4, turns[i]);
        Assert.Contains(GM.players.Skip(1).SelectMany(p => p.currentPosOfUnit), square => square > 0);
    }
}
