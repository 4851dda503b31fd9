using UnityEngine;

public class OnPlayerPass : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Schedules this object to be switched back on 5 seconds after any disable.
    /// </summary>
    void OnDisable()
    {
        Invoke("SetMeActive", 5);
    }
    void SetMeActive()
    {
        gameObject.SetActive(true);

    }
}
