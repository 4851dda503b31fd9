/*
 * Hides its GameObject timer seconds after each enable, and disabling it first cancels the pending
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetFalseMe : MonoBehaviour {
    public float timer = 3;
    void OnEnable() {        
		Invoke("SetFalse", timer);
	}

	void OnDisable() {
		CancelInvoke("SetFalse");
	}

	void Start () {
		
	}

	void Update () {

	}

	void SetFalse() {
		gameObject.SetActive (false);
	}


}
