/*
 * Spins the object around its forward axis at speed degrees per second, timed with real time so it
 * keeps turning while timeScale is zero.
 */
using UnityEngine;

public class RotateAnimation : MonoBehaviour
{
    public float speed = -75f; //旋转角速度
    float lastTime;
    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        float currentTime = Time.realtimeSinceStartup;
        float distanceTime = currentTime - lastTime;
        // Example: a 0.02 second frame at -75 turns the object by -1.5 degrees.
        transform.Rotate(transform.forward * (distanceTime * speed));
        lastTime = Time.realtimeSinceStartup;
    }
}
