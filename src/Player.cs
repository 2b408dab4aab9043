/*
 * Controls one Ludo player's four units: it stores their board positions, chooses which units may
 * move for the current dice values, and drives either a human touch or a bot choice into an
 * animated move. In currentPosOfUnit, -1 means in base, 0 to 51 are squares on the shared loop
 * (wrapping at 52), 52 and up are the home column, and 57 or more counts as finished. GameManager
 * hands the dice values to ActionMove. ActionMove highlights the units that can move, moves a unit
 * at once when only one can, or starts a bot coroutine that selects through GameManager. A touch
 * then reaches ActionTouchedUnit or ActionTouchedMultiDice, which call RegisterMoveUnit and
 * MoveUnit. RefreshStep removes the used dice value and feeds the remaining ones back into
 * ActionMove after a short delay, and this repeats until no values are left and NextTurn is
 * called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour {
	public int PlayerID;	
	public PlayerUI _playerUI;
	
	public UnitCS[] units;
	public RouteCS route;
	public bool isBot = false;

	GameManager gameManager;

	/// <summary>
	/// Four entries, one per unit, created by InitPlayer; every method here indexes it as 0 to 3.
	/// </summary>
	public int[] currentPosOfUnit;
	/// <summary>
	/// Holds up to five dice values still to be used; only the first stepssize entries are valid,
	/// and -1 marks a value already spent.
	/// </summary>
	int[] steps;
	int stepssize;

	int performedSteps = -1;
    /// <summary>
    /// The dice value RefreshStep must strike from steps, recorded by RegisterMoveUnit; it is -1
    /// until a move is registered.
    /// </summary>
    public int NeedRemoveSteps = -1;
    /// <summary>
    /// Index of the last moved unit; RefreshStep does nothing while it is outside 0 to 3.
    /// </summary>
    int performedUnit = -1;

	/// <summary>
	/// Units in flashedUnitIDList that are already in the home column, rebuilt by each multi-value
	/// ActionMove.
	/// </summary>
	public List<int> flashedUnitEnteringHomeList = new List<int>();

	public bool bKilledOppoToken = false;

    /// <summary>
    /// uIDs of the units currently highlighted as movable; they are cleared by ActionMove, the bot
    /// coroutines and TurnOffFlashing.
    /// </summary>
    public List<int> flashedUnitIDList = new List<int>();
	// Use this for initialization
	void Awake () {
		steps = new int[5];
		stepssize = 0;
		// Needs a scene object named GameManager that has a GameManager component; Find returns
		// null otherwise, and the GetComponent call then fails.
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager>();
		Debug.Log("game manager: " + gameManager);
	}

	void Start() {
		InitPlayer ();
	}

	/// <summary>
	/// Counts the units at position 57 or beyond, for example positions {57, 57, 30, -1} give 2.
	/// </summary>
	public int FinishUnits() {
		int count = 0;
		for (int i = 0; i < 4; i++) {
			if (currentPosOfUnit[i] >= 57) {
				count++;//When a character finished counts for score count
			}
		}
		return count;
	}

	/// <summary>
	/// True only when all four units are at 57 or beyond; a single unit below 57, including one in
	/// base at -1, gives false.
	/// </summary>
	public bool Finished4Units() {
		for (int i = 0; i < 4; i++) {
			if (currentPosOfUnit[i] < 57) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Position arithmetic only; the animation is done by MoveUnit. In the home column the old
	/// position is bumped by one, 51 is pushed to 52, and one is removed again at 52 or above
	/// before steps is added; e.g. 50 with 3 steps gives 51, 52, 51 and then 54. On the loop each
	/// step wraps at 52, so 50 with 4 steps gives 51, 0, 1, 2.
	/// </summary>
	public void UpdateUnitInfo(int uid, int steps) {
		if (units [uid].bEnteringHome) {
			currentPosOfUnit[uid] = currentPosOfUnit[uid] + 1;
			if (currentPosOfUnit [uid] == 51) {
				currentPosOfUnit [uid] = 52;
			}
			if (currentPosOfUnit[uid] >= 52) {
				currentPosOfUnit[uid] = currentPosOfUnit[uid] - 1;
			}
			currentPosOfUnit[uid] = currentPosOfUnit[uid] + steps;
		} else {
			for (int i=1; i<=steps; i++) {
				currentPosOfUnit[uid]++;
				if (currentPosOfUnit[uid] >= 52) {
					currentPosOfUnit[uid] = currentPosOfUnit[uid] - 52;
				}
			}
		}
	}

	//To set game to next player
	public void RefreshStep() {
		// Guards against a call before any move has been registered, while performedUnit is still
		// -1.
		if (performedUnit <= -1 || performedUnit >= currentPosOfUnit.Length) {
			Debug.Log ("performunit is out of range: " + performedUnit);
			return;
		}

		// Only the first matching value is struck out, so with two sixes rolled one six stays
		// available.
		for (int i = 0; i < stepssize; i++) {
			if (steps [i] == NeedRemoveSteps) {
				steps [i] = -1;
				break;
			}
		}
		TurnOffFlashing ();
		StartCoroutine (ieRefreshSteps (0.1f)); //Delay removing of step in step board above dice
	}

	/// <summary>
	/// Packs the values that are still valid to the front, e.g. steps {-1, 6, 3} with stepssize 3
	/// gives temp {6, 3, -1, -1, -1} and a count of 2, which ActionMove uses as the new step list;
	/// with a count of 0, ActionMove ends the turn.
	/// </summary>
	private IEnumerator ieRefreshSteps(float dt) {
		yield return new WaitForSeconds (dt);
		int[] temp = new int[5];
		for (int i=0; i<temp.Length; i++) {
			temp[i] = -1;
		}
		int VALIDCOUNT = 0;
		for (int i=0; i<stepssize; i++) {
			if (steps[i] != -1) {
				temp[VALIDCOUNT++] = steps[i];
			}
		}
		ActionMove (temp, VALIDCOUNT);
	}

	/// <summary>
	/// rolledNum is the dice value to strike out later and stepNum is how many squares to move;
	/// they differ only for joint tokens and for leaving base.
	/// </summary>
	private void RegisterMoveUnit(int uid, int rolledNum, int stepNum) {
		if (units[uid].JointToken > 0) {
			Debug.Log("Joint tocken encountered");
			if (GameInfo.gBetMode != GameInfo.BetMode.MasterMode) {
				Debug.LogError("has joint token in not master mode");
				return;
			}

			if (rolledNum % 2 > 0) {
				Debug.LogError ("Canmove fun not returned legal value");
				return;
			}

			// A six with one step is the leave-base move from ActionTouchedUnit and keeps its
			// single step; any other even roll moves a joint token half the value, e.g. 4 gives 2.
			if (rolledNum == 6 && stepNum == 1) {
				stepNum = 1;
			}
			else {
				stepNum = rolledNum / 2;
			}
		}
		HighlightableObject ho = units[uid].GetComponentInChildren<HighlightableObject>();
		ho.FlashingOff(); // off flashing light for selected unit.

		performedSteps = stepNum; // in "Moveunit()"
		NeedRemoveSteps = rolledNum; // in "RefreshStep"
		performedUnit = uid; // in "RefreshStep"

        // Decided from the position before the move, since MoveUnit reads currentPosOfUnit as the
        // starting square.
        bool enter = CanEnterHome(uid, rolledNum);
		MoveUnit (uid, stepNum, enter);

		// Only the first other unit with the same JointToken value moves too, as a slave, using
		// the entry decision computed for uid; the loop returns right after it.
		if (units[uid].JointToken > 0) {
			for (int i=0; i<4; i++) {

				if (i != uid) {
					if (units[i].JointToken == units[uid].JointToken) {
						MoveUnit(i, stepNum, CanEnterHome(uid, rolledNum), true);
						Debug.Log ("Joint Token moved: " + i + " & " + uid);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// A joint token needs master mode and an even roll, and then moves half the roll. Units in
	/// base (-1) are always rejected here; leaving base is handled through the six check in
	/// ActionMove and the touch path. In the home column, a move may not pass 57: at 54, a 4 would
	/// reach 58 and is refused. GameManager has the last say for master-mode rules.
	/// </summary>
	bool CanMoveUnit(int uid, int rolledNum) {
		int stepNum = rolledNum;
		if (units[uid].JointToken > 0) {
			if (GameInfo.gBetMode != GameInfo.BetMode.MasterMode) {
				Debug.LogError("has joint token in not master mode");
				return false;
            }
            if (rolledNum % 2 > 0) { //Odd number
				return false;
            }
			stepNum = rolledNum / 2;
		}

		if (currentPosOfUnit[uid] == -1) {
			return false;
		}

		if (currentPosOfUnit[uid] >= 52) {
			if (currentPosOfUnit[uid] + stepNum > 57) {
				return false;
			}
		}

        if (!GameManager.Instance.CanMoveUnitForMasterMode(units[uid].gameObject, stepNum)) {
			return false;
		}
        
		return true;
	}

	/// <summary>
	/// Uses the same joint-token halving as CanMoveUnit. A move enters home when the unit is at 45
	/// or beyond and would pass square 50, e.g. 48 plus 4 is 52. In quick, master and general modes
	/// this also needs GameManager's bCanGoHome flag for this player; any other mode enters without
	/// that flag.
	/// </summary>
	bool CanEnterHome(int uid, int rolledNum) {
		int stepNum = rolledNum;
		if (units[uid].JointToken > 0) {
			if (GameInfo.gBetMode != GameInfo.BetMode.MasterMode) {
				Debug.LogError("has joint token in not master mode");
				return false;
			}

			if (rolledNum % 2 > 0) { //Odd number
				return false;
			}
			
			stepNum = rolledNum / 2;
		}

		if (currentPosOfUnit [uid] + stepNum > 50 && currentPosOfUnit [uid] >= 45) {
			// don't need to control 52 index because "currentPosOfUnit[uid] + stepNum > 50" (ex. 45+5 > 50)
			if (GameInfo.gBetMode == GameInfo.BetMode.QuickMode) {
				if (!GameManager.Instance.bCanGoHome[PlayerID]) {
					return false;
				}
			}

			if (GameInfo.gBetMode == GameInfo.BetMode.MasterMode) {
                if (!GameManager.Instance.bCanGoHome[PlayerID]) {
					return false;
				}
			}

			if (GameInfo.gBetMode == GameInfo.BetMode.GeneralMode) {
				if (!GameManager.Instance.bCanGoHome[PlayerID]) {
					return false;
				}
			}
			return true;
		}
		return false;
	}


	/// <summary>
	/// The lists are cleared before the selection is handed to GameManager after the random delay.
	/// </summary>
	IEnumerator waitThenSelectUnit(float time, int uID) {
		yield return new WaitForSeconds (time);
        flashedUnitIDList.Clear();
        flashedUnitEnteringHomeList.Clear();
        Debug.Log("bot moving unit" + uID + " player " + PlayerID);
		GameManager.Instance.SelectedUnit(uID);
    }

	/// <summary>
	/// Does nothing if a unit is already moving when the delay ends. Otherwise, if the proposed
	/// value cannot move the unit, the stored values are tried in order until one can, e.g. with 5
	/// refused and steps {5, 2}, 2 is used; if none can, the last stored value is sent.
	/// </summary>
	IEnumerator waitThenSelectMultiDice(float time, int uID , int number) {
		yield return new WaitForSeconds (time);

        flashedUnitIDList.Clear();
        flashedUnitEnteringHomeList.Clear();
		if (!GameInfo.movingUnit) {
			for (int j = 0; j < stepssize && !CanMoveUnit(uID, number); j++) number = steps[j];
			GameManager.Instance.TouchedMultiDice(uID, number);	

		}
    }

	// Available steps
	public void ActionMove(int[] _steps, int _stepSize) {
		flashedUnitIDList.Clear();
		flashedUnitEnteringHomeList.Clear();
		// set steps
		stepssize = _stepSize;
		// Copies into the fixed five-slot steps array, so _stepSize above five would overrun it.
		for (int i=0; i<_stepSize; i++) {
			steps[i] = _steps[i];
		}
		int VALID = 0;
		int tempuID = -1;
		// With no values left, the turn passes at once.
		if (stepssize == 0) {
			GameManager.Instance.NextTurn();
			return;


		} else if (stepssize == 1) {
			// Single-value case: only units that CanMoveUnit accepts are highlighted, so units in
			// base are never offered here.
			for (int i=0; i<4; i++) {
				if (CanMoveUnit(i, steps[0])) {
					HighlightableObject ho = units[i].GetComponentInChildren<HighlightableObject>();
					if (ho != null) {
						ho.FlashingOn(2.0f); //Flashing dice
						ho.On(Color.red);

					}
					VALID++;
					tempuID = i;

                    // Finished units can still be counted in VALID but are not added to the
                    // selectable list.
                    if (!units[i].Finished) {
                        flashedUnitIDList.Add(units[i].uID);
                    }


                }
			}
            foreach (int uid in flashedUnitIDList)
            {
                Debug.Log("available unit to be moved : " + uid);
            }

            if (VALID == 0) {
				GameManager.Instance.NextTurn();
				return;
			} else if (VALID == 1) {
                RegisterMoveUnit (tempuID, steps[0], steps[0]);

			}
			if (isBot) {
                // A bot with a single listed unit waits for the automatic move above; with more,
                // it picks one at random after 1 to 2.5 seconds.
                if (flashedUnitIDList.Count == 1)
                {
                    Debug.Log("skipping touch");
                }
                else
                {
                    StartCoroutine(waitThenSelectUnit(UnityEngine.Random.Range(1f, 2.5f), flashedUnitIDList[UnityEngine.Random.Range(0, flashedUnitIDList.Count)]));
                }
            }
            

		} else {
			// Check if 6 is exist
			bool bExist6 = false;
			// Any six among the values lets units in base (-1) count as movable in the loop below.
			for (int i=0; i<stepssize; i++) {
				if (steps[i] == 6) {
					bExist6 = true;
				}
			}
            
            for (int i=0; i<4; i++) {
				bool bPossible = false;
				for (int j=0; j<stepssize; j++) {
					if (CanMoveUnit(i, steps[j])) {
						bPossible = true;
                    }
				}
				if (currentPosOfUnit[i] == -1 && bExist6) {
					bPossible = true;
                }

				if (bPossible) {
					HighlightableObject ho = units[i].GetComponentInChildren<HighlightableObject>();
					if (ho != null) {
						ho.FlashingOn(2.0f);
						ho.On(Color.red);
					}
					VALID++;
					tempuID = i;

                    if (!units[i].Finished) {
                        flashedUnitIDList.Add(units[i].uID);
                    }
				}
			}
            foreach (int uid in flashedUnitIDList) {
                Debug.Log("available unit to be moved : " + uid);
            }


            if (VALID == 0) {
				GameManager.Instance.NextTurn();
				return;
			}

            // Default bot choice: a random highlighted unit.
            int autoselect = flashedUnitIDList[UnityEngine.Random.Range(0, flashedUnitIDList.Count)];
            Debug.Log("random is " +autoselect);

            foreach (int uid in flashedUnitIDList) {
                if (units[uid].bEnteringHome) {
                    flashedUnitEnteringHomeList.Add(units[uid].uID);
                }
            }

            if (flashedUnitEnteringHomeList.Count > 0) {
                Debug.Log("stepsize is " + stepssize);
				Debug.Log ("AVAILABLE ENTERING HOME UNIT");
				foreach (int number in flashedUnitEnteringHomeList) {
					Debug.Log("unit " + units[number].uID);
				}
                
            }
			int selectedSteptoEnter = 0;
			bool canenterhome = false;
            // Units already in the home column are preferred. selectedSteptoEnter ends on the last
            // value that does not pass 57, e.g. at 53 with {6, 3}, 59 is refused and 56 is kept,
            // so index 1 is used. This assumes a unit's uID equals its index in units.
            if (flashedUnitEnteringHomeList.Count > 0) {
                autoselect = flashedUnitEnteringHomeList[UnityEngine.Random.Range(0, flashedUnitEnteringHomeList.Count)];
                autoselect = units[autoselect].uID;
                Debug.Log("selected unit to enter is : " + units[autoselect].uID);
                for (int j = 0; j < stepssize; j++) {
					Debug.Log("checking stepsize is " + j + ", stepnumber is " + steps[j] + " with " + currentPosOfUnit[autoselect]);
                    if (steps[j] + currentPosOfUnit[autoselect] <= 57)
                    {
                        selectedSteptoEnter = j;
                        canenterhome = true;
                        Debug.Log("taken step is " + steps[j]);
                    }
                }
				
			}

			// Bot play with several values only, and only while no unit is moving. The four
			// branches below are the same apart from the index: a unit in base is selected
			// directly, and any other unit is sent with the home-entry value when one fits, or
			// else with a random value that waitThenSelectMultiDice may still replace.
			if (isBot && _stepSize > 1) {
                if (flashedUnitIDList.Count == 1)
                {
                    Debug.Log("keep moving");
                }
                Debug.Log("oops");
                if (!GameInfo.movingUnit) {
                    if (autoselect == 0) { 
                        Debug.Log("TOKEN IS 0");
					    if (units [0].inBase) {
                            Debug.Log("unit");
                            StartCoroutine (waitThenSelectUnit (UnityEngine.Random.Range (1f, 2.5f), units [0].uID));
					    } else {
                            Debug.Log("multidice");
                            if (canenterhome)
                            {
                                Debug.Log("start entering home");
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    autoselect,
				                    steps[selectedSteptoEnter]));

                            }
                            else
                            {
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    units[autoselect].uID,
				                    steps[UnityEngine.Random.Range(0, stepssize)]));

                            }


                        }
                    
                    }
                    if (autoselect == 1) {
                        Debug.Log("TOKEN IS 1");
                        if (units [1].inBase) {
                            Debug.Log("unit");
                            StartCoroutine (waitThenSelectUnit (UnityEngine.Random.Range (1f, 2.5f), units [1].uID));
					    } else {
                            Debug.Log("multidice");

                            if (canenterhome)
                            {
                                Debug.Log("start entering home");
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    autoselect,
                                    steps[selectedSteptoEnter]));

                            }
                            else
                            {
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    units[autoselect].uID,
                                    steps[UnityEngine.Random.Range(0, stepssize)]));

                            }

                        }
                    }
                    if (autoselect == 2) {
                        Debug.Log("TOKEN IS 2");
                        if (units [2].inBase) {
                            Debug.Log("unit");
                            StartCoroutine (waitThenSelectUnit (UnityEngine.Random.Range (1f, 2.5f), units [2].uID));
					    } else {
                            Debug.Log("multidice");
                            if (canenterhome)
                            {
                                Debug.Log("start entering home");
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    autoselect,
                                    steps[selectedSteptoEnter]));

                            }
                            else
                            {
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    units[autoselect].uID,
                                    steps[UnityEngine.Random.Range(0, stepssize)]));

                            }

                        }
                    }
                    if (autoselect == 3) {
                        Debug.Log("TOKEN IS 3");
                        if (units [3].inBase) {
                            Debug.Log("unit");
                            StartCoroutine (waitThenSelectUnit (UnityEngine.Random.Range (1f, 2.5f), units [3].uID));
					    } else {
                            Debug.Log("multidice");
                            if (canenterhome)
                            {
                                Debug.Log("start entering home");
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    autoselect,
                                    steps[selectedSteptoEnter]));

                            }
                            else
                            {
                                StartCoroutine(waitThenSelectMultiDice(UnityEngine.Random.Range(1f, 2f),
                                    units[autoselect].uID,
                                    steps[UnityEngine.Random.Range(0, stepssize)]));

                            }

                        }
                    }
                }


            }

		}
	}

	/// <summary>
	/// Called when a unit is touched. A unit in base is moved out with a roll of 6 and one step,
	/// which lands it on route square 0. Otherwise the values this unit can use are gathered: none
	/// is logged as an error, one moves at once, and more open the unit's choice bubble with the
	/// first three (unused slots are -1).
	/// </summary>
	public void ActionTouchedUnit(int uid) {
		units [uid].inBase = false;
		int[] temp = new int[4];
		int VALIDCOUNT = 0;
		for (int i=0; i<4; i++) {
			temp[i] = -1;
		}

		if (currentPosOfUnit[uid] == -1) {
			RegisterMoveUnit(uid, 6, 1);
			return;
		}

		for (int i=0; i<stepssize; i++) {
			if (CanMoveUnit(uid, steps[i])) {
				temp[VALIDCOUNT++] = steps[i];
			}
		}
		
		if (VALIDCOUNT == 0) {
			Debug.Log ("this unit flashed error = " + uid);
			return;
		} else if (VALIDCOUNT == 1) {
			RegisterMoveUnit(uid, temp[0], temp[0]);
		} else {
			Debug.Log ("temp 0 is " + temp[0]);
			Debug.Log ("temp 1 is " + temp[1]);
			Debug.Log ("temp 2 is " + temp[2]);
			units[uid].ShowMessage(temp[0], temp[1], temp[2]);
		}
	}

	/// <summary>
	/// Applies the value picked from the choice bubble; the value is used both as the roll to
	/// strike out and as the step count.
	/// </summary>
	public void ActionTouchedMultiDice(int uid, int step) {

		units [uid].DisableMessage();
		units [uid].inBase = false;
		RegisterMoveUnit (uid, step, step);
	}

	/// <summary>
	/// Clears highlighting, choice bubbles and flashing on every unit, so the board shows no
	/// selectable units until the next ActionMove.
	/// </summary>
	public void TurnOffFlashing() {
		flashedUnitIDList.Clear();
		for (int i = 0; i < units.Length; ++i) {
			units[i].DisableMessage();
			HighlightableObject ho = units[i].GetComponentInChildren<HighlightableObject>();
			if (ho != null) {
				ho.FlashingOff();
				
			}
        }
    }

    /// <summary>
    /// Resets all four units to base (-1); Start calls it, so positions are valid only after Start
    /// has run.
    /// </summary>
    public void InitPlayer () {
		bKilledOppoToken = false;

		currentPosOfUnit = new int[4];
		for (int i=0; i<currentPosOfUnit.Length; i++) {
			currentPosOfUnit[i] = -1;
		}
    }

    /// <summary>
    /// Builds the list of route transforms for the unit to walk, one per step, starting from the
    /// square after its stored position; it does not change currentPosOfUnit. When entering home,
    /// squares 51 and 52 both become 52 and counting goes on without wrapping, so 49 with 4 steps
    /// visits 50, 52, 53, 54. Otherwise the index wraps at 52, so 50 with 3 steps visits 51, 0, 1.
    /// </summary>
    public void MoveUnit (int uid, int step, bool enteringHome, bool jointslave = false) {
        Debug.Log("Can Enter: " + enteringHome);
		units [uid].DisableMessage(); //Disable choosing bubble banner
        Transform[] tr = new Transform[step];

		int nextSquare = currentPosOfUnit [uid] + 1;

		for (int i=1; i<=step; i++) {
			if (enteringHome) {
				if (nextSquare == 51 || nextSquare == 52) {
					nextSquare = 52;
					units [uid].bEnteringHome = true;
				}
                tr[i - 1] = route.positions[nextSquare];
				Debug.Log("unit " + units[uid] + ", nextSquare" + nextSquare);

				nextSquare++;
			} else {
				if (nextSquare >= 52) {
					nextSquare -= 52;
				}
                tr[i - 1] = route.positions[nextSquare];
				nextSquare++;
			}
		}
        // jointslave is handed on to the unit so it can tell a partner's move from a leading one.
        units [uid].StartMove (tr, jointslave);

    }

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Puts a single unit back to base (-1), so it again needs a six to be offered in ActionMove.
	/// </summary>
	public void InitedUnit(int uid){
		currentPosOfUnit [uid] = -1;
    }
}
