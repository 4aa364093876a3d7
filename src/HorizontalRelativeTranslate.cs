/*
 * Patrols a Rigidbody2D horizontally between offsets min and max from the x position it had at
 * Start. It turns at each bound and sets the velocity every physics step.
 */
using UnityEngine;

public class HorizontalRelativeTranslate : MonoBehaviour
{
    public float speed = 5;
    public float max;
    public float min;
    private int direction = 1;
    private float originX;

    void Start()
    {
        originX = transform.position.x;
    }

    void FixedUpdate()
    {
        // Example: origin 2, min -1 and max 3 make the body turn at x 1 and x 5.
        if (transform.position.x <= originX + min)
        {
            direction = 1;
        }
        else if (transform.position.x >= originX + max)
        {
            direction = -1;
        }
        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(speed * direction, 0);
    }
}
