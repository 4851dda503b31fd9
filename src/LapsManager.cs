/*
 * Counts laps each time an object tagged "Player" enters this trigger, shows the count as
 * "lap/total" on lapText, and plays a lap sound that is muted unless the SOUND preference is 1.
 * Once the count passes totalLaps, it calls the car's LevelCompleteBehaviour, sets crossTheLine,
 * and after five seconds asks GameManager to show the level-complete objects. The static flags are
 * reset in Start and read by other scripts.
 */
using UnityEngine;
using UnityEngine.UI;


public class LapsManager : MonoBehaviour {

    public int totalLaps;
    private int currentLap;
    public Text lapText;
    public GM GameManager;
    public PlayerCar_AI myCarSpeed;
    public AudioSource source;
    public AudioClip lapComplete;
    public static bool crossTheLine;
    public static bool semiFinal;

    void Start()
    {
        currentLap = 0;
        semiFinal = false;
        crossTheLine = false;
        source = GetComponent<AudioSource>();
        lapText.text =""+  currentLap + "/" + totalLaps;
        if(PlayerPrefs.GetInt("SOUND",0) == 1)
        {
            source.mute = false;
        }else
        {
            source.mute = true;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            // The trigger is switched off for five seconds so one pass through the line counts as
            // one lap, not one per touching collider.
            gameObject.GetComponent<Collider>().enabled = false;
            Invoke("ActiveCollider", 5);
            source.PlayOneShot(lapComplete);
            currentLap++;

            // With totalLaps 3, crossings 1 to 3 update the text and the third sets semiFinal. The
            // fourth crossing leaves "3/3" shown and finishes the race.
            if (currentLap <= totalLaps)
            {
                lapText.text = "" + currentLap + "/" + totalLaps;
            }

            if (currentLap == totalLaps)
            {
                semiFinal = true;
            }
            if(currentLap > totalLaps)
            {
                myCarSpeed.LevelCompleteBehaviour();
                crossTheLine = true;
                Invoke("levelComplete", 5.0f);
            }
            else
            {
                // Earlier laps return here, so the prints below run only on the finishing crossing
                // or for other tags.
                return;
            }
            
        }

        print("Current Lap: " + currentLap);
        print("Cross The Line: " + crossTheLine);
    }
    void levelComplete()
    {
        GameManager.ShowLevelCompleteObjects();
    }
    void ActiveCollider()
    {
        gameObject.GetComponent<Collider>().enabled = true;
    }
}
