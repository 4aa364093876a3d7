/*
 * Sets gravity for the ball and for the listed bodies when the ball enters, and shows each zone as
 * active or idle. Entering broadcasts the new scale on "ball_gravity_scale". Every zone, including
 * this one, hears that event. A zone shows its active sprites (index 1) if its own scale has the
 * same sign as the ball's, and its idle sprites (index 0) otherwise.
 */
using UnityEngine;

public class GravityZone : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer bgRenderer;
    [SerializeField]
    protected SpriteRenderer flagRenderer;
    [SerializeField]
    protected float gravityScale;
    [SerializeField]
    protected Sprite[] bgSprite;
    [SerializeField]
    protected Sprite[] topSprite;
    [SerializeField]
    protected Sprite[] bottomSprite;

    void Awake()
    {
        bgRenderer.sprite = bgSprite[0];
        // Each sprite array needs at least two entries; a positive scale uses the bottom flag, and
        // a zero or negative scale uses the top flag.
        flagRenderer.sprite = gravityScale > 0 ? bottomSprite[0] : topSprite[0];

        Reg.EventDispatcher.AddEventListener<AppEvent<float>>("ball_gravity_scale", WakeUp);
    }

    void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<float>>("ball_gravity_scale", WakeUp);
    }

    void WakeUp(AppEvent<float> appEvent)
    {
        var ballGravity = appEvent.data;
        // The same sign gives a positive product: zone -1 and ball -1 give 1, so the zone lights
        // up; a zone with scale 0 never does.
        if(ballGravity * gravityScale > 0)
        {
            bgRenderer.sprite = bgSprite[1];
            flagRenderer.sprite = gravityScale > 0 ? bottomSprite[1] : topSprite[1];
        }
        else
        {
            bgRenderer.sprite = bgSprite[0];
            flagRenderer.sprite = gravityScale > 0 ? bottomSprite[0] : topSprite[0];

        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            GameController.Instance.ballRigidbody.gravityScale = gravityScale;
            // Null entries are skipped.
            foreach(var rigi in GameController.Instance.rigid2Wakeup)
            {
                if(null != rigi)
                {
                    rigi.gravityScale = gravityScale;
                }
            }
            foreach (var rigi in GameController.Instance.rigid2Line)
            {
                if (null != rigi)
                {
                    rigi.gravityScale = gravityScale;
                }
            }
            Reg.EventDispatcher.DispatchEventWith("ball_gravity_scale", gravityScale);
        }
    }
}
