using UnityEngine;

/// <summary>
/// What the menus chose for the game being played, read by every scene, and the player's coins and
/// diamonds kept in PlayerPrefs.
/// </summary>
public static class GameInfo {

	public enum GameMode { classicOfflineMode, PvPMode, Player4Mode, Practice }

	public enum BetMode { classicMode, QuickMode, MasterMode, GeneralMode }

	public static GameMode gGameMode = GameMode.classicOfflineMode;
	public static BetMode gBetMode = BetMode.classicMode;
	public static int gBetAmount;

	public static int OfflinePlayers = 2;
	public static string[] PlayerOfflineNames = { "Player1", "Player2", "Player3", "Player4" };
	public static bool isAgainstBot;

	public static int MyPlayerID;				// this client's network player id
	public static int roomCreatorPlayerId;

	public static bool movingUnit;				// a token is walking

	public static int CoinAmount {
		get { return PlayerPrefs.GetInt ("Coins"); }
	}

	// a negative amount takes coins
	public static void UpdateCoins (int amount) {
		PlayerPrefs.SetInt ("Coins", CoinAmount + amount);
	}

	public static void UpdateDiamond (int amount) {
		PlayerPrefs.SetInt ("Diamonds", PlayerPrefs.GetInt ("Diamonds") + amount);
	}

	public static string GetPlayerName () {
		return PlayerPrefs.GetString ("PlayerName", "Player");
	}

	public static int MyRandomInt (int max) {
		return Random.Range (0, max);
	}
}
