/*
 * Drives the player car through a path follower (myHM). Each frame it steps the follower's speed
 * up or down, and it brakes inside the configured point ranges. It reads arrow keys and one-finger
 * swipes to change lane or to trigger boost and slow motion. It drains a fuel bar by the distance
 * moved and plays low-fuel and low-health warnings. Trigger contacts apply crash damage and
 * collect pickups, with pickup counts kept in PlayerPrefs. The shared flags carBreak,
 * conditionalBreak, overSpeed and the two touch locks gate Update, and NormalBehaviour resets them
 * five seconds after Start and after each boost or slow-motion attempt. Running out of fuel or a
 * crash schedules GameOver five seconds later, while LevelCompleteBehaviour stops the car without
 * scheduling it.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerCar_AI : MonoBehaviour {

    /// <summary>
    /// Counts hits taken. It starts at 1, each opponent hit raises it and health pickups lower it,
    /// so a higher value means worse health.
    /// </summary>
    int healthPoint = 1;
    /// <summary>
    /// Each hit removes 1/maxAllowHit from HealthBarImg. For example, with 5 the bar loses 0.2 per
    /// hit and is at 0 after five hits.
    /// </summary>
    public int maxAllowHit;

	public Animator myAnim;

	public hoMove myHM;

	[HideInInspector]
	public int myLine;

	/// <summary>
	/// Thresholds in screen pixels, each measured on its own axis from where the touch began.
	/// </summary>
	float minSwipeDistX = 50, minSwipeDistY = 50;
	Vector3 startPos;
	/// <summary>
	/// Set after the first swipe action of a touch and cleared when the touch ends, so one touch
	/// fires at most one action.
	/// </summary>
	bool isTouch;

	/// <summary>
	/// While true, lane swipes are ignored. Being static, the flag is shared by every instance.
	/// </summary>
	public static bool horTouch;
	public TutorialManager Tutorial;

	public Image fuelTank, repairImg, HealthBarImg, playerFuelBar;
	public GameObject BoostPlus1Obj, MotionPlus1Obj;
	float distanceTravelled=0f;

	public GM GameManager;

	public GameObject boostObj;
	static bool boosted;
	[HideInInspector]
	public bool touchLockUp, touchLockDown;

	public GameObject slowMotionObj;

	[HideInInspector]
	public bool REFILL;

	/// <summary>
	/// Position at the previous frame, so each frame adds only the distance it moved.
	/// </summary>
	Vector3 lastPosition;

	public GameObject mainCam;

	public AudioSource source;
	public AudioClip crowedCheering;
	public AudioClip cashCollect;
	public AudioClip boostActive, boostCollect, slowActive, slowPickUp;
	public AudioClip fuelCollect;
	public AudioClip fuelPickUp;
	public AudioClip healthCollect;
	public AudioClip lowHealth;
	public AudioClip lowFuel;
	public AudioClip cashPickUp;
	public AudioClip playerCrashed;
	public AudioClip crash_1, crash_2, crash_3, crash_4;

	public Text CarSpeedText;
	float nextWarningTime = 1f, warningInterval = 1f;
	/// <summary>
	/// Holds maxSpeed as set at Start. NormalBehaviour restores maxSpeed to it after a boost has
	/// raised it to 150.
	/// </summary>
	float levelSpeed;

	/// <summary>
	/// Update applies these steps once per frame, without deltaTime.
	/// </summary>
	public float maxSpeed = 100, minSpeed = 20, speedIncrement = 0.1f, speedDeccrement = 0.2f;
	public int[] speedBreakPointA, speedBreakPointB, speedBreakPointC, speedBreakPointD, speedBreakPointE;

	/// <summary>
	/// While true, Update lowers speed toward minSpeed instead of raising it.
	/// </summary>
	bool carBreak;

	/// <summary>
	/// True during a boost. It suppresses the maxSpeed+10 braking and the braking point ranges.
	/// </summary>
	bool overSpeed;

	[HideInInspector]
	public static bool conditionalBreak;

	/// <summary>
	/// onceFuel also blocks refills once fuel has run out. onceHit keeps CrashBehaviour from
	/// running twice.
	/// </summary>
	bool onceFuel, onceHit;

	public GameObject oppCars;

	public GameObject finalCam;

	public Translate frontL, frontR, rearL, rearR;

    public ParticleSystem dust;


	/// <summary>
	/// Each Find must locate its object, or the call chained on it throws. The path follower and
	/// wheel Translate components stay disabled until NormalBehaviour enables them.
	/// </summary>
	void Start () {
        dust = transform.GetComponentInChildren<ParticleSystem>();
		horTouch = true;

		touchLockUp = true;
		touchLockDown = true;

		Invoke("NormalBehaviour", 5);

        finalCam = GameObject.Find("LevelComplete Cam");
        finalCam.SetActive(false);

        frontL = GameObject.Find("PlayerObjects/PlayerCars/L200-FBX/Left Pivot/Left_Front").GetComponent<Translate>();
        frontR = GameObject.Find("PlayerObjects/PlayerCars/L200-FBX/Right Pivot/Right_Front").GetComponent<Translate>();
        rearL = GameObject.Find("PlayerObjects/PlayerCars/L200-FBX/Right_Rear").GetComponent<Translate>();
        rearR = GameObject.Find("PlayerObjects/PlayerCars/L200-FBX/Left_Rear").GetComponent<Translate>();
        frontL.enabled = false;
        frontR.enabled = false;
        rearL.enabled = false;
        rearR.enabled = false;

        oppCars = GameObject.Find("OppnentCars");
        oppCars.SetActive(true);

        myHM = GameObject.Find("GrandParent").GetComponent<hoMove>();
        myHM.enabled = false;

		// Captured before NormalBehaviour or a boost changes maxSpeed.
		levelSpeed = maxSpeed;


		// Keeps Update from accelerating before NormalBehaviour runs.
		carBreak = true;
		conditionalBreak = true;

		source = GetComponent<AudioSource>();

		source.PlayOneShot(crowedCheering);

		mainCam = GameObject.Find("Main Camera");

        myAnim = gameObject.GetComponent<Animator>();

		// A SOUND value of 1 means on. The default of 0 mutes the source.
		if (PlayerPrefs.GetInt("SOUND", 0) == 1) {
			source.mute = false;
		}
		else
		{
			source.mute = true;
		}
	}

	void Update () {

        if (finalCam.activeInHierarchy)
        {
            // While the level-complete camera is showing, no dust is emitted.
            dust.maxParticles = 0;
        }
        else
        {
            dust.maxParticles = (int)myHM.speed;
        }
        
        // The animation runs at normal rate at speed 40, so speed 80 plays it twice as fast.
        myAnim.speed = myHM.speed / 40;
        
		CarSpeedText.text = string.Empty + (int)myHM.speed + " Mph";


		// The two conditions are exclusive on carBreak. For example, braking with minSpeed 40 and
		// a decrement of 0.5 takes speed 41 to 40.5, then to 40.0, and then stops.
		if (myHM.speed < maxSpeed && !carBreak && !conditionalBreak) {
			myHM.speed += speedIncrement;
			myHM.ChangeSpeed (myHM.speed);
		}
		if (myHM.speed > minSpeed && carBreak) {
			myHM.speed -= speedDeccrement;
			myHM.ChangeSpeed (myHM.speed);
		}


		// Outside a boost, the car brakes only above maxSpeed+10. After a boost ends with maxSpeed
		// back at 100, it brakes down to 110, then coasts until speed falls below 100, when
		// acceleration resumes.
		if (overSpeed && !conditionalBreak) {
			carBreak = false;
			print ("I am Boost over speed");
		} else if (!overSpeed && !conditionalBreak){
			if (myHM.speed > maxSpeed + 10) {
				carBreak = true;
			}
			else
			{
				carBreak = false;
			}
		}


		// Each speedBreakPoint array is read as an inclusive [start, end] range of path points and
		// needs at least two entries.
		if (myHM.currentPoint >= speedBreakPointA[0] && myHM.currentPoint <= speedBreakPointA[1] && !overSpeed) {
			// This check runs after the block above, so inside any range it forces braking even
			// when speed is under maxSpeed. It is skipped only while overSpeed is set.
			carBreak = true;
		} else if (myHM.currentPoint >= speedBreakPointB[0] && myHM.currentPoint <= speedBreakPointB[1] && !overSpeed) {
			carBreak = true;
		}else if (myHM.currentPoint >= speedBreakPointC[0] && myHM.currentPoint <= speedBreakPointC[1] && !overSpeed) {
			carBreak = true;
		}else if (myHM.currentPoint >= speedBreakPointD[0] && myHM.currentPoint <= speedBreakPointD[1] && !overSpeed) {
			carBreak = true;
		}else if (myHM.currentPoint >= speedBreakPointE[0] && myHM.currentPoint <= speedBreakPointE[1] && !overSpeed) {
			carBreak = true;
		}
		
		// At path point 590 during the semi-final, the level-complete camera turns on, which also
		// zeroes the dust from the next frame.
		if (myHM.currentPoint.Equals(590) && LapsManager.semiFinal) {
			finalCam.SetActive(true);
		}

		//---------------------------
		//TO TEST IN EDITOR

		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			// Keys call the same handlers as swipes, so the same locks apply to both.
			SwipeRight();
		} else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			SwipeLeft();
		}  else if (Input.GetKeyDown(KeyCode.UpArrow)) {
			SwipeUp();
		} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
			SwipeDown();
		}

		//---------------------------

			#region Joystick
			if (Input.touchCount > 0) {
				// Only the first touch counts, measured from the position stored when it began.
				Touch touch = Input.touches [0];
				switch (touch.phase) {

				case TouchPhase.Began:
					startPos = touch.position;
					break;


				case TouchPhase.Moved:

					// The horizontal test runs first and sets isTouch, so a diagonal swipe past
					// both thresholds triggers only the lane change.
					float SwipeDistanceX = (new Vector3 (touch.position.x, 0, 0) - new Vector3 (startPos.x, 0, 0)).magnitude;
					float SwipeDistanceY = (new Vector3 (0, touch.position.y, 0) - new Vector3 (0, startPos.y, 0)).magnitude;

					if (SwipeDistanceX > minSwipeDistX) {
						float swipeValue = Mathf.Sign (touch.position.x - startPos.x);
						if (swipeValue > 0 && isTouch == false) { //RIGHT SWIPE
							isTouch = true;
												SwipeRight ();
						} else if (swipeValue < 0 && isTouch == false) { //LEFT SWIPE
							isTouch = true;
												SwipeLeft ();
						}
					}

					if (SwipeDistanceY > minSwipeDistY) {
						float swipeValue = Mathf.Sign (touch.position.y - startPos.y);
						if (swipeValue > 0 && isTouch == false) { //UP SWIPE
							isTouch = true;
												SwipeUp ();
						} else if (swipeValue < 0 && isTouch == false) { //DOWN SWIPE
							isTouch = true;
												SwipeDown ();
						}
					}


					break;

				case TouchPhase.Ended:
					isTouch = false;
					break;



				}
			}
		#endregion



		// Both locks are true during a boost or slow motion and below tutorial stage 3, so fuel
		// does not drain then.
		if (!REFILL && !touchLockUp && !touchLockDown) {
			if (playerFuelBar.fillAmount >= 0.000001f) {
					distanceTravelled += Vector3.Distance (transform.position, lastPosition);
					lastPosition = transform.position;
					// Image.fillAmount is clamped to 0..1, so the bar stays full for the first 480
					// units and empties at 2080. For example, 800 units gives 0.8.
					playerFuelBar.fillAmount = (1.3f - (distanceTravelled / 1600));
			} else {
				if (!onceFuel) {
					onceFuel = true;
					FuelEndedBehaviour ();

				}
			}
		} else {
			// Tracking the position here keeps distance covered while draining is off from being
			// counted later.
			lastPosition = transform.position;
			if (REFILL) {
				if (!onceFuel) {
					source.PlayOneShot(fuelPickUp);
					// A refill adds 0.2 (0.5 becomes 0.7), or tops the bar up to 1 when it is
					// above 0.9.
					if (playerFuelBar.fillAmount <= 0.9f) {
						playerFuelBar.fillAmount += 0.2f;
					} else if (playerFuelBar.fillAmount <= 1 && playerFuelBar.fillAmount > 0.9f) {
						playerFuelBar.fillAmount = 1;
					}
					// The distance is brought back to match the refilled bar, so the 1.3 formula
					// goes on from it.
					distanceTravelled = Mathf.Min(distanceTravelled, (1.3f - playerFuelBar.fillAmount) * 1600);
					REFILL = false;
				}
			}
		}

		if (playerFuelBar.fillAmount < 0.3) {
			// Low fuel and low health share nextWarningTime, so together they still play at most one
			// warning per second.
			if (Time.time > nextWarningTime) {                
				nextWarningTime = Time.time + warningInterval;
				source.PlayOneShot(lowFuel, 0.5f);
			}
			fuelTank.gameObject.GetComponent<Animator>().SetInteger("HealthFuel", 1);
		} else {
			fuelTank.gameObject.GetComponent<Animator>().SetInteger("HealthFuel", 0);
		}

		// With maxAllowHit 5, the warning starts at healthPoint 3, which is after the second hit.
		if (healthPoint > maxAllowHit-3) {
			if (Time.time > nextWarningTime) {                
				nextWarningTime = Time.time + warningInterval;
				source.PlayOneShot(lowHealth, 0.5f);
			}
			repairImg.gameObject.GetComponent<Animator> ().SetInteger ("HealthFuel", 1);
		} else {
			repairImg.gameObject.GetComponent<Animator> ().SetInteger ("HealthFuel", 0);
		}
	}

	/// <summary>
	/// Lanes are -1, 0 and 1 and are mirrored to the animator's CarLine value. A swipe toward the
	/// edge from an outer lane does nothing.
	/// </summary>
	void SwipeRight() {
		if (!horTouch) {
			if (myLine == 0) {
				myAnim.SetInteger ("CarLine", 1);

				myLine = 1;
			} else if (myLine == -1) {
				myAnim.SetInteger ("CarLine", 0);

				myLine = 0;
			}
			if (PlayerPrefs.GetInt ("Tutorial", 0) == 0) {
				Tutorial.ShowUpHelp ();
			}
		}
	}

	void SwipeLeft() {
		if (!horTouch) {
			if (myLine == 0) {
				myAnim.SetInteger ("CarLine", -1);

				myLine = -1;
			} else if (myLine == 1) {
				myAnim.SetInteger ("CarLine", 0);

				myLine = 0;
			}
			if (PlayerPrefs.GetInt ("Tutorial", 0) == 0) {
				Tutorial.ShowUpHelp ();
			}
		}
	}

	void SwipeUp(){
			IamBoosted ();
	}

	void SwipeDown() {
            SlowMotion();
	}

	void OnTriggerEnter(Collider obj) {
		if(obj.tag == "Opponent") {
			// The integer Random.Range excludes its upper bound, so one of the four crash clips is
			// picked.
			int rnd =  Random.Range(1,5);

			switch(rnd) {
				case 1:
					source.PlayOneShot(crash_1, 0.5f);
					break;

				case 2:
					source.PlayOneShot(crash_2, 0.5f);
					break;

				case 3:
					source.PlayOneShot(crash_3, 0.5f);
					break;

				case 4:
					source.PlayOneShot(crash_4, 0.5f);
					break;
			}

			// Disabling the opponent's collider keeps it from hitting the player a second time.
			obj.GetComponent<BoxCollider>().enabled = false;
			obj.GetComponent<OpponenetCrash>().IamCrash();
			// Hits taken while either lock is on, such as during a boost or slow motion, cost no
			// health. With maxAllowHit 5, the counter reaches 5 on the fourth hit and the fifth
			// hit triggers the crash.
			if (!touchLockUp && !touchLockDown) {
				HealthBarImg.fillAmount -= 1.0f / maxAllowHit;
				if (healthPoint < maxAllowHit) {
					healthPoint++;
				} else if (healthPoint >= maxAllowHit && !onceHit) {
					source.PlayOneShot(playerCrashed);
					onceHit = true;
						CrashBehaviour();
				}
			}
		}

		//---------------------------------

		else if (obj.tag == "FuelPickUp") {
			source.PlayOneShot(fuelCollect);
			REFILL = true;
			obj.gameObject.SetActive(false);
		}
		else if (obj.tag == "CashPickUp") {			
			// Cash is persisted right away, 10 per pickup.
			PlayerPrefs.SetInt("CURRENT_CASH", PlayerPrefs.GetInt("CURRENT_CASH", 0) + 10);
			source.PlayOneShot(cashCollect);
			obj.gameObject.SetActive(false);
		}
		else if (obj.tag == "HealthPickUp") {
			source.PlayOneShot(healthCollect);
			obj.gameObject.SetActive(false);
			// Below one step from full, a pickup adds one step and lowers the hit count, so with 5
			// a fill of 0.6 becomes 0.8. Otherwise the bar is set full and the count is reset to
			// 1.
			if (HealthBarImg.fillAmount < (1.0f - (1.0f / maxAllowHit))) {
				HealthBarImg.fillAmount += 1.0f / maxAllowHit;
				healthPoint--;
			} else if (HealthBarImg.fillAmount >= (1.0f - (1.0f / maxAllowHit))) {
				HealthBarImg.fillAmount = 1;
				healthPoint = 1;
			}
		} else if (obj.tag == "BoostPickUp") {
			source.PlayOneShot(boostCollect);
			obj.gameObject.SetActive(false);
			BoostPlus1Obj.SetActive(true);            
			// This count is spent by IamBoosted.
			PlayerPrefs.SetInt("Boost_PickUNum", PlayerPrefs.GetInt("Boost_PickUNum", 0) + 1);
		} else if (obj.tag == "MotionPickUp") {
			source.PlayOneShot(slowPickUp);

			obj.gameObject.SetActive(false);
			MotionPlus1Obj.SetActive(true);
			PlayerPrefs.SetInt("Slow_PickUpNum", PlayerPrefs.GetInt("Slow_PickUpNum", 0) + 1);
		}
		else if (obj.tag == "RevivePickUp") {
			obj.gameObject.SetActive (false);
			PlayerPrefs.SetInt ("REVIVE_PICKUP_NUMBERS", PlayerPrefs.GetInt ("REVIVE_PICKUP_NUMBERS", 0) + 1);
		}
	}

	void IamBoosted() {
		// Both inputs are locked for five seconds even when no boost is stored. With one stored,
		// the boost is spent, maxSpeed becomes 150 and acceleration rises to 0.5 per frame until
		// NormalBehaviour.
		if (!touchLockUp && !LapsManager.crossTheLine) {
			touchLockDown = true;
			touchLockUp = true;

			if (PlayerPrefs.GetInt ("Boost_PickUNum") > 0) {
				PlayerPrefs.SetInt ("Boost_PickUNum", PlayerPrefs.GetInt ("Boost_PickUNum") - 1);
				source.PlayOneShot (boostActive);
				maxSpeed = 150;
				speedIncrement = 0.5f;
				overSpeed = true;
				boostObj.SetActive (true);
				if (PlayerPrefs.GetInt ("Tutorial", 0) == 2) {
					Tutorial.MovingUp ();
				}
			}
			Invoke("NormalBehaviour",5);
		}
	}

	void SlowMotion() {
		// A slow-motion pickup halves Time.timeScale. Because Invoke runs on scaled time, the
		// five-second reset then takes ten real seconds.
		if (!touchLockDown && !LapsManager.crossTheLine) {
			touchLockUp = true;
			touchLockDown = true;
			if (PlayerPrefs.GetInt ("Slow_PickUpNum") > 0) {
				source.PlayOneShot (slowActive);
				Time.timeScale = 0.5f;
				slowMotionObj.SetActive (true);
				PlayerPrefs.SetInt ("Slow_PickUpNum", PlayerPrefs.GetInt ("Slow_PickUpNum", 0) - 1);
				if (PlayerPrefs.GetInt ("Tutorial", 0) == 3) {
					Tutorial.FinishTutorial ();
					print ("TF");
				}
			}
			Invoke("NormalBehaviour",5);
		}
	}

	void NormalBehaviour() {
		// Does nothing once the line is crossed, so the end state is kept. Otherwise the input
		// locks follow the tutorial stage: 0 locks everything, 1 allows lanes, 2 adds boost, and 3
		// or higher allows everything.
		if (!LapsManager.crossTheLine) {
			Time.timeScale = 1;

			myHM.enabled = true;
			frontL.enabled = true;
			frontR.enabled = true;
			rearL.enabled = true;
			rearR.enabled = true;

			conditionalBreak = false;
			overSpeed = false;

			carBreak = false;
			// From now on, braking outside the end states never drops below 40.
			minSpeed = 40;

			maxSpeed = levelSpeed;
			speedIncrement = 0.3f;
			speedDeccrement = 0.5f;

			boostObj.SetActive (false);
			slowMotionObj.SetActive (false);

			if (PlayerPrefs.GetInt ("Tutorial", 0) == 0) {
				horTouch = true;
				touchLockUp = true;
				touchLockDown = true;
			} else if (PlayerPrefs.GetInt ("Tutorial", 0) == 1) {
				horTouch = false;
				touchLockUp = true;
				touchLockDown = true;
			} else if (PlayerPrefs.GetInt ("Tutorial", 0) == 2) {
				horTouch = false;
				touchLockUp = false;
				touchLockDown = true;
			} else {
				horTouch = false;
				touchLockUp = false;
				touchLockDown = false;
			}
		}
	}

	/// <summary>
	/// Slows the car to a stop at 0.6 per frame, hides opponents and effects, and locks all input
	/// before GameOver.
	/// </summary>
	void FuelEndedBehaviour () {
		oppCars.SetActive (false);
		boostObj.SetActive (false);
		slowMotionObj.SetActive (false);
		      speedDeccrement = 0.6f;
		minSpeed = 0;
		conditionalBreak = true;
		carBreak = true;
		horTouch = true;
		touchLockDown = true;
		touchLockUp = true;
		Invoke("GameOver", 5);
	}

	/// <summary>
	/// Same stop as running out of fuel, but with a stronger brake. It also plays the CarLine 2
	/// animation state and hides the Shadow child.
	/// </summary>
	void CrashBehaviour () {
		oppCars.SetActive (false);
		speedDeccrement = 0.7f;
		conditionalBreak = true;
		carBreak = true;
		minSpeed = 0;
		horTouch = true;
		touchLockDown = true;
		touchLockUp = true;
		myAnim.SetInteger ("CarLine", 2);
		Invoke ("GameOver", 5);
		transform.FindChild ("Shadow").gameObject.SetActive (false);
	}

	/// <summary>
	/// Stops the car like the failure paths but schedules no GameOver.
	/// </summary>
	public void LevelCompleteBehaviour () {
		oppCars.SetActive (false);
		boostObj.SetActive (false);
		slowMotionObj.SetActive (false);
		speedDeccrement = 0.5f;
		minSpeed = 0;
		conditionalBreak = true;
		carBreak = true;
		horTouch = true;
		touchLockDown = true;
		touchLockUp = true;
	}

	void GameOver () {
		// The failure screen is shown only if the finish line was not crossed during the delay.
		if (LapsManager.crossTheLine) {
			print ("Cross Line" + LapsManager.crossTheLine);
		} else {
			GameManager.ShowLevelFailedObjects ();
		}
	}
}
