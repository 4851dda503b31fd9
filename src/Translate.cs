using UnityEngine;

/// <summary>
/// Turns its wheel about its axle each frame while enabled.
/// </summary>
public class Translate : MonoBehaviour {

	public float turnSpeed = 360;

	void Update () {
		transform.Rotate (turnSpeed * Time.deltaTime, 0, 0);
	}
}
