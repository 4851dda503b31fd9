// Stand-in for the Simple Waypoint System's path mover: moves its object along the children of
// path at speed units a second of game time; the path is a closed loop.
using UnityEngine;

public class hoMove : MonoBehaviour
{
    public float speed;
    /// <summary>The index of the last waypoint reached.</summary>
    public int currentPoint;
    public Transform path;

    public void ChangeSpeed(float value)
    {
        speed = value;
    }

    void Update()
    {
        float step = speed * Time.deltaTime;
        while (step > 0)
        {
            int next = (currentPoint + 1) % path.childCount;
            Vector3 target = path.GetChild(next).position;
            float distance = Vector3.Distance(transform.position, target);
            if (distance > step)
            {
                transform.position += (target - transform.position) * (step / distance);
                return;
            }
            transform.position = target;
            currentPoint = next;
            step -= distance;
        }
    }
}
