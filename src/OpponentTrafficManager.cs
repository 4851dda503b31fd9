using UnityEngine;

/// <summary>
/// Only holds five car references and has no behaviour of its own.
/// </summary>
public class OpponentTrafficManager : MonoBehaviour {

     public GameObject car_1;
     public GameObject car_2;
     public GameObject car_3;
     public GameObject car_4;
     public GameObject car_5;
    

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
