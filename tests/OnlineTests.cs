/*
 * Drives the lobby and the online board against the PhotonServer fake. The tests cover room search
 * and creation, the countdown that falls back to a bot game, seat numbering from the "playerid"
 * property, and departures. Calls this client sends are read from PhotonServer.Sent. Calls from
 * other clients are imitated by RemoteRPC, which invokes the named method directly on
 * PUNRaceManager.instance. Each step is followed by a Host.Wait, so that frames, coroutines and
 * scene loads run before the assertions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class OnlineTests : GameTest
{
    /// <summary>
    /// The lobby's progress message, read from the Text on the active object named "Loading".
    /// </summary>
    static string Status => GameObject.Find("Loading").GetComponent<Text>().text;

    static string SeatName(int seat) => GM.PlayerUI[seat].GetComponent<PlayerUI>().GetPlayerName();

    /// <summary>
    /// Asserts that the method exists on the race manager, which Engine.Send reports by returning
    /// true. A failure inside the method is logged instead, and GameTest's Dispose then fails the
    /// test. The one-second wait lets any resulting move play out.
    /// </summary>
    static void RemoteRPC(string method, params object[] args)
    {
        Assert.True(Engine.Send(PUNRaceManager.instance, method, args));
        Host.Wait(1f);
    }

    /// <summary>
    /// The first attempt is expected to report the offline message. After one second a second
    /// attempt is made, and the 0.1 s wait lets it join or create a room.
    /// </summary>
    static void EnterLobby(GameInfo.GameMode mode)
    {
        GameInfo.gGameMode = mode;
        Load("Lobby");
        PUNMenu.GetInstante().TryJoinGame();
        Assert.Equal("Your network is offline, Try again..", Status);
        Host.Wait(1f);
        PUNMenu.GetInstante().TryJoinGame();
        Host.Wait(0.1f);
    }

    [Fact]
    public void NobodyComingStartsABotGameAndPracticeStaysOffline()
    {
        EnterLobby(GameInfo.GameMode.PvPMode);
        Assert.Matches("^realLudoroom[0-9]+$", PhotonNetwork.room.name);
        Assert.Equal(100, PhotonNetwork.room.customProperties["Bet"]);
        Assert.Equal("Entered room, Waiting for opponent...", Status);
        // Eleven seconds covers the longest countdown, 9 s, plus margin.
        Host.Wait(11f);                         // the 5-9 s countdown, then a second
        Assert.Contains("LoadRace(0, True)", PhotonServer.Sent);   // the creator, alone, is numbered 0
        Assert.Equal("game1on1", Application.loadedLevelName);
        Assert.True(GameInfo.isAgainstBot && GM.players[2].isBot);
        Assert.Equal(GameInfo.GetPlayerName(), SeatName(0));
        Assert.Equal(-100, GameInfo.CoinAmount);

        GameInfo.gGameMode = GameInfo.GameMode.Practice;
        PUNMenu.GetInstante().TryJoinGame();
        Host.Wait(0.1f);
        Assert.Equal("offline", Application.loadedLevelName);
    }

    [Fact]
    public void ARoomLeftShortOfFourStartsBotsForEveryClient()
    {
        EnterLobby(GameInfo.GameMode.Player4Mode);
        PhotonServer.Join("Bob");
        Host.Wait(11f);
        Assert.Contains("LoadRace(0, True)", PhotonServer.Sent);
    }

    [Fact]
    public void TheSearchJoinsOnlyTheFirstOpenRoomOfItsSizeAndBet()
    {
        // Bob's room is the wrong size and Cy's has the wrong bet for a four-player game at 100,
        // so the search must create a room of its own.
        PhotonServer.Join("Bob", 2, 100);
        PhotonServer.Join("Cy", 4, 50);
        EnterLobby(GameInfo.GameMode.Player4Mode);      // neither fits: a room of its own
        string own = PhotonNetwork.room.name;
        Assert.StartsWith("realLudoroom", own);
        PhotonServer.Join("Ann");
        PUNMenu.GetInstante().OnClickBackButton();      // Ann waits on in it
        Host.Wait(0.1f);
        // Dee's room also matches and is listed after this client's first room, so joining the
        // first room again shows that the search takes the earliest match.
        PhotonServer.Join("Dee", 4, 100);
        Load("Lobby");
        PUNMenu.GetInstante().TryJoinGame();
        Host.Wait(0.1f);
        Assert.Equal(own, PhotonNetwork.room.name);
    }

    [Fact]
    public void AFullRoomStartsAMatchRelayedToTheOpponentsSeat()
    {
        EnterLobby(GameInfo.GameMode.PvPMode);
        PhotonPlayer bob = PhotonServer.Join("Bob");
        Host.Wait(0.1f);
        // The creator is numbered 0 and the joiner 1, in join order.
        Assert.Equal(new object[] { 0, 1 }, PhotonNetwork.playerList.Select(p => p.customProperties["playerid"]));
        Assert.Equal("Opponent found, starting the game...", Status);
        Host.Wait(1.5f);
        Assert.Equal("game1on1", Application.loadedLevelName);
        Assert.False(GameInfo.isAgainstBot);
        // In one-on-one the opponent is shown on seat 2.
        Assert.Equal("Bob", SeatName(2));
        Assert.Equal(GameManager.Status.None, GM.status);

        RemoteRPC("ConfirmLoad");               // Bob has loaded: the creator, this client, begins
        Assert.Equal(GameManager.Status.MyTurn, GM.status);
        PhotonServer.Sent.Clear();
        Roll(6, 2);
        Tap("Token00");
        // Expected: both rolls, then token 0 of player 0 reported square by square to 1 and 2,
        // then the turn handed to player 1.
        Assert.Equal(new[] { "ShowRoll(0, 6)", "ShowRoll(0, 2)", "ShowMoveUnit(0, 0, 1, False)", "ShowMoveUnit(0, 0, 2, False)", "StartTurn(1)" }, PhotonServer.Sent);

        RemoteRPC("ShowRoll", 1, 6);
        Assert.Equal("dice6", GM.PlayerUI[2].GetComponent<PlayerUI>().Dice.sprite.name);
        RemoteRPC("ShowMoveUnit", 1, 0, 1, false);
        RemoteRPC("ShowMoveUnit", 1, 0, 2, false);
        // Bob, player 1, is drawn on seat 2.
        Assert.Equal(2, Squares(2)[0]);
        RemoteRPC("CatchInfo", 1, 0, 0);        // Bob's catch of this client's token
        // A square of -1 means the caught token is back in its base.
        Assert.Equal(-1, Squares(0)[0]);
        RemoteRPC("StartTurn", 0);
        Assert.Equal(GameManager.Status.MyTurn, GM.status);

        PhotonServer.Leave("Bob");
        Host.Wait(0.1f);
        Assert.Equal("Left", SeatName(2));
        Host.Wait(1.5f);
        Assert.Equal("GameOver", Application.loadedLevelName);
        Assert.Equal(GameInfo.GetPlayerName(), GameOverManager.WinnerName);
    }

    [Fact]
    public void TheJoinerLeftAloneWinsUnderTheMastersNewNumber()
    {
        GameInfo.gGameMode = GameInfo.GameMode.PvPMode;
        Load("Lobby");
        Host.Wait(1f);
        PhotonServer.Join("Ann", 2, 100);
        PUNMenu.GetInstante().TryJoinGame();
        Host.Wait(0.1f);
        // The numbers are swapped so that Ann is 0 and this client is 1. LoadRace is then called
        // directly, as if the master had sent it.
        PhotonServer.SetProperty("Ann", "playerid", 0);
        PhotonServer.SetProperty(PhotonNetwork.player.name, "playerid", 1);
        Assert.True(Engine.Send(PUNMenu.GetInstante(), "LoadRace", 0, false));
        Host.Wait(1.5f);
        Assert.Equal("Ann", SeatName(2));

        PhotonServer.Leave("Ann");              // this client, master now, is renumbered to 0
        Host.Wait(2f);
        Assert.Equal("GameOver", Application.loadedLevelName);
        Assert.Equal(GameInfo.GetPlayerName(), GameOverManager.WinnerName);
        Assert.Equal(300, GameInfo.CoinAmount);
    }

    [Fact]
    public void ACreateRoomClashRetriesWithOneAppended()
    {
        // Seeding with 9 lets the test predict the name the lobby will draw. That room is created
        // and closed with Ann still in it, so the lobby's create clashes and it retries with "1"
        // appended.
        Random.InitState(9);
        string taken = "realLudoroom" + Random.Range(0, 100);
        PhotonNetwork.ConnectUsingSettings("v1.0");
        PhotonNetwork.CreateRoom(taken, new RoomOptions { MaxPlayers = 2 }, TypedLobby.Default);
        PhotonServer.Join("Ann");
        PhotonNetwork.room.open = false;
        PhotonNetwork.LeaveRoom();
        PUNMenu.IsInMaster = PUNMenu.IsInLobby = true;     // a player back from a game

        GameInfo.gGameMode = GameInfo.GameMode.PvPMode;
        Load("Lobby");
        Random.InitState(9);
        PUNMenu.GetInstante().TryJoinGame();
        Host.Wait(0.2f);
        Assert.StartsWith(taken + "1", PhotonNetwork.room.name);
        // Two rooms are listed: the closed one that Ann still holds and the retried one.
        Assert.Equal(2, PhotonNetwork.GetRoomList().Length);
        PUNMenu.GetInstante().OnClickBackButton();
        Host.Wait(0.1f);
        Assert.Null(PhotonNetwork.room);
        Assert.Equal("SelectMode", Application.loadedLevelName);

        Load("Lobby");                          // back again: one menu runs, and counts down anew
        // Returning to the lobby must not leave a second menu running.
        Assert.Single(Object.FindObjectsOfType<PUNMenu>());
        PUNMenu.GetInstante().TryJoinGame();
        Host.Wait(11f);
        Assert.Equal("game1on1", Application.loadedLevelName);
    }

    [Fact]
    public void RoomJoinerJoinsAListedRoomAndRetriesAfterAFailure()
    {
        Load("Lobby");
        Host.Wait(1f);
        PhotonServer.Join("Ann");
        RoomJoiner joiner = GameObject.Find("RoomJoiner").GetComponent<RoomJoiner>();
        joiner.RoomName = "AnnRoom";
        joiner.Join();
        Host.Wait(0.1f);
        Assert.Equal("AnnRoom", PhotonNetwork.room.name);

        PhotonNetwork.LeaveRoom();
        PhotonServer.Leave("Ann");
        // The room closed when Ann left, so this join fails and the lobby falls back to creating a
        // room.
        joiner.RoomName = "AnnRoom";            // gone with Ann
        joiner.Join();
        Host.Wait(0.05f);
        Assert.Equal("Failed to enter game...", Status);
        Host.Wait(0.05f);
        Assert.StartsWith("realLudoroom", PhotonNetwork.room.name);   // tried again: a room of its own
    }

    [Fact]
    public void FourPlayerRelayRotatesSeatsAndSkipsADepartedPlayer()
    {
        // Ann numbered the players as the master would: Ann 0, this client 1, Cy 2, Dee 3.
        PhotonNetwork.ConnectUsingSettings("v1.0");
        PhotonNetwork.CreateRoom("four", new RoomOptions { MaxPlayers = 4 }, TypedLobby.Default);
        PhotonPlayer[] others = { PhotonServer.Join("Ann"), PhotonServer.Join("Cy"), PhotonServer.Join("Dee") };
        PhotonNetwork.player.NickName = "Me";
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "playerid", 1 } });
        for (int i = 0; i < 3; i++) others[i].SetCustomProperties(new Hashtable { { "playerid", i == 0 ? 0 : i + 1 } });
        GameInfo.gGameMode = GameInfo.GameMode.Player4Mode;
        Load("game4players");

        // Seats rotate so that this client, number 1, sits on seat 0. Seat = (playerid − 1 + 4) %
        // 4, so Cy 2 → 1, Dee 3 → 2 and Ann 0 → 3.
        Assert.Equal(new[] { "Me", "Cy", "Dee", "Ann" }, Enumerable.Range(0, 4).Select(SeatName));
        RemoteRPC("ShowMoveUnit", 2, 0, 1, false);
        // Player 2 is Cy, and the move lands on seat 1.
        Assert.Equal(0, Squares(1)[0]);         // Cy's token on Cy's seat

        PhotonServer.Leave("Cy");
        Host.Wait(0.1f);
        Assert.Equal("Left", SeatName(1));
        RemoteRPC("StartTurn", 1);
        PhotonServer.Sent.Clear();
        Roll(2);                                // nothing to move: the turn passes Cy by
        // The turn goes from player 1 straight to 3 because 2 has left, and it is sent before this
        // client's roll.
        Assert.Equal(new[] { "StartTurn(3)", "ShowRoll(1, 2)" }, PhotonServer.Sent);
    }

    [Fact]
    public void EmojiPhotoAndTheBackButtonOnTheBoard()
    {
        PhotonNetwork.ConnectUsingSettings("v1.0");
        PhotonServer.Join("Bob");
        PhotonNetwork.JoinRoom("BobRoom");
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "playerid", 1 } });
        PhotonNetwork.otherPlayers[0].SetCustomProperties(new Hashtable { { "playerid", 0 } });
        GameInfo.gGameMode = GameInfo.GameMode.PvPMode;
        Load("game1on1");

        PhotonServer.Sent.Clear();
        // Engine.Send converts the string "3" into the method's parameter type. The message
        // carries this client's number, 1.
        Tap("PUNRaceManager", "SendEmodiToRemote", "3");
        Assert.Equal(new[] { "ShowEmodi(1, 3)" }, PhotonServer.Sent);
        RemoteRPC("ShowEmodi", 0, 5);
        // The emoji from player 0, the opponent, shows on seat 2's emoji text.
        Assert.Equal("emoji 5", GameObject.Find("Emoji2").GetComponent<Text>().text);
        // "bobPhoto" reaches the method through Engine.Send's conversion, and the Sprite on the
        // object named "Photo2" is expected to carry that name.
        Tap("GameManager", "RemoteSetPlayerPhotoandName", "2", "bobPhoto");
        Assert.Equal("bobPhoto", GameObject.Find("Photo2").GetComponent<Image>().sprite.name);
        Tap("GameManager", "OnClickBackButton");
        Assert.Equal("SelectMode", Application.loadedLevelName);
    }
}
