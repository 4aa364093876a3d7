/*
 * Pans the camera's x and y from one object's position to another's after a short delay, then
 * calls a stop callback. StartMoving snaps the camera to the start. Update waits out the delay,
 * then moves towards the target plus offset with a step that grows each frame, and stops within
 * 0.01 units. SetIsMoveX must be called before StartMoving to shape the start position. The
 * camera's z is never changed.
 */
using UnityEngine;
using System;

public class CameraSmoothlyMove : MonoBehaviour
{
    private float speed = 1.0f;

    private float delay = 0.6f;

    private bool isStarting;

    private Vector3 from;

    private Vector3 to;

    private float timeTotal;

    private float delayTotal;

    private bool isMoveX = true;

    private float offsetX;

    private float offsetY;

    private Action OnStop;

    void Update()
    {
        if (!isStarting)
        {
            return;
        }
        // The delay is measured in summed frame time, so 0.6 seconds pass before the first step.
        if(delayTotal < delay)
        {
            delayTotal += Time.deltaTime;
            return;
        }

        timeTotal += Time.deltaTime;

        // When isMoveX is false, x stays 0 from the new Vector3, and SetPosition writes that x, so
        // the camera is placed at x = 0.
        var targetMarketPosition = new Vector3();
        if (isMoveX)
        {
            targetMarketPosition.x = to.x + offsetX;
        }
        targetMarketPosition.y = to.y + offsetY;
        targetMarketPosition.z = to.z;

        // The step limit is speed times total moving time, so the camera speeds up: with speed 2,
        // after 0.5 seconds it may move up to 1 unit in a single frame.
        var markerPosition = Vector3.MoveTowards(transform.position, targetMarketPosition, speed * timeTotal);

        SetPosition(markerPosition);
        if (IsPositonEquals(targetMarketPosition))
        {
            StopMoving();
        }
    }

    public void StartMoving(GameObject from, GameObject to, float speed, Action actionStop)
    {
        this.from = from.transform.position;
        this.to = to.transform.position;

        // Offsets are not applied here, so the camera starts exactly on the source object and ends
        // offset from the target.
        var startPos = new Vector3();
        if (isMoveX)
        {
            startPos.x = this.from.x;
        }
        startPos.y = this.from.y;
        startPos.z = this.from.z;
        SetPosition(startPos);

        // The callback is replaced, not added, on each start.
        OnStop = actionStop;
        this.speed = speed;
        timeTotal = 0;
        delayTotal = 0;
        isStarting = true;
    }

    public void SetIsMoveX(bool isMoveX)
    {
        this.isMoveX = isMoveX;
    }

    public void SetMoveOffset(float x, float y)
    {
        offsetX = x;
        offsetY = y;
    }

    /// <summary>
    /// Leaves the timers as they are; another StartMoving sets them back to zero.
    /// </summary>
    public void StopMoving()
    {
        isStarting = false;

        OnStop?.Invoke();
    }

    void SetPosition(Vector3 markerPosition)
    {
        var currentPos = transform.position;
        currentPos.x = markerPosition.x;
        currentPos.y = markerPosition.y;
        transform.position = currentPos;
    }

    bool IsPositonEquals(Vector3 targetPosition)
    {
        var positon = transform.position - targetPosition;
        if (isMoveX)
        {
            return Math.Abs(positon.x) <= 0.01f && Math.Abs(positon.y) <= 0.01f;
        }
        else
        {
            // When x is not moving, only y decides arrival.
            return Math.Abs(positon.y) <= 0.01f;  
        }
    }
}
