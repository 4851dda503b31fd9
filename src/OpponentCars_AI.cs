/*
 * Moves an opponent group along its hoMove path and controls when its child cars show. Until
 * currentPoint equals startingPoint, it hides the cars chosen by insideCarAre and runs the mover
 * at shiftingSpeed. On arrival it shows them and slows to minSpeed. When the static
 * TakePosition.atMyPosition is true, it sets maxSpeed and disables itself.
 */
using UnityEngine;

public class OpponentCars_AI : MonoBehaviour
{
    public static float maxSpeed = 25.0f;
    public static float minSpeed = 5.0f;
    public static float shiftingSpeed = 200.0f;
    public hoMove myHomove;
    public GameObject myCar_1;
    public GameObject myCar_2;
    public GameObject myCar_3;
    public int startingPoint;
    bool positioned;
    /// <summary>
    /// The value 1, 2 or 3 shows myCar_1, then myCar_1 and myCar_2, then all three. Any other value
    /// leaves all of them untouched.
    /// </summary>
    public int insideCarAre = 2;
    bool onlyOnce;
    bool onceAgain;
    float time ;

    void Awake()
    {
        myHomove.speed = maxSpeed;
        myHomove = gameObject.GetComponent<hoMove>();
    }
	// Use this for initialization
	void Start ()
	{
        if (insideCarAre == 1)
        {
            myCar_1.SetActive(false);
        }
        else if(insideCarAre == 2)
        {
            myCar_1.SetActive(false);
            myCar_2.SetActive(false);
        }
        else if (insideCarAre == 3)
        {
            myCar_1.SetActive(false);
            myCar_2.SetActive(false);
            myCar_3.SetActive(false);
        }
        // Every instance clears this shared static in Start, so no group begins already released.
        TakePosition.atMyPosition = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(!positioned)
        {
            if (myHomove.currentPoint.Equals(startingPoint))
            {
                if (insideCarAre == 1)
                {
                    myCar_1.SetActive(true);
                }
                else if (insideCarAre == 2)
                {
                    myCar_1.SetActive(true);
                    myCar_2.SetActive(true);
                }
                else if (insideCarAre == 3)
                {
                    myCar_1.SetActive(true);
                    myCar_2.SetActive(true);
                    myCar_3.SetActive(true);
                }
                // onlyOnce and positioned stop both branches for good, so the cars are never
                // hidden again after arrival.
                onlyOnce = true;
                positioned = true;
            }
            else if (!myHomove.currentPoint.Equals(startingPoint) && !onlyOnce)
            {
                myHomove.ChangeSpeed(shiftingSpeed);
                if (insideCarAre == 1)
                {
                    myCar_1.SetActive(false);
                }
                else if (insideCarAre == 2)
                {
                    myCar_1.SetActive(false);
                    myCar_2.SetActive(false);
                }
                else if (insideCarAre == 3)
                {
                    myCar_1.SetActive(false);
                    myCar_2.SetActive(false);
                    myCar_3.SetActive(false);
                }
            }
        }
         // This check runs even before arrival, so a group that is still moving jumps straight to
         // maxSpeed and stops updating.
         if(TakePosition.atMyPosition)
         {
             myHomove.ChangeSpeed(maxSpeed);
             enabled = false;
         }
         else if(positioned && !onceAgain)
        {
             enabled = true;
             // onceAgain makes the drop to minSpeed happen once, on the frame of arrival.
             onceAgain = true;
            myHomove.ChangeSpeed(minSpeed);
         }

	}
}
