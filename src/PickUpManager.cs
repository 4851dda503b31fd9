/*
 * Spawns pickup prefabs once, at start, at the positions of chosen children of "Waypoint
 * Manager/MID-LINE". Each int array lists child indices for one prefab. Cash, slow motion and
 * revive spawn at the waypoint itself. Health spawns 4 units along +z, boost 4 units along -z, and
 * fuel 4 units along -z plus this object's own position.
 */
using UnityEngine;

public class PickUpManager : MonoBehaviour {
    public GameObject PathParent;
    public GameObject Cash;
    public GameObject Fuel;
    public GameObject HealthPack;
    public GameObject SlowMotion;
    public GameObject Boost;
    public GameObject Revive;
    public int[] CashPoints;
    public int[] FuelPoints;
    public int[] HealthPoints;
    public int[] SlowMPoints;
    public int[] BoostPoints;
    public int[] RevivePoints;

	// Use this for initialization
	void Start () {
        // This overwrites any PathParent set in the Inspector. The name is a hierarchy path, so it
        // must match exactly.
        PathParent = GameObject.Find("Waypoint Manager/MID-LINE");
        InstantiateCash();
        InstantiateFuel();
        InstantiateHealth();
        InstantiateSlowMo();
        InstantiateBoost();
        InstantiateRevive();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void InstantiateCash () 
    {
        // CashPoints {3, 10} places cash at the 4th and 11th children. An empty array spawns
        // nothing, and an index outside the child count makes GetChild throw, stopping the spawns
        // that follow.
        for(int i =0;i<=CashPoints.Length-1;i++)
        {
            Instantiate(Cash, PathParent.transform.GetChild(CashPoints[i]).transform.position, Quaternion.identity);
        }
	}
    void InstantiateFuel()
    {
        for (int i = 0; i <= FuelPoints.Length - 1; i++)
        {
            // A waypoint at (0,0,50) with this manager at (1,0,0) gives a fuel pickup at (1,0,46).
            Instantiate(Fuel, PathParent.transform.GetChild(FuelPoints[i]).transform.position + transform.position+new Vector3(0,0,-4), Quaternion.identity);
        }
    }
    void InstantiateHealth()
    { 

        for (int i = 0; i <= HealthPoints.Length - 1; i++)
        {
            Instantiate(HealthPack, PathParent.transform.GetChild(HealthPoints[i]).transform.position + new Vector3(0, 0, 4), Quaternion.identity);
        }
    }
    void InstantiateSlowMo()
    {

        for (int i = 0; i <= SlowMPoints.Length - 1; i++)
        {
            Instantiate(SlowMotion, PathParent.transform.GetChild(SlowMPoints[i]).transform.position, Quaternion.identity);
        }
    }
    void InstantiateBoost()
    {

        for (int i = 0; i <= BoostPoints.Length - 1; i++)
        {
            Instantiate(Boost, PathParent.transform.GetChild(BoostPoints[i]).transform.position + new Vector3(0, 0, -4), Quaternion.identity);
        }
    }
    void InstantiateRevive()
    {

        for (int i = 0; i <= RevivePoints.Length - 1; i++)
        {
            Instantiate(Revive, PathParent.transform.GetChild(RevivePoints[i]).transform.position, Quaternion.identity);
        }
    }
}
