/*
 * Patrols a Rigidbody2D horizontally between the world x values min and max. It turns at each
 * bound and sets the velocity every physics step.
 */
using UnityEngine;

public class HorizontalTranslate : MonoBehaviour
{
    public float speed = 5;
    public float max;
    public float min;
    private int direction = 1;

    void FixedUpdate()
    {
        // Direction flips only at or beyond a bound; between the bounds the last direction is
        // kept.
        if (transform.position.x <= min)
        {
            direction = 1;
        }
        else if (transform.position.x >= max)
        {
            direction = -1;
        }
        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(speed * direction, 0);
    }
}
