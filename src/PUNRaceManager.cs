/*
 * Networks the game scene: it maps network playerids to local seats, relays dice rolls, moves,
 * catches, emotes and turns between clients by RPC, and passes what it receives to GameManager.
 * Start builds PosPlayer, the table from playerid to seat: CreatePlayer when others are present,
 * CreateBot when alone. Start then sends ConfirmLoad to all, and once enough clients have
 * confirmed, the master starts the first turn with GameInfo.roomCreatorPlayerId. The Send methods
 * tag messages with GameInfo.MyPlayerID, and the matching handlers turn that id into a seat
 * through PosPlayer, dropping any id outside the table. bLeaved records who left, so SendTurnStart
 * can skip them.
 */
using UnityEngine;

using UnityEngine.UI;

public class PUNRaceManager : Photon.PunBehaviour
{
    public static PUNRaceManager instance;

    /// <summary>
    /// Count of ConfirmLoad RPCs received, this client's own included.
    /// </summary>
    int loadedPlayers;
    [HideInInspector]
    public float raceTime;
    #region public variable
    public double startTimestamp;


     /// <summary>
     /// Indexed by network playerid, holding the local seat; -1 for unused ids. Both builders put
     /// the local player at seat 0.
     /// </summary>
     public int[] PosPlayer;
    /// <summary>
    /// Indexed by playerid; true once that player has disconnected.
    /// </summary>
    public bool[] bLeaved;
    #endregion
    void Start()
    {


        instance = this;
        bLeaved = new bool[4];
        // the players of this room, not of the whole application; none outside a room
        int playerCount = PhotonNetwork.room != null ? PhotonNetwork.room.playerCount : 0;
        // With others present, seats come from playerids, and each player's name is shown at its
        // seat.
        if(playerCount > 1)
        {
            for (int i = 0; i < 4; i++)
            {
                bLeaved[i] = false;
            }
            CreatePlayer();
            foreach (var player in PhotonNetwork.playerList)
            {
                GameManager.Instance.SetPlayerNameInUI(PosPlayer[(int)player.customProperties["playerid"]], player.name);
            }
        }


        // Alone in PvP the opponent is a bot. Only the local name is set, at
        // PosPlayer[MyPlayerID], which is seat 0.
        if (playerCount == 1 && GameInfo.gGameMode == GameInfo.GameMode.PvPMode)
        {
            CreateBot();
            foreach (var player in PhotonNetwork.playerList)
            {
                GameManager.Instance.SetPlayerNameInUI(PosPlayer[GameInfo.MyPlayerID], player.NickName);
            }
        }

        if(playerCount == 1 && GameInfo.gGameMode == GameInfo.GameMode.Player4Mode)
        {
            Debug.Log("1 against 3 bot");
            CreateBot();
            foreach (var player in PhotonNetwork.playerList)
            {
                GameManager.Instance.SetPlayerNameInUI(PosPlayer[GameInfo.MyPlayerID], player.NickName);
            }
        }

        // Sent to all, so every client counts every load, its own included. With one player the
        // count stays at 1, which meets neither start condition.
        photonView.RPC("ConfirmLoad", PhotonTargets.All);
    }
    void Update()
    {

    }


    /// <summary>
    /// Counts loaded clients. Once the count reaches the room size, the master client sends the
    /// first turn to the room creator's id.
    /// </summary>
    [PunRPC]
    public void ConfirmLoad()
    {
        loadedPlayers += 1;
        if (loadedPlayers <= 1)
        {
            Debug.Log("LOADED PLAYER IS 1");
        }
        // In PvP the second confirmation makes the master send StartTurn, and in Player4Mode the
        // fourth does. Every client counts, but only the master sends.
        if(loadedPlayers == 2 && PhotonNetwork.isMasterClient && GameInfo.gGameMode == GameInfo.GameMode.PvPMode)
        {
            photonView.RPC("StartTurn", PhotonTargets.All, GameInfo.roomCreatorPlayerId);
        }
        if(loadedPlayers == 4 && PhotonNetwork.isMasterClient && GameInfo.gGameMode == GameInfo.GameMode.Player4Mode)
        {
            photonView.RPC("StartTurn", PhotonTargets.All, GameInfo.roomCreatorPlayerId);
        }
    }

