using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One token, a child of its Player. It walks the squares that Player.MoveUnit hands it, keeps
/// GameManager's board lists up to date and, after its owner's own move, ends the game or lets the
/// turn go on.
/// </summary>
public class UnitCS : MonoBehaviour {

	public int uID;							// index in Player.units
	public int JointToken = 0;				// 0, or the relative square where a Master-mode pair joined
	public bool bCanBeCatched = false;
	public bool bEnteringHome = false;
	public bool Finished = false;
	public bool inBase = true;

	public Text Message;					// bubble offering the steps to choose from
	int[] offeredSteps = { -1, -1, -1 };

	Vector3 basePosition;
	Vector3 squarePosition;

	Player player {
		get { return transform.parent.GetComponent<Player> (); }
	}

	void Awake () {
		basePosition = transform.position;
		squarePosition = basePosition;
	}

	public int GetPlayerIDofUnit () {
		return player.PlayerID;
	}

	public void StartMove (Transform[] path, bool jointslave) {
		StartCoroutine (ieMove (path, jointslave));
	}

	IEnumerator ieMove (Transform[] path, bool jointslave) {
		GameManager gm = GameManager.Instance;
		// a move of another client's player is only replayed here
		bool ownMove = player.PlayerID == gm.MyPlayerID;
		gm.UpdateUnitFromArray (gameObject, true);
		if (ownMove) {
			gm.MovingStarted (uID, path.Length);
		}

		GameInfo.movingUnit = true;
		foreach (Transform square in path) {
			yield return new WaitForSeconds (0.05f);
			squarePosition = square.position;
			transform.position = squarePosition;
		}
		// a joint partner walks beside the lead and arrives in the same frame
		if (!jointslave) {
			yield return null;
		}
		GameInfo.movingUnit = false;

		player.UpdateUnitInfo (uID, path.Length);
		int pos = player.currentPosOfUnit [uID];
		Finished = pos >= 57;
		// safe: base, the home run, the start squares 0, 13, 26, 39 and the stars 8, 21, 34, 47
		bCanBeCatched = pos < 52 && pos % 13 != 0 && pos % 13 != 8;
		// home is off the board: tokens there neither pair up nor block
		if (!Finished) {
			gm.UpdateUnitFromArray (gameObject, false);
		}
		gm.UpdateBoard (gameObject);

		if (ownMove && !jointslave) {
			if (player.Finished4Units () || (GameInfo.gBetMode == GameInfo.BetMode.QuickMode && player.FinishUnits () >= 1)) {
				gm.GameOver ();
			} else {
				gm.FinishedMove (uID, path.Length);
				player.RefreshStep ();
			}
		}
	}

	// caught: back to its base spot
	public void InitUnit () {
		squarePosition = basePosition;
		GameManager.Instance.UpdateUnitFromArray (gameObject, true);	// also sets the normal size
		JointToken = 0;
		bEnteringHome = false;
		Finished = false;
		inBase = true;
		bCanBeCatched = false;
		player.InitedUnit (uID);
	}

	public void SetNormalSize () {
		transform.localScale = Vector3.one;
		transform.position = squarePosition;
	}

	// sharing a square with others: smaller, the i-th one offset
	public void SetSmallSize (int i) {
		transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		transform.position = squarePosition + new Vector3 (0.2f * i, 0f, 0f);
	}

	public void ShowMessage (int a, int b, int c) {
		offeredSteps = new int[] { a, b, c };
		Message.text = "move " + a + (b > 0 ? " or " + b : "") + (c > 0 ? " or " + c : "");
		Message.enabled = true;
	}

	public void DisableMessage () {
		Message.enabled = false;
	}

	// a tap on one of the steps in the bubble
	public void OnClickStep (int step) {
		if (Clickable () && Message.enabled && step > 0 && System.Array.IndexOf (offeredSteps, step) >= 0) {
			GameManager.Instance.TouchedMultiDice (uID, step);
		}
	}

	void OnMouseDown () {
		if (Clickable ()) {
			GameManager.Instance.SelectedUnit (uID);
		}
	}

	// only a token this roll offers to the turn holder, while a move is awaited and none walks
	bool Clickable () {
		GameManager gm = GameManager.Instance;
		return player.PlayerID == gm.MyPlayerID && gm.status == GameManager.Status.WaitingMultiDice
			&& !GameInfo.movingUnit && player.flashedUnitIDList.Contains (uID);
	}
}
