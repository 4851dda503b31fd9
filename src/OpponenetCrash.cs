/*
 * Puts an opponent car into a lane and plays a random hit animation when IamCrash is called, then
 * restores it three seconds later. Start shifts the car's local x by an offset chosen from
 * setLine, records the resulting pose, and sets one lane flag. IamCrash hides the "OPShadow"
 * child, pauses the looping sound, and plays a left, middle or right hit clip that matches that
 * flag. Reposition, run by Invoke, undoes all of this. The sound plays only when the SOUND
 * preference is 1.
 */
using UnityEngine;

public class OpponenetCrash : MonoBehaviour
{
    public float setLine = 0;
    float setLinePos =0;
    public Animation hitAnim;
    bool carInLeftLine;
    bool carInMidLine;
    bool carInRightLine;
    bool playMeOnce = false;
    public hoMove playerMover;
    public AudioSource source;

    Vector3 myInitialPos;
    Quaternion myInitialRot;
 
    void Awake()
    {

    }
    void Start()
    {
        // The shadow child is zeroed so it sits directly under the car's origin.
        transform.FindChild("OPShadow").localPosition = new Vector3(0, 0,0);
        source = GetComponent<AudioSource>();
        myInitialRot = transform.localRotation;
        if (PlayerPrefs.GetInt("SOUND", 0) == 1)
        {
            source.mute = false;
            source.playOnAwake = true;
            source.loop = true;

        }
        else
        {
            source.mute = true;
            source.playOnAwake = false;
        }
        source.volume = 0.5f;
        // setLine 1 gives +3.8 and 0 gives 0. Any other value, such as 2 or -1, gives -3.8.
        if (setLine == 1)
        {
            setLinePos = 3.8f;
        }
        else if (setLine == 0)
        {
            setLinePos = 0;
        }
        else
        {
            setLinePos = -3.8f;
        }

        Vector3 temp = transform.localPosition;
        temp.x += setLinePos;
        transform.localPosition = temp;
        // The position is recorded after the lane offset, so Reposition returns the car to its
        // lane rather than its scene position.
        myInitialPos = transform.localPosition;

        if (setLinePos == 0)
        {
            carInMidLine = true;
        }
        else if (setLinePos > 0)
        {
            carInRightLine = true;
        }
        else if (setLinePos < 0)
        {
            carInLeftLine = true;
        }

        hitAnim = gameObject.GetComponent<Animation>();
      
       
    }
    public void IamCrash()
    {
        transform.FindChild("OPShadow").gameObject.SetActive(false);
        // The animation rate follows the player's speed: speed 100 plays the clip at 2x and speed
        // 25 plays it at 0.5x.
        float hitAnimSpeed = playerMover.speed / 50;
        // Further calls before Reposition do nothing, so one hit plays only one animation and
        // schedules only one Reposition.
        if (!playMeOnce)
        {
            source.Pause();
            // The integer Random.Range excludes its upper bound, so num is only 1 or 2 and each
            // lane picks between two clips.
            int num = Random.Range(1, 3);
            playMeOnce = true;
            if (carInMidLine)
            {
                switch (num)
                {
                    case (1):
                        hitAnim.Play("CarHit_Mid");
                        hitAnim["CarHit_Mid"].speed = hitAnimSpeed;
                        break;
                    case (2):
                        hitAnim.Play("CarHit_Mid 1");
                        hitAnim["CarHit_Mid 1"].speed = hitAnimSpeed;
                        break;
                }
            }
            else if (carInRightLine)
            {
                switch (num)
                {
                    case (1):
                        hitAnim.Play("CarHit_Right");
                        hitAnim["CarHit_Right"].speed = hitAnimSpeed;
                        break;
                    case (2):
                        hitAnim.Play("CarHit_Right 1");
                        hitAnim["CarHit_Right 1"].speed = hitAnimSpeed;
                        break;
                }
            }
            else if (carInLeftLine)
            {
                switch (num)
                {
                    case (1):
                        hitAnim.Play("CarHit_Left");
                        hitAnim["CarHit_Left"].speed = hitAnimSpeed;
                        break;
                    case (2):
                        hitAnim.Play("CarHit_Left 1");
                        hitAnim["CarHit_Left 1"].speed = hitAnimSpeed;
                        break;
                }
            }
            
            Invoke("Reposition", 3);
        }
    }
    /// <summary>
    /// Clears playMeOnce so the next hit can play, then puts the car back in its lane at the local
    /// pose Start gave it.
    /// </summary>
    void Reposition()
    { 
        transform.FindChild("OPShadow").gameObject.SetActive(true);
        source.Play();
        playMeOnce = false;
        GetComponent<BoxCollider>().enabled = true;
        transform.localPosition = myInitialPos;
        transform.localRotation = myInitialRot;
    }
}
