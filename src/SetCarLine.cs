/*
 * Shifts local x by setLinePos once at Start and marks the lane by its sign: zero is middle,
 * positive is right, negative is left.
 */
using UnityEngine;

public class SetCarLine : MonoBehaviour {

	public float setLinePos;
	public bool carInLeftLine, carInMidLine, carInRightLine;

	void Start() {
		Vector3 pos = transform.localPosition;
		pos.x += setLinePos;
		transform.localPosition = pos;

		if (setLinePos == 0) {
			carInMidLine = true;
		} else if (setLinePos > 0) {
			carInRightLine = true;
		} else if (setLinePos < 0) {
			carInLeftLine = true;
		}
	}

	void Update() {
		
	}

}
