using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Turn controller for one match. Only one player's turn is live at a time; MyPlayerID names whose
/// turn it is locally, and offline and bot games rewrite it each turn.
/// </summary>
public class GameManager : MonoBehaviour {

	public int selectedUnit = -1;				// global variable selected unit for mutli-dice

	public GameObject[] PlayerUI;				// player UI var

	public Player[] players;					// four player objects
	public RouteCS[] routes;					// four route objects

	public bool MyTurn;							// Is it my turn?

	public int MyPlayerID;

	public static GameManager Instance;

	/// <summary>
	/// Up to three rolls per turn: a 6 earns another roll, and a third 6 ends the turn. A slot
	/// holding -1 is empty.
	/// </summary>
	public int[] RolledNumbers;					// rolled numbers trigged by Dice
	private int RolledSize;						// rolled size 

	private int MovedSize;						// is it moving units now?

	public static bool isTriggeredNext;

	/// <summary>
	/// One list per global square: 52 main-route squares, then 24 home-run squares (six per
	/// player), plus 4 more. UpdateBoard reads these lists to size stacked tokens and find catches.
	/// </summary>
	public ArrayList[] GUnitsInfo;				// units on each global board position

	public enum Status							// game status
	{
		FinishedTurn,							// turn finished
		WaitingMultiDice,						// waiting for the moving any unit
		None,									// rolling dice
		MyTurn,									// waiting for rolling dice

	};

	private bool justKicking = false; //quick fix for the sounds overlapping

	public bool[] bCanGoHome = new bool[4];

	public Status status = Status.None;
	
	public Sprite[] DiceSprites;

	public bool bCatchOtherPlayer;

	private bool againstBot = false; 

	private TextAsset opponentNames; 			// reference to BotNames text file

	private StringReader nameReader;

