using UnityEngine;

/// <summary>
/// Loads a StartApp ad at start and on Back lets the SDK handle it first, quitting only if it did
/// not.
/// </summary>
public class StartAppBackPlugin : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        StartApp.StartAppWrapper.loadAd();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)){
			bool intercepted = StartApp.StartAppWrapper.onBackPressed(name);
			if(!intercepted) {
				exit();	
			}
		}
	}
	
	private void exit(){
		Application.Quit();
	}
}
