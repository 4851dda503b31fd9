/*
 * Switches on the level-complete or level-failed screen object when asked; nothing here hides them
 * again.
 */
using UnityEngine;

/// <summary>
/// Shows the end-of-level screens.
/// </summary>
public class GM : MonoBehaviour {

	public GameObject LevelCompleteObjects;
	public GameObject LevelFailedObjects;

	public void ShowLevelCompleteObjects () {
		LevelCompleteObjects.SetActive (true);
	}

	public void ShowLevelFailedObjects () {
		LevelFailedObjects.SetActive (true);
	}
}
