using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One seat's panel: name, photo, dice, the rolls still to use and the emoji shown.
/// </summary>
public class PlayerUI : MonoBehaviour {

	public Text PlayerName;
	public Image Photo;
	public Image Dice;
	public Text Rolls;
	public Text Emodi;

	bool rolling;

	public void SetPlayerName (string name) {
		PlayerName.text = name;
	}

	public string GetPlayerName () {
		return PlayerName.text;
	}

	public void SetPhoto (Sprite sp) {
		Photo.sprite = sp;
	}

	// turns the dice for a moment, then hands the rolled number to GameManager; a tap while it
	// turns is ignored
	public void Roll () {
		if (!rolling) {
			StartCoroutine (ieRoll ());
		}
	}

	IEnumerator ieRoll () {
		rolling = true;
		for (int i = 0; i < 3; i++) {
			Dice.sprite = GameManager.Instance.DiceSprites [i];
			yield return new WaitForSeconds (0.1f);
		}
		int num = Random.Range (1, 7);
		Dice.sprite = GameManager.Instance.DiceSprites [num - 1];
		rolling = false;
		GameManager.Instance.FinishedRollDice (num);
	}

	public void InitPlayerUI () {
		Dice.sprite = null;
		Rolls.text = "";
	}

	// the rolls still to use; -1 is an empty slot
	public void SetUnitImages (int[] numbers, int size) {
		string shown = "";
		for (int i = 0; i < size; i++) {
			if (numbers [i] != -1) {
				shown += numbers [i] + " ";
			}
		}
		Rolls.text = shown.Trim ();
	}

	// another player's roll
	public void ShowInactiveRoll (int value) {
		Dice.sprite = GameManager.Instance.DiceSprites [value - 1];
	}

	public void ShowEmodi (int eid) {
		StartCoroutine (ieShowEmodi (eid));
	}

	IEnumerator ieShowEmodi (int eid) {
		Emodi.text = "emoji " + eid;
		yield return new WaitForSeconds (2f);
		Emodi.text = "";
	}
}