	private List<string> opponentNamesList = new List<string> (); 

	
	void Awake(){

		Instance = this;

		// Every slot starts at -1 so FinishedMove and ClearMyTurn can tell used rolls from empty
		// ones.
		RolledNumbers = new int[3];
		for( int i=0; i< RolledNumbers.Length; i++)
		{	
			RolledNumbers[i] = -1;
		}
		RolledSize = 0;
		MovedSize = 0;
		
		// 52 + 24 + 4 positions
		GUnitsInfo = new ArrayList[52+24+4]; 
		for(int i = 0; i < GUnitsInfo.Length; i++){
			GUnitsInfo[i] = new ArrayList();
		}

	}
	#region --------------------------------- awake, start game ----------------------------------------
	// Use this for initialization
	void Start () {

		Debug.Log ("bet mode: " + GameInfo.gBetMode);

		// set routes for players 0,1,2,3
		// Set UI examples with game info
		if (GameInfo.gGameMode == GameInfo.GameMode.classicOfflineMode) {

			// With two offline players, seats 0 and 2 are used so the two sit opposite each other.
			// NextTurn's "2 - MyPlayerID" depends on this pairing.
			if (GameInfo.OfflinePlayers == 2) {

				/// first set player info
				players [0].gameObject.SetActive (true);
				PlayerUI [0].SetActive (true);
				PlayerUI [0].GetComponent<PlayerUI> ().SetPlayerName (GameInfo.PlayerOfflineNames [0]);

				players [2].gameObject.SetActive (true);
				PlayerUI [2].SetActive (true);
				PlayerUI [2].GetComponent<PlayerUI> ().SetPlayerName (GameInfo.PlayerOfflineNames [1]);

				players [1].gameObject.SetActive (false);
				PlayerUI [1].SetActive (false);
				players [3].gameObject.SetActive (false);
				PlayerUI [3].SetActive (false);
			} else {
				for (int i = 0; i < PlayerUI.Length; i++) {
					if (i < GameInfo.OfflinePlayers) {
						players [i].gameObject.SetActive (true);
						PlayerUI [i].SetActive (true);
						PlayerUI [i].GetComponent<PlayerUI> ().SetPlayerName (GameInfo.PlayerOfflineNames [i]);
					} else {
						players [i].gameObject.SetActive (false);
						PlayerUI [i].SetActive (false);
					}
				}
			}
		} // end of check game Mode being classic mode

		//New Mode to play against a bot. 
		//Assigning the bot to players[2]
		if(GameInfo.gGameMode == GameInfo.GameMode.PvPMode && GameInfo.isAgainstBot){
			
			Debug.Log("set name to bot");

			//Activantes player 2 gameObject
			players[2].gameObject.SetActive(true);
			PlayerUI[2].SetActive(true);

			//loading the text file of active opponent names into a list/array for future use
            if(opponentNamesList.Count <= 0)
            {
                loadBotName();
            }
			
			//setting random names for bot (boo yeah)
			int randomInt = Random.Range(0,opponentNamesList.Count);

			//boundary check for the random int
			if(randomInt > opponentNamesList.Count)
				randomInt = opponentNamesList.Count-1;
			
			
			//getting bots name from opponent names list
			string botName = opponentNamesList[randomInt];

			PlayerUI[2].GetComponent<PlayerUI>().SetPlayerName(botName);

			

			// checking to see if bot is bot
			// Bot tokens get their colliders switched off so the human cannot click them. The bot
			// moves through its own Player logic, not through clicks.
			Collider[] colliders = players[2].GetComponentsInChildren<Collider>();

			//goes through all the unit colliders of the player and turns them off
			//this will make sure the cpu player gets to play against the human player against the odds
			foreach(Collider col in colliders)
			{
				col.enabled = false; //turning off the collider
			}

			players[2].isBot = true; // telling the bot class that player 2 is infact a bot 

		}


        //Mode to play against a bot in 4 player game. 
        //Assigning the bot to players[1,2,3]
        if (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode && GameInfo.isAgainstBot) { 

			Debug.Log("set name to bot");

			//Activantes player 2 gameObject
			players[1].gameObject.SetActive(true);
			PlayerUI[1].SetActive(true);

			//Activantes player 3 gameObject
			players[2].gameObject.SetActive(true);
			PlayerUI[2].SetActive(true);

			//Activantes player 4 gameObject
			players[3].gameObject.SetActive(true);
			PlayerUI[3].SetActive(true);

            //creating an empty string array - will store three names - these will be used for the bots
            string[] botNames = new string[4];

            //loading the text file of active opponent names into a list/array for future use
            if(opponentNamesList.Count <= 0)
            {loadBotName();}

			//assigning+setting the bot usernames 

			for(int i = 1; i <= 3; i ++)
			{
				//setting random names for bot (boo yeah)
				int randomInt = Random.Range(0,opponentNamesList.Count);

				//boundary check for the random int
				if(randomInt > opponentNamesList.Count)
					randomInt = opponentNamesList.Count-1;
				
				//getting bots name from opponent names list
				botNames[i] = opponentNamesList[randomInt];
				
				Debug.Log(randomInt);
				Debug.Log(botNames[i]);
				
				// the bots name is getting chosen at random but is set in this for.
				//gets PLayrUI and then PlayerUI component then setting the name to bot names index i 
				PlayerUI[i].GetComponent<PlayerUI>().SetPlayerName(botNames[i]); 
			}



           	// checking to see if bot is bot
			Collider[] colliders = players[1].GetComponentsInChildren<Collider>();

			//goes through all the unit colliders of the player and turns them off
			//this will make sure the cpu player gets to play against the human player against the odds
			foreach(Collider col in colliders)
			{
				col.enabled = false; //turning off the collider
			}
			
			Collider[] colliders2 = players[2].GetComponentsInChildren<Collider>();
			foreach(Collider col in colliders2)
			{
				col.enabled = false; //turning off the collider
			}

			Collider[] colliders3 = players[3].GetComponentsInChildren<Collider>();
			foreach(Collider col in colliders3)
			{
				col.enabled = false; //turning off the collider
			}

			

			players[1].isBot = true; // telling the bot class that player 2 is infact a bot 
			players[2].isBot = true;
			players[3].isBot = true;
			

		}

		// start game
		StartGame ();

		if(GameInfo.gGameMode == GameInfo.GameMode.PvPMode && GameInfo.isAgainstBot){
			// start my turn for player0
			StartMyTurn();
		}
		
		if(GameInfo.gGameMode == GameInfo.GameMode.Player4Mode && GameInfo.isAgainstBot){
			// start my turn for player0
			StartMyTurn();
		}


		// start my turn for player0
		if(GameInfo.gGameMode == GameInfo.GameMode.classicOfflineMode) {
			StartMyTurn ();
		}
		
		

		// Every mode except classic offline charges the bet at the start, through UpdateCoins. The
		// win payout in GameOverManager assumes the stake was already taken.
		if(GameInfo.gGameMode != GameInfo.GameMode.classicOfflineMode){
			GameInfo.UpdateCoins (-GameInfo.gBetAmount);
		}
	}

