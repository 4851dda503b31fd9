using UnityEngine;

/// <summary>
/// Leads a new player through lanes, boost and slow motion with one help object each; the stage
/// is kept in PlayerPrefs "Tutorial".
/// </summary>
public class TutorialManager : MonoBehaviour {

	public PlayerCar_AI player;
	public GameObject LaneHelp, UpHelp, DownHelp;

	void Update () {
		// Stage 0 keeps input locked after the start lock, so the lane help opens the lane swipes.
		if (PlayerPrefs.GetInt ("Tutorial", 0) == 0 && player.myHM.enabled && !LaneHelp.activeSelf) {
			LaneHelp.SetActive (true);
			PlayerCar_AI.horTouch = false;
		}
	}

	public void ShowUpHelp () {
		PlayerPrefs.SetInt ("Tutorial", 2);
		LaneHelp.SetActive (false);
		UpHelp.SetActive (true);
		player.touchLockUp = false;
	}

	public void MovingUp () {
		PlayerPrefs.SetInt ("Tutorial", 3);
		UpHelp.SetActive (false);
		DownHelp.SetActive (true);
	}

	public void FinishTutorial () {
		PlayerPrefs.SetInt ("Tutorial", 4);
		DownHelp.SetActive (false);
	}
}
