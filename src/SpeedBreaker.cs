using UnityEngine;

/// <summary>
/// Has no behaviour; it can serve as a marker component in the scene.
/// </summary>
public class SpeedBreaker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
