/*
 * Moves a Rigidbody2D back and forth along the segment from start to end at a constant speed.
 * Awake splits speed into x and y parts along the segment and picks the axis with the larger
 * extent. FixedUpdate checks only that axis against the segment's bounds to flip direction, then
 * sets the velocity each physics step.
 */
using UnityEngine;
using System;

public class CustomTranslate : MonoBehaviour
{
    public Vector2 start;
    public Vector2 end;
    public float speed = 5;

    private int flag;
    private int direction = 1;
    private float xSpeed;
    private float ySpeed;
    private float xDistance;
    private float yDistance;

    void Awake()
    {
        xDistance = end.x - start.x;
        yDistance = end.y - start.y;

        // A tie goes to x: start (0,0) and end (4,-4) give flag 0, so only x is compared with the
        // bounds.
        if (Math.Abs(xDistance) >= Math.Abs(yDistance))
        {
            flag = 0;
        }
        else
        {
            flag = 1;
        }

        var moveDistance = (float)Math.Sqrt(xDistance * xDistance + yDistance * yDistance);
        // Scales the direction vector to length speed: with a 3-by-4 segment (length 5) and speed
        // 5, xSpeed is 3 and ySpeed is 4.
        xSpeed = speed / moveDistance * xDistance;
        ySpeed = speed / moveDistance * yDistance;
    }

    void FixedUpdate()
    {
        if (flag == 0)
        {
            if (transform.position.x <= Math.Min(start.x, end.x))
            {
                // At the lower bound the sign is picked so the velocity points toward larger x: if
                // xDistance is negative then xSpeed is negative too, and direction -1 makes the
                // product positive.
                direction = (xDistance >= 0) ? 1 : -1;
            }
            else if (transform.position.x >= Math.Max(start.x, end.x))
            {
                direction = (xDistance >= 0) ? -1 : 1;
            }
        }
        else if (flag == 1)
        {
            if (transform.position.y <= Math.Min(start.y, end.y))
            {
                direction = (yDistance >= 0) ? 1 : -1;
            }
            else if (transform.position.y >= Math.Max(start.y, end.y))
            {
                direction = (yDistance >= 0) ? -1 : 1;
            }
        }

        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(xSpeed * direction, ySpeed * direction);
    }
}
