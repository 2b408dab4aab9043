using UnityEngine;
using Xunit;

public class PassAndPlayTests : GameTest
{
    [Fact]
    public void TwoSeatsComeOutPassTheTurnCatchAndWin()
    {
        GameInfo.PlayerOfflineNames = new[] { "Ann", "Bob", "Cy", "Dee" };
        Load("offline");
        Assert.False(GM.players[1].gameObject.activeSelf);
        Assert.False(GM.players[3].gameObject.activeSelf);
        Assert.Equal("Bob", GM.PlayerUI[2].GetComponent<PlayerUI>().GetPlayerName());

        Roll(6, 5);                             // a 6 offers the tokens in base
        Assert.Equal(new[] { 0, 1, 2, 3 }, GM.players[0].flashedUnitIDList);
        Tap("Token00");                         // out on the 6; the 5 then moves it by itself
        Assert.Equal(new[] { 5, -1, -1, -1 }, Squares(0));
        Assert.Equal(2, GM.MyPlayerID);
        Roll(2);                                // seat 2 has nothing to move
        Assert.Equal(0, GM.MyPlayerID);
        Roll(4);
        for (int i = 0; i < 4; i++) { Roll(1); Roll(5); }
        Assert.Equal(29, Squares(0)[0]);

        Roll(6, 3);
        Tap("Token20");                         // seat 2 starts on track 26 and walks 3 onto seat 0's token
        Assert.Equal(new[] { -1, -1, -1, -1 }, Squares(0));
        Assert.Equal(3, Squares(2)[0]);
        Assert.Equal(2, GM.MyPlayerID);         // the catch earns another roll
        Assert.Equal(GameManager.Status.MyTurn, GM.status);

        for (int u = 1; u < 4; u++) Place(2, u, 57);
        Place(2, 0, 54);
        Roll(3);
        Host.Wait(1f);
        Assert.Equal("GameOver", Application.loadedLevelName);
        Assert.Equal("Player2", GameOverManager.WinnerName);   // the second of two players
    }
}
