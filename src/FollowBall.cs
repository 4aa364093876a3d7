/*
 * Keeps this object at the ball's position plus an offset each frame while following is on.
 */
using UnityEngine;

public class FollowBall : MonoBehaviour
{
    private bool isFollowing;

    private Transform player;

    private float offsetX;
    private float offsetY;
    private bool isMoveX = true;

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the ball's position for the frame is
    /// already set.
    /// </summary>
    void LateUpdate()
    {
        if(!isFollowing || player == null)
        {
            return;
        }

        var playerPosition = player.transform.position;
        var currentPos = transform.position;
        if (isMoveX)
        {
            // When isMoveX is false, x is left where it is and only y follows.
            currentPos.x = playerPosition.x + offsetX;
        }
        currentPos.y = playerPosition.y + offsetY;
          
        transform.position = currentPos;
    }

    public void StartFollowing(Transform ball)
    {
        player = ball;
        isFollowing = true;
    }

    public void StopFollowing()
    {
        // The ball reference is kept, and StartFollowing turns following back on.
        isFollowing = false;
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
}
