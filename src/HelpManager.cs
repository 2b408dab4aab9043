/*
 * Shows help for one game mode at a time. Every panel in Modes is hidden and faded, then only the
 * chosen one is shown: first SelectedMode on start, later the mode whose button was clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour {

	public GameObject[] Modes;

	public static int SelectedMode = 0;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < Modes.Length; i++) {
			SetHelpMode (i, false);
		}
		SetHelpMode (SelectedMode, true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetHelpMode(int mode, bool visible)
	{
		// hide text
		Transform p_child = Modes[mode].transform.GetChild(1);
		Transform d_child = Modes[mode].transform.GetChild(2);


		p_child.GetComponent<Text>().enabled = visible;
		d_child.GetComponent<Text>().enabled = visible;

		Color fadedColor = new Color (255f, 255f, 255f, 0.2f);
		Color shownColor = new Color (255f, 255f, 255f, 255f);
		Modes [mode].GetComponent<Image> ().color = visible ? shownColor : fadedColor;

	}



	/// <summary>
	/// The buttons map classic to index 0, quick to 1 and master to 2, so Modes has to be ordered
	/// that way.
	/// </summary>
	public void OnClickClassic()
	{
		AudioController.SharedInstance ().PlayButtonSound ();
		for (int i = 0; i < Modes.Length; i++) {
			SetHelpMode (i, false);
		}
		SetHelpMode (0, true);
	}

	public void OnClickMasterMode()
	{
		AudioController.SharedInstance ().PlayButtonSound ();
		for (int i = 0; i < Modes.Length; i++) {
			SetHelpMode (i, false);
		}
		SetHelpMode (2, true);
	}

	public void OnClickQuickMode()
	{
		AudioController.SharedInstance ().PlayButtonSound ();
		for (int i = 0; i < Modes.Length; i++) {
			SetHelpMode (i, false);
		}
		SetHelpMode (1, true);
	}


}
