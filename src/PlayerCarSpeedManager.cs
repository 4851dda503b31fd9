/*
 * Sets the player car's speed every frame through hoMove.ChangeSpeed and shows it on CarSpeedText.
 * The car gains speedIncrement per frame up to maxSpeed. It loses 0.3 per frame while
 * conditionalBreak is set, and speedDeccrement per frame inside five waypoint stretches, down to
 * minSpeed. Each speedBreakPoint array holds an inclusive start and end waypoint index, so each
 * needs at least two elements. The steps are per frame, not scaled by deltaTime, so a higher frame
 * rate changes speed faster.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCarSpeedManager : MonoBehaviour {
    public float maxSpeed = 100;
    public float minSpeed = 5;
    public float speedIncrement = 0.1f;
    public float speedDeccrement = 0.2f;
    public hoMove playerCar;
    public int[] speedBreakPointA;
    public int[] speedBreakPointB;
    public int[] speedBreakPointC;
    public int[] speedBreakPointD;
    public int[] speedBreakPointE;
    public Text CarSpeedText;
    bool carBreak;
    [HideInInspector]
    public bool conditionalBreak;


    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        
         // The cast drops the fraction, so a speed of 37.9 shows as "37 Mph".
         CarSpeedText.text = "" + (int)playerCar.speed + " Mph";

        // The check comes before the add, so speed can pass maxSpeed by up to one step: 99.95 plus
        // 0.1 gives 100.05.
        if (playerCar.speed < maxSpeed && !carBreak && !conditionalBreak)
        {

            playerCar.speed += speedIncrement;
            playerCar.ChangeSpeed(playerCar.speed);

        }
        // Because acceleration is blocked while conditionalBreak is set, this slowdown never
        // fights it. Speed can still end up to 0.3 below minSpeed.
        if (playerCar.speed > minSpeed && conditionalBreak)
        {
            playerCar.speed -= 0.3f;
            playerCar.ChangeSpeed(playerCar.speed);


        }
        // Stretches are tested in order A to E and the first match wins. carBreak stays set until
        // the car is outside all of them, so speed holds near minSpeed for the rest of the
        // stretch.
        if (playerCar.currentPoint >= speedBreakPointA[0] && playerCar.currentPoint <= speedBreakPointA[1])

        {

            // At or below minSpeed no braking happens and carBreak keeps its value, so
            // acceleration stays off while the car is inside the stretch.
            if (playerCar.speed > minSpeed)
            {
                carBreak = true;
                playerCar.speed -= speedDeccrement;
                playerCar.ChangeSpeed(playerCar.speed);

            }
        }


        else if (playerCar.currentPoint >= speedBreakPointB[0] && playerCar.currentPoint <= speedBreakPointB[1])
        {

            if (playerCar.speed > minSpeed)
            {
                carBreak = true;
                playerCar.speed -= speedDeccrement;
                playerCar.ChangeSpeed(playerCar.speed);

            }


        }
        else if (playerCar.currentPoint >= speedBreakPointC[0] && playerCar.currentPoint <= speedBreakPointC[1])
        {

            if (playerCar.speed > minSpeed)
            {
                carBreak = true;
                playerCar.speed -= speedDeccrement;
                playerCar.ChangeSpeed(playerCar.speed);


            }
        }
        else if (playerCar.currentPoint >= speedBreakPointD[0] && playerCar.currentPoint <= speedBreakPointD[1])
        {

            if (playerCar.speed > minSpeed)
            {
                carBreak = true;
                playerCar.speed -= speedDeccrement;
                playerCar.ChangeSpeed(playerCar.speed);


            }
        }
        else if (playerCar.currentPoint >= speedBreakPointE[0] && playerCar.currentPoint <= speedBreakPointE[1])
        {
            if (playerCar.speed > minSpeed)
            {
                carBreak = true;
                playerCar.speed -= speedDeccrement;
                playerCar.ChangeSpeed(playerCar.speed);
            }
        }
        else
        {
            carBreak = false;
        }
                

	}
}