    void CreateBot()
    {
        Debug.Log("creating bot");

        // When alone, the local player takes id 0 and the game is flagged against a bot.
        GameInfo.MyPlayerID = 0;
        GameInfo.isAgainstBot = true;
        PosPlayer = new int[4];
        for(int i = 0; i < PosPlayer.Length; i++)
        {
            PosPlayer[i] = -1;
        }

        if(GameInfo.gGameMode == GameInfo.GameMode.PvPMode)
        {
             if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("creator: " + GameInfo.roomCreatorPlayerId + " : " + GameInfo.MyPlayerID);
                // With MyPlayerID 0: id 0 goes to seat 0 and id 1 - 0 = 1 to seat 2.
                PosPlayer[GameInfo.MyPlayerID] = 0;
                PosPlayer[1 - GameInfo.MyPlayerID] = 2;
            }
            else
            {
                PosPlayer[GameInfo.roomCreatorPlayerId] = 2;
                PosPlayer[GameInfo.MyPlayerID] = 0;
            }
        }
        else if(GameInfo.gGameMode == GameInfo.GameMode.Player4Mode)
        {
            if(PhotonNetwork.isMasterClient)
            {
                Debug.Log("creator: " + GameInfo.roomCreatorPlayerId);
                // In Player4Mode, seats equal ids, which puts the local id 0 at seat 0.
                for (int i = 0; i < 4; i++)
                {
                    PosPlayer[i] = i;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    PosPlayer[i] = i;
                }
            }
        }

    }


    /// <summary>
    /// Requires the playerid property the master client set during matchmaking.
    /// </summary>
    void CreatePlayer()
    {
        GameInfo.MyPlayerID = (int)PhotonNetwork.player.customProperties["playerid"];
        PosPlayer = new int[4];
        for (int i = 0; i < PosPlayer.Length; i++)
        {
            PosPlayer[i] = -1;
        }

        if (GameInfo.gGameMode == GameInfo.GameMode.PvPMode)
        {
            if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("creator: " + GameInfo.roomCreatorPlayerId + " : " + GameInfo.MyPlayerID);
                // Example with MyPlayerID 1: PosPlayer[1] = 0 and PosPlayer[0] = 2.
                PosPlayer[GameInfo.MyPlayerID] = 0;
                PosPlayer[1 - GameInfo.MyPlayerID] = 2;
            }
            else
            {
                // The creator's id goes to seat 2 and the local id to seat 0. With ids 0 and 1,
                // this gives the same table as the master branch.
                PosPlayer[GameInfo.roomCreatorPlayerId] = 2;
                PosPlayer[GameInfo.MyPlayerID] = 0;
            }
        }
        else if (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode)
        {
            if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("creator: " + GameInfo.roomCreatorPlayerId);
                for (int i = 0; i < 4; i++)
                {
                    // Rotates ids so the local player sits at seat 0. Example with MyPlayerID 2:
                    // ids 0, 1, 2, 3 map to seats 2, 3, 0, 1.
                    PosPlayer[i] = (i - GameInfo.MyPlayerID + 4) % 4;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    PosPlayer[i] = (i - GameInfo.MyPlayerID + 4) % 4;
                }
            }
        }

    }
    [PunRPC]
    public void StartTurn(int playerid)
    {
        // Unlike the other handlers, the playerid is passed on without translation through
        // PosPlayer.
        GameManager.Instance.RemoteStartTurn(playerid);
    }

    private bool IsPlayerIndex(int id)
    {
        // False before Start has built the table, or for an id outside 0 to 3.
        return PosPlayer != null && id >= 0 && id < PosPlayer.Length;
    }

    [PunRPC]
    public void ShowRoll(int playerid, int value)
    {
        if (!IsPlayerIndex(playerid))
            return;
        GameManager.Instance.RemoteShowRoll(PosPlayer[playerid],value);
    }
    [PunRPC]
    public void ShowMoveUnit(int playerid, int uid, int step, bool enterhome)
    {
        Debug.Log("ShowMoveUnitInfo - " + playerid + "  -  " + uid + " - " + step);
        // A move tagged with the local id is ignored.
        if (playerid == GameInfo.MyPlayerID)
            return;
        if (!IsPlayerIndex(playerid))
            return;
        GameManager.Instance.RemoteMoveUnit(PosPlayer[playerid], uid, step, enterhome);
    }
    [PunRPC]
    public void CatchInfo(int catchpid, int catchedpid, int uid)
    {
        if (!IsPlayerIndex(catchpid) || !IsPlayerIndex(catchedpid))
            return;
        GameManager.Instance.RemoteCatchPerfom(PosPlayer[catchpid], PosPlayer[catchedpid], uid);
    }

    /// <summary>
    /// catchedpid is a seat. The loop finds the playerid sitting there and sends both ids to all
    /// clients, this one included, where CatchInfo turns them back into seats. If no id has that
    /// seat, nothing is sent.
    /// </summary>
    public void sendCatchInfo(int catchedpid, int uid)
    {
        for (int i = 0; i < 4; i++)
        {
            if (PosPlayer[i] == catchedpid)
            {
                photonView.RPC("CatchInfo", PhotonTargets.All, GameInfo.MyPlayerID, i,uid);
                break;
            }
        }
    }

    #region interface to Manager
    public void SendTurnStart(int nextplayerid)
    {
        if(GameInfo.gGameMode == GameInfo.GameMode.PvPMode && bLeaved[nextplayerid])
        {
        }
        // A player who has not left gets the turn as given.
        if (!bLeaved[nextplayerid])
        {
            photonView.RPC("StartTurn", PhotonTargets.All, nextplayerid);
        }
        else 
        {
            if (GameInfo.gGameMode == GameInfo.GameMode.PvPMode)
            {
                // In PvP the turn passes to the other id, 1 - nextplayerid, without checking
                // whether it left too.
                nextplayerid = 1 - nextplayerid;
                photonView.RPC("StartTurn", PhotonTargets.All, nextplayerid);
            }
            else
            {
                // Tries the following ids in turn and sends the first that has not left. Example:
                // from 2 it tries 3, 0, 1 and then 2; if all four left, nothing is sent.
                for (int i = 1; i <= 4; i++)
                {
                    nextplayerid = (nextplayerid + 1) % 4;
                    if (bLeaved[nextplayerid] == false)
                    {
                        photonView.RPC("StartTurn", PhotonTargets.All, nextplayerid);
                        break;
                    }
                }
            }
        }
    }

    public void SendRollInfo(int value)
    {
        // Sent to the other clients only, tagged with the local playerid.
        photonView.RPC("ShowRoll", PhotonTargets.Others, GameInfo.MyPlayerID, value);
    }

    public void SendMoveUnitInfo(int uid, int step, bool enterhome)
    {
        photonView.RPC("ShowMoveUnit", PhotonTargets.Others, GameInfo.MyPlayerID, uid, step, enterhome);
    }

    public void SendEmodiToRemote(int id)
    {
        photonView.RPC("ShowEmodi",PhotonTargets.Others, GameInfo.MyPlayerID, id);
    }

    [PunRPC]
    public void ShowEmodi(int pid, int eid)
    {
        if (!IsPlayerIndex(pid))
            return;
        GameManager.Instance.RemoteShowEmodi(PosPlayer[pid], eid);
    }

    /// <summary>
    /// winner is a network playerid as the players carry it now: the master renumbers them when one
    /// leaves. If no player carries it, WinnerName is left unchanged.
    /// </summary>
    public void SendGameOver(int winner)
    {
        foreach (var player in PhotonNetwork.playerList)
        {
            if ((int)player.customProperties["playerid"] == winner)
            {
                GameOverManager.WinnerName = player.name;
            }
        }
        // The GameOver scene loads on this client only, through Application.LoadLevel rather than
        // Photon.
        Application.LoadLevel("GameOver");
    }
    #endregion
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
    }
    public override void OnPhotonPlayerDisconnected(PhotonPlayer disconnetedPlayer)
    {
        // Marks the leaver's playerid and tells GameManager its seat. When only the local player
        // remains, the game ends.
        int id = (int)disconnetedPlayer.customProperties["playerid"];
        bLeaved[id] = true;
        GameManager.Instance.DisconnectedPlayer(PosPlayer[id]);
        if (PhotonNetwork.room.playerCount == 1)
        {
            GameManager.Instance.GameOver();
        }
    }

    public void ResetToMenu()
    {
        // Leaves the room and loads the menu scene through Photon.
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LoadLevel("SelectMode");
    }
}
