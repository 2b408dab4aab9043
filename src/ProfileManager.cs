using UnityEngine;

/// <summary>
/// The player's game counts, read from PlayerPrefs when first used.
/// </summary>
public static class ProfileManager {
	public static int _Wins4 = PlayerPrefs.GetInt ("4Wins");
	public static int _Wins1vs1 = PlayerPrefs.GetInt ("2Wins");
	public static int _totalGameplaying = PlayerPrefs.GetInt ("TotalPlaying");
	public static int _GamesWon = PlayerPrefs.GetInt ("GameWon");
}
