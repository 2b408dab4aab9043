/*
 * Matchmaking menu for the game: it connects to Photon, joins the lobby, then joins an open room
 * matching the chosen mode's size and bet, or creates one. The static flags IsInMaster, IsInLobby
 * and IsInRoom are set by the Photon callbacks and read by TryJoinGame, Update and WaitForPlay.
 * While in a room, Update counts down a random timer and, when it runs out or the room fills for
 * the mode, calls CallLoadRace. On the master client, that closes the room and sends LoadRace to
 * every client, which loads the mode's scene. The master client also numbers the players with a
 * playerid custom property, which the race scene uses for seating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PUNMenu : Photon.PunBehaviour
{
    /// <summary>
    /// Set by the Photon callbacks below and cleared by OnLeftRoom, LoadRace and ResetToMenu;
    /// Update and WaitForPlay act on it.
    /// </summary>
    public static bool IsInRoom = false;
    public static bool IsInLobby = false;
    public static bool IsInMaster = false;
    /// <summary>
    /// Set only in OnCreatedRoom.
    /// </summary>
    public static bool IsCreater = false;

    List<RoomJoiner> rooms = new List<RoomJoiner>();
    /// <summary>
    /// Base room name. CreateGame appends the text of GameInfo.MyRandomInt(100) on every call and
    /// never resets the field, so each retry adds to the end of the previous name.
    /// </summary>
    string RoomName = "realLudoroom";

    /// <summary>
    /// Seconds left before a waiting player is switched to a bot match; counted down in Update.
    /// </summary>
    public float switchToAI = 0;
    static PUNMenu Instant;
    private void Awake()
    {
        if (Instant != null && Instant != this)
        {
            Destroy(Instant.gameObject);
        }
        Instant = this;
        // The menu of a lobby loaded again replaces the one kept from before, so only one runs, and
        // GetInstante returns it.
        DontDestroyOnLoad(Instant);
    }

    public static PUNMenu GetInstante()
    {
        return Instant;

    }

    /// <summary>
    /// Set by OnClickBackButton to stop the bot countdown in Update; Start clears it again.
    /// </summary>
    public static bool isBack = false;


    void Start()
    {
        isBack = false;

        // Random.Range with integer arguments excludes the upper bound, so the wait is a whole 5
        // to 9 seconds.
        switchToAI = UnityEngine.Random.Range(5, 10);
        // When the connection already exists, connecting again is skipped and only the wait for a
        // room starts.
        if(PhotonNetwork.connected)
        {
            StartCoroutine("WaitForPlay");
            return;
        }

        // Starts the connection; OnConnectedToMaster then joins the lobby, which TryJoinGame
        // requires.
        PhotonNetwork.ConnectUsingSettings("v1.0");
        StartCoroutine("WaitForPlay");
    }
    void Update()
    {
        if (IsInRoom)
        {
            if (!isBack)
            {
                switchToAI -= Time.deltaTime;
                Debug.Log(switchToAI + " time left to start to play against AI");
                // Out of time: play against a bot. CallLoadRace acts only on the master client, so
                // on other clients only the timer restarts.
                if (switchToAI <= 0)
                {
                    GameInfo.isAgainstBot = true;
                    CallLoadRace();

                    switchToAI = UnityEngine.Random.Range(5, 10);
                }
            }

            // A room full for its mode starts a human match. These checks run every frame while
            // IsInRoom is set; LoadRace clears IsInRoom when its RPC arrives.
            if (PhotonNetwork.playerList.Length == 2 && GameInfo.gGameMode == GameInfo.GameMode.PvPMode)
            {
                GameInfo.isAgainstBot = false;
                CallLoadRace();
            }
            if (PhotonNetwork.playerList.Length == 4 && GameInfo.gGameMode == GameInfo.GameMode.Player4Mode)
            {
                GameInfo.isAgainstBot = false;
                CallLoadRace();
            }


            // Practice starts with the local player alone in the room.
            if (PhotonNetwork.playerList.Length == 1 && GameInfo.gGameMode == GameInfo.GameMode.Practice)
            {
                GameInfo.isAgainstBot = false;
                CallLoadRace();
            }
        }
    }


    /// <summary>
    /// Leaving the room triggers OnLeftRoom, which clears IsInRoom. isBack stops the bot countdown,
    /// and the timer is drawn again for the next wait.
    /// </summary>
    public void OnClickBackButton()
    {
        if(PhotonNetwork.connected)
        {
            PhotonNetwork.LeaveRoom();
        }
        Application.LoadLevel("SelectMode");
        isBack = true;
        switchToAI = UnityEngine.Random.Range(5, 10);
    }

    void TryJoin()
    {
    }
    void TryCreate()
    {
        Debug.Log("Trying Creating Room");
        CreateGame();
    }

    /// <summary>
    /// Polls every half second until IsInRoom is set, waits another half second, then sets the
    /// local player's name and ends.
    /// </summary>
    IEnumerator WaitForPlay()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (IsInRoom)
            {
                yield return new WaitForSeconds(0.5f);
                PhotonNetwork.player.name = GameInfo.GetPlayerName();

                break;
            }
        }
    }

    public override void OnConnectedToMaster()
    {
        IsInMaster = true;
        // Joining the lobby leads to OnJoinedLobby, which sets IsInLobby.
        PhotonNetwork.JoinLobby();
    }


    public override void OnJoinedLobby()
    {
        Debug.Log("Joined Lobby");
        // The name is set here so other players in the lobby and rooms see it.
        PhotonNetwork.player.name = GameInfo.GetPlayerName();
        IsInLobby = true;
    }

    public void TryJoinGame()
    {
        // Practice loads the offline scene without touching the network.
        if (GameInfo.gGameMode == GameInfo.GameMode.Practice)
        {
            Application.LoadLevel("offline");
            return;
        }
        // All three are needed: connection, master server and lobby. Otherwise only a message is
        // shown and nothing is retried.
        if (!PhotonNetwork.connected || !IsInMaster || !IsInLobby)
        {
            if (Loading.Instance != null)
            {
                Loading.Instance.SetState("Your network is offline, Try again..");
            }
            return;
        }

        bool isFound = false;
        // isFound becomes true once an open room of this mode's size and bet is joined, and the
        // search stops there. A list without one leads to CreateGame.
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            if (Loading.Instance != null)
            {
                Loading.Instance.SetState("Searching matching...");
            }
            Debug.Log("Roomname: " + room.name);
            // Skips closed rooms, rooms whose MaxPlayers is not 4 in Player4Mode or 2 otherwise,
            // and rooms whose Bet property is not Equal to gBetAmount. Example: in PvPMode with
            // bet 100, an open 2-player room with Bet 100 is joined, and an open 4-player room is
            // skipped.
            if (!room.open || room.MaxPlayers != (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode ? 4 : 2) || !GameInfo.gBetAmount.Equals(room.customProperties["Bet"]))
                continue;

            // The join is asynchronous; OnJoinedRoom or OnPhotonJoinRoomFailed reports the result.
            PhotonNetwork.JoinRoom(room.name);
            isFound = true;
            break;
        }

        if (!isFound)
        {
            CreateGame();
        }
    }

    public override void OnReceivedRoomListUpdate()
    {
    }

    
    public void CreateGame()
    {
        RoomOptions options = new RoomOptions();
        int maxPlayerNum = 2;
        // Room size follows the mode: 4 in Player4Mode, otherwise 2.
        if (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode)
        {
            maxPlayerNum = 4;
        }
        options.MaxPlayers = (byte)maxPlayerNum;
        options.IsOpen = true;
        // the lobby's room list shows the bet, so a search finds a room of the same bet
        options.CustomRoomPropertiesForLobby = new string[] { "Bet" };
        RoomName += GameInfo.MyRandomInt(100).ToString();
        // The result arrives through OnCreatedRoom or OnPhotonCreateRoomFailed.
        PhotonNetwork.CreateRoom(RoomName, options, TypedLobby.Default);
    }

    public override void OnPhotonCreateRoomFailed(object[] codeMessage)
    {
        // Only failure code 32766 is retried, with "1" appended to the name; any other code is not
        // handled here.
        if ((short)codeMessage[0] == 32766)
        {
            RoomName += "1";
            CreateGame();
        }
    }
    /// <summary>
    /// True when another player in the room has exactly this name; the local player is not
    /// compared.
    /// </summary>
    bool checkSameNameOnPlayersList(string name)
    {
        foreach (PhotonPlayer player in PhotonNetwork.otherPlayers)
        {
            if (player.name.Equals(name))
                return true;
        }

        return false;
    }
    public override void OnCreatedRoom()
    {
        IsCreater = true;
        // The creator is numbered 0 at once: alone in the room, nobody joins to number it.
        SetCustomProperties(PhotonNetwork.player, 0);
        Debug.Log("created Room + " + PhotonNetwork.room.name);


        // The bet goes into the room properties that CreateGame listed for the lobby, so
        // TryJoinGame on other clients can compare it.
        ExitGames.Client.Photon.Hashtable robj = new ExitGames.Client.Photon.Hashtable
        {
         {"Bet", GameInfo.gBetAmount}
        };

        PhotonNetwork.room.SetCustomProperties(robj);

        if (Loading.Instance != null)
        {
            Loading.Instance.SetState("Created room, Waiting for opponent...");
        }
    }

    public override void OnJoinedRoom()
    {
        // The Update checks and WaitForPlay start acting once this is set.
        IsInRoom = true;
        Debug.Log("Joined Room + " + PhotonNetwork.room.name);

        if (Loading.Instance != null)
        {
            Loading.Instance.SetState("Entered room, Waiting for opponent...");
        }
    }


    public override void OnLeftLobby()
    {
        IsInLobby = false;
        Debug.Log("left lobby");
    }
    public override void OnLeftRoom()
    {
        IsInRoom = false;
    }

    /// <summary>
    /// Searches the current room list again, which may join another room or create a new one.
    /// </summary>
    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("Failed Join Room + " + (PhotonNetwork.room != null ? PhotonNetwork.room.name : ""));

        if (Loading.Instance != null)
        {
            Loading.Instance.SetState("Failed to enter game...");
        }
        TryJoinGame();
    }



    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Only the master numbers the players: 0, 1, 2… in playerList order, every time someone
        // joins. Example: with three players the list order gives them 0, 1 and 2.
        if (PhotonNetwork.isMasterClient)
        {
            int i = 0;
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                SetCustomProperties(player, i++);

                Debug.Log("playername: " + player.name + "  :id:" + player.customProperties["playerid"]);
            }
        }
        else
        {

        }
    }
    public override void OnPhotonPlayerDisconnected(PhotonPlayer disconnetedPlayer)
    {
        // After a leave, the remaining players are numbered again from 0 in playerList order.
        // Example: if the second of three leaves, the third goes from 2 to 1.
        if (PhotonNetwork.isMasterClient)
        {
            int i = 0;
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                SetCustomProperties(player, i++);
            }
        }
    }
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
    }

    public void UpdatePlayerList()
    {
        Debug.Log("updating");
        int playerid = 0;
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player == PhotonNetwork.player)
            {
                
            }


            if (player.customProperties.ContainsKey("car"))
            {
            }
        }
    }

    #region starting the match
    /// <summary>
    /// Only the master client starts the match. Closing the room keeps anyone else from joining,
    /// the master's own playerid becomes the first turn, and its bot flag goes to every client.
    /// </summary>
    public void CallLoadRace()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.open = false;
            // The master's own playerid is sent as the first mover, with GameInfo.isAgainstBot as
            // set by the caller. The RPC reaches every client, this one included.
            photonView.RPC("LoadRace", PhotonTargets.All, PhotonNetwork.player.customProperties["playerid"], GameInfo.isAgainstBot);
        }
    }

    [PunRPC]
    public void LoadRace(int masterPlayerID, bool againstBot)
    {
        // Stored in GameInfo for the race scene, where PUNRaceManager reads them.
        GameInfo.roomCreatorPlayerId = masterPlayerID;
        GameInfo.isAgainstBot = againstBot;

        Loading.Instance.SetState("Opponent found, starting the game...");
        StartCoroutine(waitThenLoad(1));
        // Clearing IsInRoom stops Update from calling CallLoadRace again.
        IsInRoom = false; 
    }

    /// <summary>
    /// Each mode is checked on its own, so the scene of the current mode loads; a mode other than
    /// these three loads nothing.
    /// </summary>
    IEnumerator waitThenLoad(float time)
    {
        yield return new WaitForSeconds(time);
        if (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode)
        {
            PhotonNetwork.LoadLevel("game4players");
        }

        if (GameInfo.gGameMode == GameInfo.GameMode.Practice)
        {
            Debug.Log("start plaing against AI");
            PhotonNetwork.LoadLevel("offline");
        }

        if (GameInfo.gGameMode == GameInfo.GameMode.PvPMode)
        {
            PhotonNetwork.LoadLevel("game1on1");
        }

    }

    /// <summary>
    /// Writes only the playerid key; Photon shares player custom properties with the room.
    /// </summary>
    void SetCustomProperties(PhotonPlayer player, int playerid)
    {
        ExitGames.Client.Photon.Hashtable robj = new ExitGames.Client.Photon.Hashtable
            {
                    {"playerid", playerid}};
        player.SetCustomProperties(robj);
    }

    #endregion

    #region UI Events
    public void ResetToMenu()
    {

        // Cleared first, so Update stops its checks before leaving the room.
        IsInRoom = false;
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LoadLevel("SelectMode");
    }

    public void NextCar()
    {

    }

    #endregion
}
