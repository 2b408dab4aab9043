/*
 * Keeps one AudioController on an object made at the first SharedInstance call and kept across
 * scene loads; Awake adds the AudioSource that each Play method fires its clip through as a
 * one-shot, so overlapping sounds don't cut each other off.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds. The one instance is made when first asked for and kept across scenes.
/// </summary>
public class AudioController : MonoBehaviour {

	static AudioController instance;

	AudioSource source;
	AudioClip diceRoll = new AudioClip { name = "DiceRoll" };
	AudioClip myTurn = new AudioClip { name = "MyTurn" };
	AudioClip oppTurn = new AudioClip { name = "OppTurn" };
	AudioClip ping = new AudioClip { name = "Ping" };
	AudioClip button = new AudioClip { name = "Button" };

	public static AudioController SharedInstance () {
		// A destroyed instance also tests false here, so a new object is made.
		if (!instance) {
			GameObject go = new GameObject ("AudioController");
			DontDestroyOnLoad (go);
			instance = go.AddComponent<AudioController> ();
		}
		return instance;
	}

	void Awake () {
		source = gameObject.AddComponent<AudioSource> ();
	}

	public void PlayDiceRollSound () {
		source.PlayOneShot (diceRoll);
	}

	public void PlayMyTurnSound () {
		source.PlayOneShot (myTurn);
	}

	public void PlayOppTurn () {
		source.PlayOneShot (oppTurn);
	}

	public void PlayPingSound () {
		source.PlayOneShot (ping);
	}

	public void PlayButtonSound () {
		source.PlayOneShot (button);
	}
}
