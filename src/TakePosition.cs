using UnityEngine;

/// <summary>
/// A trigger that lets the opponents race once the player has passed it.
/// </summary>
public class TakePosition : MonoBehaviour {

	public static bool atMyPosition;

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Player") {
			atMyPosition = true;
		}
	}
}
