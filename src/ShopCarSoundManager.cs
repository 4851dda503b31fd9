using UnityEngine;

/// <summary>
/// Keeps the shop car sound playing, one copy at a time, while sound is on.
/// </summary>
public class ShopCarSoundManager : MonoBehaviour {
	
	public AudioClip ShopCarSound;


	
	public void Start () {
       
    }

    void Update () {
        if (PlayerPrefs.GetInt ("SOUND", 0) == 1 && !GetComponent<AudioSource> ().isPlaying) {
            GetComponent<AudioSource> ().clip = ShopCarSound;
            GetComponent<AudioSource> ().Play ();
        }
    }

    
}