	// remote set player photo and name
	public void RemoteSetPlayerPhotoandName(int pid, Sprite sp)
	{
		PlayerUI [pid].GetComponent<PlayerUI> ().SetPhoto (sp);
	}
	#endregion

	
	#region ---------------------- game start and board update --------------------------------
	// start game
	public void StartGame()
	{
		for( int i=0; i< players.Length; i++)
		{
			// Routes are chosen by PlayerID, not by array index, so a player's route follows its
			// seat.
			players[i].route = routes[players[i].PlayerID];
		}

		//setting all players to be able to go home.
		for(int i = 0; i < 4; i++){
			bCanGoHome[i] = true;
		}

		//resticting some players from going home early depending on the game mode
		if(GameInfo.gBetMode == GameInfo.BetMode.MasterMode || GameInfo.gBetMode == GameInfo.BetMode.QuickMode || GameInfo.gBetMode == GameInfo.BetMode.classicMode){
			bCanGoHome[0] = false;
			bCanGoHome[1] = false;
			bCanGoHome[2] = false;
			bCanGoHome[3] = false;

		}

		Debug.Log("Mode: " + GameInfo.gBetMode);


	}
	
	/// <summary>
	/// check the current unit pos, 
	/// </summary>
	public void UpdateBoard( GameObject currentUnitObj = null)
	{
		int i;

		if( currentUnitObj == null)
		{
			for( int posidx = 0; posidx< GUnitsInfo.Length; posidx++) 
			{
				i = 0;
				foreach( GameObject unit in GUnitsInfo[posidx])
				{

					if( GUnitsInfo[posidx].Count == 1)
						unit.GetComponent<UnitCS>().SetNormalSize();
					else 
						unit.GetComponent<UnitCS>().SetSmallSize(i);
					i++;

				}

			}


			return;
		}

		// A unit's owning Player is expected to be its direct parent transform.
		Player player = currentUnitObj.transform.parent.GetComponent<Player>();
		UnitCS unitScript = currentUnitObj.GetComponent<UnitCS>();
		int pid = player.PlayerID;
		int rpos = player.currentPosOfUnit[unitScript.uID];
		int posindex = GetGlobalPos( pid, rpos);

		i = 0;

		// set ArrayList to four team array
		ArrayList[] custom = new ArrayList[4];
		for( int j=0;j<4; j++)
		{
			custom[j] = new ArrayList();
		}
		
		foreach( GameObject unit in GUnitsInfo[posindex])
		{
			if( GUnitsInfo[posindex].Count > 1)
				unit.GetComponent<UnitCS>().SetSmallSize(i);
			else 
				unit.GetComponent<UnitCS>().SetNormalSize();
			int id = unit.transform.parent.GetComponent<Player>().PlayerID;
			custom[id].Add(unit);
			i++;
		}

		for( int pindex=0; pindex<4; pindex++)
		{
			if( pid == pindex)						// my player
			{
				if(GameInfo.gBetMode == GameInfo.BetMode.MasterMode){
					
					if( custom[pindex].Count == 2)		// move to the team unit
					{
						// These relative positions are 13 apart. Landing a pair on one of them
						// splits a joint token that already exists; anywhere else the pair becomes
						// joint. The token is marked with its relative position.
						if(rpos == 8 || rpos == 21 || rpos == 34 || rpos == 47)
						{ // when reaching 8, 21, 34, 47
							int j=0;
							foreach( GameObject eachUnit in custom[pindex])
							{
								if(unitScript.JointToken>0)
								{
									eachUnit.GetComponent<UnitCS>().JointToken = 0;
									eachUnit.GetComponent<UnitCS>().SetSmallSize(j++);
								}
								else {
									eachUnit.GetComponent<UnitCS>().JointToken = rpos;
									eachUnit.GetComponent<UnitCS>().SetNormalSize();
								}
							}
						}
						else {
							
							foreach( GameObject eachUnit in custom[pindex])
							{
								eachUnit.GetComponent<UnitCS>().JointToken = rpos;
								eachUnit.GetComponent<UnitCS>().SetNormalSize();
							}
						}
					}
					else if( custom[pindex].Count > 2)
						{
							Debug.Log("iregal moved for master mode");
						}
				}
			}
			else 
			{
				if(GameInfo.gBetMode == GameInfo.BetMode.MasterMode)
				{
					// A joint token catches every catchable enemy token on the square. A single
					// token skips enemy tokens that are joint.
					if( unitScript.JointToken > 0) 
					{
						foreach( GameObject eachUnit in custom[pindex])
						{
							
							if(eachUnit.GetComponent<UnitCS>().bCanBeCatched)
							{
								CatchUnit(eachUnit.GetComponent<UnitCS>().GetPlayerIDofUnit(),eachUnit.GetComponent<UnitCS>().uID);
							}
						}
					}
					else {

						foreach( GameObject eachUnit in custom[pindex])
						{
							if( eachUnit.GetComponent<UnitCS>().JointToken > 0){ continue;}

							if(eachUnit.GetComponent<UnitCS>().bCanBeCatched){
							CatchUnit(eachUnit.GetComponent<UnitCS>().GetPlayerIDofUnit(),eachUnit.GetComponent<UnitCS>().uID);

							}
						}
					}
				} // end of check if master mode
				else if(GameInfo.gBetMode == GameInfo.BetMode.classicMode)
				{		// Classic Mode

					// Classic mode catches only when exactly one enemy token is on the square, so
					// two of the same colour block a catch.
					if( custom[pindex].Count == 1)				// catch other player's unit
					{
						GameObject eachUnit = (GameObject)custom[pindex][0];
						if(eachUnit.GetComponent<UnitCS>().bCanBeCatched)
						{
							CatchUnit(eachUnit.GetComponent<UnitCS>().GetPlayerIDofUnit(),eachUnit.GetComponent<UnitCS>().uID);
						}
					}
				}
				else {					// Advanced mode
					foreach( GameObject eachUnit in custom[pindex])
					{
						if(eachUnit.GetComponent<UnitCS>().bCanBeCatched)
						{
							CatchUnit(eachUnit.GetComponent<UnitCS>().GetPlayerIDofUnit(),eachUnit.GetComponent<UnitCS>().uID);
						}
					}
				}
			}
		}
	}

