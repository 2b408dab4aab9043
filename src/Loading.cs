using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby screen's status line.
/// </summary>
public class Loading : MonoBehaviour {

	public static Loading Instance;

	void Awake () {
		Instance = this;
	}

	public void SetState (string text) {
		GetComponent<Text> ().text = text;
	}
}
