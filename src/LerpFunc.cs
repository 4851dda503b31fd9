/*
 * Sweeps the object along world X between minimum and maximum, with Y and Z fixed at 0. Each sweep
 * takes two seconds, and then the ends swap.
 */
using UnityEngine;

public class LerpFunc : MonoBehaviour {
    public float minimum = -1.0F;
    public float maximum = 1.0F;
    /// <summary>
    /// Each LerpFunc keeps its own sweep phase.
    /// </summary>
    float t = 1.0f;
    void Update()
    {
        transform.position = new Vector3(Mathf.Lerp(minimum, maximum, t),0,0);
        t += 0.5f * Time.deltaTime;
        if(t>1)
        {
           float temp = maximum;
           maximum = minimum;
           minimum = temp;
            t = 0.0f;
        }
    }
    void Start()
    {   
        transform.Translate(Vector3.up * Time.deltaTime, Space.World);
    }
}
