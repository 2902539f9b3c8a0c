/*
 * Spins the object about its local up axis at degreesPerSecond, independent of frame rate.
 */
using UnityEngine;

public class BetterRotationScript : MonoBehaviour
{
    public float degreesPerSecond = 120.0f;

    // Use this for initialization
    void Start ()
    {	
    }

    void Update ()
    {
        transform.Rotate(Vector3.up, degreesPerSecond * Time.deltaTime);
    }
}