	public IEnumerator waitThenStartOver(float time){
		yield return new WaitForSeconds (time);
		Debug.Log ("starting over");
		isTriggeredNext = true;
		StartMyTurn ();
	}

	/// <summary>
	/// when one player is coming over other pleyer, gone
	/// </summary> update
	public void CatchUnit(int pid, int uid)
	{
		bCatchOtherPlayer = true;
		// In bot games both sides run locally, so the caught token is reset here directly instead
		// of over the network.
		if (GameInfo.isAgainstBot) {
			//sets every player to be able to go home
			bCanGoHome [MyPlayerID] = true;

			//initiates the unit variables for the unit being kicked to defaults
			players [pid].units [uid].InitUnit ();

			Debug.Log ("kick1");

			// When the bot catches, it gets another turn after a delay. justKicking stops
			// StartMyTurn's turn sound from overlapping the catch sound.
			if (players [MyPlayerID].isBot) {
				StartCoroutine (waitThenStartOver (Random.Range (2.5f, 3)));
				//sets quick fix for footstep sounds
				justKicking = true;

			}
			return;
		}//end of isagainst bot check


		// global RACE MODE
		if (PUNRaceManager.instance && !GameInfo.isAgainstBot) {
			
			//sets every player to be able to go home
			bCanGoHome [GameInfo.MyPlayerID] = true;
			//All joined players will receive the info that someone was killed.
			//Thus, every player, comparing their GameInfo.MyPlayerID to the info;
			//will decide whether the player has been killed.
			PUNRaceManager.instance.sendCatchInfo(pid, uid);
			Debug.Log ("kick2");
		} else {
			bCanGoHome [MyPlayerID] = true;
			players[pid].units[uid].InitUnit();
			Debug.Log("kick3");
		}
	}

