using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rule sets on a two-seat pass-and-play board; seat 2's square r is seat 0's (r + 26) % 52.</summary>
public class RuleTests : GameTest
{
    static void Start(GameInfo.BetMode rules)
    {
        GameInfo.gBetMode = rules;
        Load("offline");
    }

    [Fact]
    public void ClassicCatchesALoneTokenButNotAPair()
    {
        Start(GameInfo.BetMode.classicMode);
        Place(2, 0, 36);                        // track 10
        Place(2, 1, 40);
        Place(2, 2, 40);                        // a pair on track 14
        Place(0, 0, 7);
        Roll(3);
        Assert.Equal(new[] { -1, 40, 40, -1 }, Squares(2));
        Assert.Equal(0, GM.MyPlayerID);         // the catch earns another roll
        Roll(4);
        Assert.Equal(14, Squares(0)[0]);
        Assert.Equal(new[] { -1, 40, 40, -1 }, Squares(2));
    }

    [Fact]
    public void GeneralCatchesEveryTokenOnTheSquare()
    {
        Start(GameInfo.BetMode.GeneralMode);
        Place(2, 1, 40);
        Place(2, 2, 40);
        Place(0, 0, 10);
        Roll(4);
        Assert.Equal(new[] { -1, -1, -1, -1 }, Squares(2));
    }

    [Fact]
    public void SafeSquaresProtectInEveryRuleSet()
    {
        Start(GameInfo.BetMode.GeneralMode);
        Place(0, 0, 5);
        Roll(3);                                // onto the star square 8
        Place(2, 0, 31);
        Roll(3);                                // seat 2 lands on track 8 too
        Assert.Equal(8, Squares(0)[0]);
        Assert.Equal(34, Squares(2)[0]);
    }

    [Fact]
    public void QuickHomeRunOpensAfterACatch()
    {
        Start(GameInfo.BetMode.QuickMode);
        Place(0, 0, 48);
        Roll(4);                                // closed: round past the start again
        Assert.Equal(0, Squares(0)[0]);
        Roll(1);                                // seat 2 can't move
        Place(2, 0, 29);                        // track 3
        Roll(3);
        Assert.Equal(-1, Squares(2)[0]);
        Place(0, 1, 51);
        Roll(2);
        Tap("Token01");
        Assert.Equal(53, Squares(0)[1]);        // into the home run
    }

    [Fact]
    public void QuickModeIsWonWithOneTokenHome()
    {
        Start(GameInfo.BetMode.QuickMode);
        Place(0, 0, 54);
        Roll(3);
        Host.Wait(1f);
        Assert.Equal("GameOver", Application.loadedLevelName);
        Assert.Equal("Player1", GameOverManager.WinnerName);
    }

    [Fact]
    public void AThirdSixPassesTheTurn()
    {
        Start(GameInfo.BetMode.classicMode);
        Roll(6, 6, 6);
        Assert.Equal(2, GM.MyPlayerID);
        Assert.Equal(new[] { -1, -1, -1, -1 }, Squares(0));
    }

    /// <summary>Seat 0's tokens 0 and 1 as a joint token on that square.</summary>
    static void Pair(int square)
    {
        Place(0, 0, square);
        Place(0, 1, square);
        GM.players[0].units[0].JointToken = GM.players[0].units[1].JointToken = square;
    }

    [Fact]
    public void MasterPairsBlockWhereTheTrackWrapsAndGoHomeOnHalfARoll()
    {
        Start(GameInfo.BetMode.MasterMode);
        Pair(1);
        Roll(1);                                // odd: the pair can't move
        Place(2, 0, 24);                        // track 50
        Roll(3);                                // over 51 and 0 onto the pair on track 1: blocked
        Assert.Equal(24, Squares(2)[0]);
        Pair(49);
        GM.bCanGoHome[0] = true;                // as after a catch
        Roll(4);
        Tap("Token00");                         // half of 4: past 50 into the home run
        Assert.Equal(new[] { 52, 52 }, Squares(0).Take(2));
    }

    [Fact]
    public void MasterPairsJoinMoveHalfBlockAndSplitOnAStar()
    {
        Start(GameInfo.BetMode.MasterMode);
        Place(0, 0, 17);
        Place(0, 1, 14);
        Roll(3);
        Tap("Token01");
        Assert.Equal(new[] { 17, 17 }, GM.players[0].units.Take(2).Select(u => u.JointToken));
        Place(2, 0, 41);                        // track 15, behind the pair on 17
        Roll(3);
        Assert.Equal(41, Squares(2)[0]);        // can't pass the joint token
        Roll(3);                                // an odd roll can't move the pair
        Assert.Equal(new[] { 17, 17 }, Squares(0).Take(2));
        Roll(1);
        Roll(4);
        Tap("Token00");                         // half of 4, both together
        Assert.Equal(new[] { 19, 19 }, Squares(0).Take(2));
        Roll(1);
        Roll(4);
        Tap("Token00");                         // onto the star 21: split
        Assert.Equal(new[] { 21, 21 }, Squares(0).Take(2));
        Assert.Equal(new[] { 0, 0 }, GM.players[0].units.Take(2).Select(u => u.JointToken));
    }
}
