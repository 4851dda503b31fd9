/*
 * Drains the Image fill on its own GameObject at 0.05 per second, and a REFILL request adds 0.1 on
 * the next frame. When the bar empties, it flags FUEL_ENDED once and three seconds later swaps
 * skid sounds for the revive objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerFuel : MonoBehaviour
{

	RectTransform FuelBarImg;
	float FuelConsumptionSpeed = 0.05f;
	bool Once;
	public bool REFILL;

	public GameObject ReviveObjects;
	public GameObject AllSkidSounds;
	public GameObject ReviveInAppDialog;

	// Use this for initialization
	void Start ()
	{
		PlayerPrefs.SetInt ("FUEL_ENDED", 0);
	}

	// Update is called once per frame
	void Update ()
	{
		if (!REFILL) {
			if (gameObject.GetComponent<Image> ().fillAmount >= 0.000001f) {
				gameObject.GetComponent<Image> ().fillAmount -= FuelConsumptionSpeed * Time.deltaTime;
			} else {
				if (!Once) {
					Once = true;
					Invoke ("ShowLevelFailBox", 3f);
					PlayerPrefs.SetInt ("FUEL_ENDED", 1);
					// An earlier failure reason is kept; only the default value is replaced.
					if (PlayerPrefs.GetString ("LEVEL_FAILED_REASON", "No Reason") == "No Reason") {
						PlayerPrefs.SetString ("LEVEL_FAILED_REASON", "Fuel Ended");
					}
				}
			}
		} else {
			REFILL = false;
			if (gameObject.GetComponent<Image> ().fillAmount <= 0.9f) {
				gameObject.GetComponent<Image> ().fillAmount += 0.1f;
			} else if (gameObject.GetComponent<Image> ().fillAmount <= 1 && gameObject.GetComponent<Image> ().fillAmount > 0.9f) {
				gameObject.GetComponent<Image> ().fillAmount = 1;
			}
		}
	}

	void ShowLevelFailBox ()
	{
		AllSkidSounds.SetActive (false);
		ReviveObjects.SetActive (true);
	}

}
