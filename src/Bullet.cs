/*
 * Moves a projectile along a fixed direction and destroys it once it has covered maxDistance.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private float distance;

    /// <summary>
    /// This stays 0 until SetDistance is called, and a moving bullet with 0 here destroys itself on
    /// its first frame.
    /// </summary>
    private float maxDistance;

    public float Speed;

    public Vector2 Direction;

    void Update()
    {
        if (Speed != 0)
        {
            // Distance travelled is summed from speed and frame time, so with speed 10 and max
            // distance 11 the bullet lives about 1.1 seconds.
            distance += Time.deltaTime * Speed;
            if (distance > maxDistance)
            {
                Destroy(gameObject);
                return;
            }
            transform.Translate(Direction * Speed * Time.deltaTime);
        }
    }

    public void SetSpeed(float speed, Vector2 direction)
    {
        Speed = speed;
        // The direction is normalized so that Speed alone sets units per second.
        Direction = direction.normalized;
    }

    public void SetDistance(float distance)
    {
        this.maxDistance = distance;
    }
}