	/// <summary>
	/// Checks whether we can go for master mode
	/// </summary>
	/// <returns><c>true</c>, if unit for master mode was caned, <c>false</c> otherwise.</returns>
	/// <param name="currentUnitObj">Current unit object.</param>
	/// <param name="step">Step.</param>
	public bool CanMoveUnitForMasterMode( GameObject currentUnitObj, int step)
	{
		// check the game mode
		if(GameInfo.gBetMode != GameInfo.BetMode.MasterMode)
		{
			return true;
		}

		bool ret = true;
		// if it is master mode
		Player player = currentUnitObj.transform.parent.GetComponent<Player>();
		UnitCS unitScript = currentUnitObj.GetComponent<UnitCS>();
		int pid = player.PlayerID;
		int rpos = player.currentPosOfUnit[unitScript.uID];
		int posIndex = GetGlobalPos( pid, rpos);
		
		// check board
		if( posIndex == -1)		// home
			return true;
		
		// check the range from current to current+step
		for( int i=1; i<= step; i++)
		{
			// On the main track the squares wrap from 51 to 0; on a home run they go on in its own
			// lists, which end below GUnitsInfo.Length.
			int pos = posIndex < 52 ? (posIndex + i) % 52 : posIndex + i;
			// A joint token may land on its final square even if a joint token is there; passing
			// over any joint token is blocked.
			if( i == step && unitScript.JointToken > 0)  
			{	// in case of My Joint token, return true
				return true;
			}
			foreach( GameObject unit in GUnitsInfo[pos])
			{
				if( unit.GetComponent<UnitCS>().JointToken >0)
				{
					return false;
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// updatre the benchmark array to check the current player is catching other or not
	/// </summary>
	/// <param name="unitObj">Current unit object.</param>
	/// <param name="bRemove">If set to <c>true</c> b remove.</param>
	public void UpdateUnitFromArray( GameObject unitObj, bool bRemove)
	{
		Player player = unitObj.transform.parent.GetComponent<Player>();
		UnitCS unitScript = unitObj.GetComponent<UnitCS>();
		int pid = player.PlayerID;
		int rpos = player.currentPosOfUnit[unitScript.uID];
		int posIndex = GetGlobalPos( pid, rpos);

		// The size is reset before the list changes; UpdateBoard later shrinks the tokens again if
		// the square is shared.
		unitObj.GetComponent<UnitCS>().SetNormalSize();

		if( posIndex == -1)		// home
			return;

		if( bRemove)
		{
			GUnitsInfo[posIndex].Remove(unitObj);
		}
		else 
		{
			GUnitsInfo[posIndex].Add(unitObj);
		}
	}

	/**
	 * 	Converts a player's relative position into a global board position.
	 * 	Positions 0-51 are the shared main route; positions from 52 on are the home runs,
	 * 	six for each player.
	 */
	private int GetGlobalPos( int pid, int uidpos)
	{
		if(uidpos >= 52)
			return 52 + (uidpos-51) + 6*pid;

		int pos = 0;
		if( pid == 0)
		{
			pos = uidpos;
		}
		else if( pid == 1)
		{
			// Each seat's start is offset by 13 squares on the shared track. For example, player 1
			// at relative 20 is at (20+39)%52 = 7.
			pos = (uidpos + 39) % 52;
		}
		else if( pid == 2)
		{
			pos = (uidpos + 26) % 52;
		}
		else if( pid == 3)
		{
			pos = (uidpos + 13) % 52;
		}
		else{ pos = -1; }

		return pos;
	}
#endregion 
	
	// on click dice, called by unity3d	
	public void OnClickDice()
	{
		// Guards against a second roll while a roll is running or units are moving.
		if( status != Status.MyTurn || GameInfo.movingUnit)
			return;

		// start rolling
		PlayerUI[MyPlayerID].GetComponent<PlayerUI>().Roll();
		AudioController.SharedInstance ().PlayDiceRollSound ();
	}

	// global _ DISCONNECTED PLAYER
	public void DisconnectedPlayer(int dpid)
	{
		PlayerUI [dpid].GetComponent<PlayerUI> ().SetPlayerName ("Left");
	}


	//clearing on click dice.
	#region ---------------- on click dice ------------------

	public void ClearMyTurn()
	{
		// when game finished
		//if all units at 58 position, player is finished.
		if (players [MyPlayerID].Finished4Units () && (GameInfo.gBetMode == GameInfo.BetMode.classicMode || GameInfo.gBetMode == GameInfo.BetMode.MasterMode)) {

		} else if (players [MyPlayerID].FinishUnits () >= 1 && GameInfo.gBetMode == GameInfo.BetMode.QuickMode) {
			//if quick mode
		}
		for (int i = 0; i < RolledNumbers.Length; i++) {	// reset MultiDice value to -1 (null state)
			RolledNumbers [i] = -1;
		}
		RolledSize = 0;

		status = Status.None;			// unfinished turn

		MovedSize = 0;					// unfinished moving

		selectedUnit = -1;

		// reset UI
		for (int i = 0; i < PlayerUI.Length; i++) {
			PlayerUI [i].GetComponent<PlayerUI> ().InitPlayerUI ();
		}
	}

	// starting my turn
	public void StartMyTurn ()
	{

		
		if(!justKicking){
			AudioController.SharedInstance().PlayMyTurnSound();
		}


		justKicking = false;

		Debug.Log ("network player id: " + GameInfo.MyPlayerID);
		Debug.Log ("turn of seat: " + MyPlayerID);

		for( int i=0; i< RolledNumbers.Length; i++){		// reset MultiDice value to -1 (null state)
			RolledNumbers[i] = -1;
		}
		RolledSize = 0;

		bCatchOtherPlayer = false;				// catching other player

		status = Status.MyTurn;				// my Turn, waiting for rolling dice

		MovedSize = 0;						// initial state on MoveSize
		
		selectedUnit = -1;


		// reset UI
		for( int i=0; i<PlayerUI.Length; i++)
		{
			PlayerUI[i].GetComponent<PlayerUI>().InitPlayerUI();
		}


		if (GameInfo.isAgainstBot) {
			Debug.Log ("player " + players [MyPlayerID].name + " turn");
			if (players [MyPlayerID].isBot) {
				StartCoroutine (waitThenDice (Random.Range (1, 3)));
								
			}
		}
	}

	// waits, then rolls the dice
	public IEnumerator waitThenDice(float time){
		yield return new WaitForSeconds (time);
		OnClickDice ();
	}

	// finished one dice
	public void FinishedRollDice( int num)
	{
		if( num == 6)
		{
			// RolledSize is 2 when two sixes are already stored, so this is the third 6. That roll
			// is dropped and the turn passes.
			if( RolledSize == 2)			// if third number is 6, the it is next turn
			{
				NextTurn();

				return;
			}

			// A 6 grants another roll, so a bot rolls again by itself after a delay.
			if(players[MyPlayerID].isBot){
			StartCoroutine(waitThenDice(Random.Range( 1, 3)));
			}



			RolledNumbers[RolledSize++] = num;

		}
		else 
		{
			// set RolledNumbers
			RolledNumbers[RolledSize++] = num;

			// my turn, but waiting for the moving units
			status = Status.WaitingMultiDice;
			// Moving starts only after a non-6 roll, with every stored roll offered together.
			players[MyPlayerID].ActionMove(RolledNumbers, RolledSize);

		}

		// networking things...
		if( GameInfo.gGameMode != GameInfo.GameMode.classicOfflineMode && !GameInfo.isAgainstBot)
		{
			PUNRaceManager.instance.SendRollInfo( num);
		}
	}
	#endregion

	#region---------- networkin function with photon -------
	// unit moving finished
	// global MOVING STARTED
	public void MovingStarted(int uid, int num)
	{
		// networking things...
		if( GameInfo.gGameMode != GameInfo.GameMode.classicOfflineMode)
		{
			PUNRaceManager.instance.SendMoveUnitInfo( uid, num, players[MyPlayerID].units[uid].bEnteringHome);
		}
	}

	// global REMOTE CATCH
	public void RemoteCatchPerfom (int catchpid, int catchedpid, int uid)
	{
		// allow the other player tp go home 
		bCanGoHome [catchpid] = true;
		players [catchedpid].units [uid].InitUnit ();
		

	}
	#endregion 

	// global
	// init the values for another dice trial
	public void FinishedMove( int uid, int num)
	{
		// remove one key in rollednumber array
		int pid = 0;
		// Online, the local seat is 0; offline and bot games move the turn holder's seat.
		if (GameInfo.gGameMode == GameInfo.GameMode.classicOfflineMode || GameInfo.isAgainstBot) {
			pid = MyPlayerID;
		}
		// Removes only the first slot equal to the steps used. Two equal rolls leave the second in
		// place.
		for(int i = 0; i < RolledSize; i++)
		{
			if( RolledNumbers[i] == players[pid].NeedRemoveSteps)
			{
				RolledNumbers[i] = -1;
				break;
			}
		}

		int remaining = 0;
		// A single pass moves the remaining rolls left into the gap. For example, [-1,5,-1]
		// becomes [5,-1,-1] and the count becomes 1.
		for( int i=1; i<RolledSize; i++)
		{
			if( RolledNumbers[i-1] == -1 && RolledNumbers[i] > 0) 
			{
				RolledNumbers[i-1] = RolledNumbers[i];
				RolledNumbers[i] = -1;
			}
		}

		for( int i=0; i<RolledSize; i++)
		{
			if(RolledNumbers[i] > 0){
				remaining++;
			}
		}
		RolledSize = remaining;

		PlayerUI [pid].GetComponent<PlayerUI> ().SetUnitImages (RolledNumbers, RolledSize);

		// if catch players unit, move again
		if( bCatchOtherPlayer)
		{
			status = Status.MyTurn;
		}
	}

	// set player names global
	public void SetPlayerNameInUI(int pid, string name)
	{
		PlayerUI [pid].GetComponent<PlayerUI> ().SetPlayerName(name);
	}

	/// <summary>
	/// Start next turn
	/// </summary>
	public void NextTurn()
	{
		isTriggeredNext = false;
		status = Status.FinishedTurn;
		players[MyPlayerID].TurnOffFlashing();

		// check whether his player catch other's unit
		if( bCatchOtherPlayer)
		{
			status = Status.MyTurn;			// turn again
			bCatchOtherPlayer = false;
			return;
		}
		

		// clear my turn
		ClearMyTurn();
		int nextPID = MyPlayerID;
		int numPlayers = 2;
		if (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode) {
			numPlayers = 4;
		}
		if (GameInfo.gGameMode == GameInfo.GameMode.classicOfflineMode) {
			numPlayers = GameInfo.OfflinePlayers;
		}

		if (GameInfo.gGameMode != GameInfo.GameMode.classicOfflineMode) {
			
				// The network order uses GameInfo.MyPlayerID, the local seat, and not the
				// turn-holder field.
				nextPID = ( GameInfo.MyPlayerID + 1) % numPlayers;
		} else {						// in case for classic
			if (GameInfo.OfflinePlayers == 2) {
				// Seats 0 and 2 swap: 2-0=2 and 2-2=0.
				nextPID = 2 - MyPlayerID;
			} else {
				nextPID = (MyPlayerID + 1) % numPlayers;
			}
		}

		// offline mode
		if (GameInfo.gGameMode == GameInfo.GameMode.classicOfflineMode) {
			
				MyPlayerID = nextPID;
	
			StartMyTurn ();
		}

		// network mode
		if( GameInfo.gGameMode != GameInfo.GameMode.classicOfflineMode && !GameInfo.isAgainstBot)
		{
			PUNRaceManager.instance.SendTurnStart( nextPID);
			AudioController.SharedInstance ().PlayOppTurn ();

		}

		if (GameInfo.gGameMode == GameInfo.GameMode.PvPMode && GameInfo.isAgainstBot) {

			Debug.Log("next player is " + nextPID);

			//changing whos turn it is
			//0--2 2-- 0
			if(MyPlayerID == 0) {nextPID = 2;}
			if(MyPlayerID == 2) {nextPID = 0;}

			//setting next player
			MyPlayerID = nextPID;


			StartMyTurn();


		}

		//Changing whos turn it is for 4 player game 
		if (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode && GameInfo.isAgainstBot) {

			Debug.Log("next player is " + nextPID);

			//changing whos turn it is
			//0 -- 1, 1 -- 2, 2--3, 3 -- 0
			if(MyPlayerID == 0) {nextPID = 1;}
			if(MyPlayerID == 1) {nextPID = 2;}
			if(MyPlayerID == 2) {nextPID = 3;}
			if(MyPlayerID == 3) {nextPID = 0;}

			//setting next player
			MyPlayerID = nextPID;


			StartMyTurn();


		}
		
	}

	// global GAME OVER
	public void GameOver()
	{
		// Started by name so the 1-second delay is passed as the coroutine's argument.
		StartCoroutine ("ShowGameOver", 1.0f);
	}

	IEnumerator ShowGameOver(float dt)
	{
		yield return new WaitForSeconds (dt);
		if (GameInfo.gGameMode == GameInfo.GameMode.classicOfflineMode) {
			if (MyPlayerID == 0)
				GameOverManager.WinnerName = "Player1";
			else
				GameOverManager.WinnerName = "Player" + (GameInfo.OfflinePlayers == 2 ? 2 : MyPlayerID + 1);
			Application.LoadLevel ("GameOver");

		}

		else if(GameInfo.isAgainstBot){
			if(MyPlayerID == 0)
				GameOverManager.WinnerName = players[0].name;
			else 
				GameOverManager.WinnerName = players[MyPlayerID].name;

			//grabbing the GameObject with the PlayerUI component for the current winner and getting their user name
            GameOverManager.WinnerName = PlayerUI[MyPlayerID].GetComponent<PlayerUI>().GetPlayerName();
			
			Application.LoadLevel("GameOver");
		}
		else {
			PUNRaceManager.instance.SendGameOver ((int)PhotonNetwork.player.customProperties ["playerid"]);
		}
	}
	

	#region ---------------------on click move ----------------------------
	public void TouchedMultiDice( int uid, int num)
	{
		players [MyPlayerID].ActionTouchedMultiDice (uid, num);
	}

	public void SelectedUnit (int uid)
	{
		
		players [MyPlayerID].ActionTouchedUnit (uid);
	}
	#endregion 

	void Update () {
	
	}

	#region --------------------remote move -----------------------

	
	// remote move unit
	public void RemoteMoveUnit (int pid, int uid, int step, bool enteringhome)
	{
		players [pid].MoveUnit (uid, step, enteringhome, false);
	}

	//remote rolling dice
	public void RemoteShowRoll(int pid, int value)
	{
	
		PlayerUI [pid].GetComponent<PlayerUI> ().ShowInactiveRoll (value);
		AudioController.SharedInstance ().PlayDiceRollSound ();
	}

	// remote start turn
	public void RemoteStartTurn(int pid)
	{
		if (GameInfo.MyPlayerID == pid) {
			StartMyTurn ();
		
		}
	}
	#endregion



	//triggers a delay on the start turn time 
	public void triggerStartOver(){
		Debug.Log ("triggering start");
		StartCoroutine (waitThenStartOver (Random.Range (1.5f, 2.5f)));
	}

	public void triggerDice(){
		Debug.Log ("triggering dice");
		StartCoroutine (waitThenDice (Random.Range (1.5f, 2.5f)));
	}

	#region ----------------- remote emoji -------------------
	// global 
	public void RemoteShowEmodi( int pid, int eid)
	{
		PlayerUI [pid].GetComponent<PlayerUI> ().ShowEmodi (eid);
	}
	#endregion
	
	//button listener for the quit button
	public void OnClickBackButton(){
		Application.LoadLevel("SelectMode");
	}

    //LOADING bot names for opponents Player UI 
    private void loadBotName()
    {
    	// The asset is loaded twice, once to check it exists and once to use it. On failure the
    	// list stays empty.
    	if(!Resources.Load("BotNames", typeof(TextAsset)))
            {
            Debug.Log("Names not found! Please add a .txt file named 'BotNames' with a list of names to /Resources folder.");
            return;
            }

         int count = 0;
 
         opponentNames = (TextAsset)Resources.Load("BotNames", typeof(TextAsset)); //referring to the database of names
         nameReader = new StringReader (opponentNames.text);
 
         //going through the text file and reading it into the array
         string line = nameReader.ReadLine();
         while(line != null)
         {
             count++;
             // This keeps lines already in the list from being added twice if the method runs
             // again. Blank lines are kept as names.
             if(opponentNamesList.Count < count)
             {
                 opponentNamesList.Add(line);
             }
             line = nameReader.ReadLine();
         }
    }
}
