/*
 * Runs an FMOD engine event for the life of the object. Each LateUpdate maps the path follower's
 * speed to the Rpm and Load parameters. Volume follows the SOUND preference, and PauseEvent
 * silences it without stopping it.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour {
	[FMODUnity.EventRef]
	public string engineSound;
	FMOD.Studio.EventInstance playerEvt;
	FMOD.Studio.ParameterInstance RpmParam;
	FMOD.Studio.ParameterInstance LoadParam;

	public hoMove hm;

	// Use this for initialization
	void Start () {
		hm = GameObject.Find ("GrandParent").GetComponent<hoMove> ();
		playerEvt = FMODUnity.RuntimeManager.CreateInstance (engineSound);		
		playerEvt.getParameter ("Rpm", out RpmParam);
		playerEvt.getParameter ("Load", out LoadParam);
		playerEvt.start ();

		if (PlayerPrefs.GetInt ("SOUND", 0) == 1) {
			playerEvt.setVolume (1);
		} else {
			playerEvt.setVolume (0);
		}
	}

	void LateUpdate() {
		// Speed 0 gives Rpm 1000 and Load -2000, and speed 120 gives Rpm 11000 and Load 0.
		RpmParam.setValue(1000 + 10000 * hm.speed / 120);
		LoadParam.setValue(-2000 + 2000 * hm.speed / 120);
	}

	void OnDestroy() {
		playerEvt.stop (FMOD.Studio.STOP_MODE.IMMEDIATE);
		playerEvt.release ();
	}

	public void PauseEvent() {
		playerEvt.setVolume(0);
	}

	public void PlayEvent() {
		if (PlayerPrefs.GetInt ("SOUND", 0) == 1) {
			playerEvt.setVolume (1);
		} else {
			playerEvt.setVolume (0);
		}
	}
}
