/*
 * Runs the result screen. On start it plays a sound and, if the stored winner name equals the
 * local player's name, credits coins and win counters saved to PlayerPrefs. It then counts one
 * more game played and shows an interstitial ad. Each frame it rewrites the winner and coin labels
 * from static state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverManager : MonoBehaviour {

	public static string WinnerName;

	public UILabel winner;
	public UILabel Coins;

	// Use this for initialization
	void Start () {
		AudioController.SharedInstance ().PlayPingSound ();

		// Save Score
		if( WinnerName == GameInfo.GetPlayerName())
		{
			// Outside offline play a win pays twice the bet, and pays it again unless in
			// four-player mode: with a bet of 10, a two-player win adds 20 and then 20 more, while
			// a four-player win adds 20.
			if (GameInfo.gGameMode != GameInfo.GameMode.classicOfflineMode) {
				GameInfo.UpdateCoins (GameInfo.gBetAmount * 2);
				if (GameInfo.gGameMode != GameInfo.GameMode.Player4Mode) {
					GameInfo.UpdateCoins (GameInfo.gBetAmount * 2);
				}
			}
			if (GameInfo.gGameMode == GameInfo.GameMode.Player4Mode) {
				ProfileManager._Wins4++; 
				PlayerPrefs.SetInt ("4Wins", ProfileManager._Wins4);
			}
			if (GameInfo.gGameMode == GameInfo.GameMode.PvPMode) {
				ProfileManager._Wins1vs1++;
				PlayerPrefs.SetInt ("2Wins", ProfileManager._Wins1vs1);

			}
				ProfileManager._GamesWon++;
				PlayerPrefs.SetInt("GameWon", ProfileManager._GamesWon);
		}
		// every game over counts as a game played, won or lost
		ProfileManager._totalGameplaying++;
		PlayerPrefs.SetInt("TotalPlaying", ProfileManager._totalGameplaying);

		AdsSettings.showInterstitialCombination ();
	}
	
	// Update is called once per frame
	void Update () {
		winner.text = "Win: " + WinnerName;
		Coins.text = GameInfo.CoinAmount.ToString ();
	}

	public void OnClickHomeButton()
	{
		Application.LoadLevel ("SelectMode");

	}
}
