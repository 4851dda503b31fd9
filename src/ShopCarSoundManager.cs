using UnityEngine;

/// <summary>
/// Plays the shop car sound every frame while sound is on.
/// </summary>
public class ShopCarSoundManager : MonoBehaviour {
	
	public AudioClip ShopCarSound;


	
	public void Start () {
       
    }

    void Update () {
        if (PlayerPrefs.GetInt ("SOUND", 0) == 1) {
            GetComponent<AudioSource> ().PlayOneShot (ShopCarSound);
        }
    }

    
}
