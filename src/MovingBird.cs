/*
 * Shifts the object by horizontalSpeed on x every physics step, while y swings around zero as a
 * sine of real time.
 */
using UnityEngine;

public class MovingBird : MonoBehaviour
{
    public float horizontalSpeed;
    public float verticalSpeed;
    public float aplitude;
    public Vector3 tempPosition;
    // Use this for initialization
    void Start()
    {
        tempPosition = transform.position;
    }

    void FixedUpdate()
    {
        tempPosition.x += horizontalSpeed;
        tempPosition.y = Mathf.Sin(Time.realtimeSinceStartup * verticalSpeed) * aplitude;
        transform.position = tempPosition;
    }
}
