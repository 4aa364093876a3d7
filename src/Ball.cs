/*
 * Ends a level from the ball's contacts: each trigger or collision with a tagged object either
 * wins, fails, collects a coin or sends a dispatcher event for that object. A win or fail calls
 * GameController.Instance.GameOver and then sets isFinish. That flag turns every later contact
 * into a no-op, so GameOver is not reached again from this ball. The "entery_portal" event sets
 * the same flag. StartProtect opens a short window in which "Danger" contacts are ignored, while
 * "HiddenDanger" fails the ball regardless of that window.
 */
using UnityEngine;
using Utils;
public class Ball : MonoBehaviour
{
    [SerializeField]
    protected ParticleSystem winParticlePrefab;
    [SerializeField]
    protected Sprite winBall;
    [SerializeField]
    protected Sprite failBall;

    private bool isFinish;

    private const int PROTECT_KEEP_TIME = 5;
    /// <summary>
    /// -1 means StartProtect has not run, and any current timestamp above 4 then exceeds
    /// PROTECT_KEEP_TIME, so Danger fails the ball at once.
    /// </summary>
    private int protectStartTime = -1;

    void Start()
    {
        Reg.EventDispatcher.AddEventListener<AppEvent>("entery_portal", OnEnterPortal);
    }

    void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("entery_portal", OnEnterPortal);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isFinish)
        {
            return;
        }

        if (other.CompareTag("Finish"))
        {
            OnWin();
            GameController.Instance.GameOver(true);

            isFinish = true;
        }
        else if (other.CompareTag("HiddenDanger"))
        {
            OnFail();
            GameController.Instance.GameOver(false);

            isFinish = true;
        }
        else if (other.CompareTag("Danger"))
        {
            // Protection holds while the difference is at most PROTECT_KEEP_TIME: with
            // protectStartTime 100, a timestamp of 105 gives 5 and the ball survives, while 106
            // gives 6 and it fails.
            if(TimeUtil.GetCurentUnixTimeStamp() - protectStartTime > PROTECT_KEEP_TIME)
            {
                OnFail();
                GameController.Instance.GameOver(false);

                isFinish = true;
            }
        }
        else if (other.CompareTag("Coin"))
        {
            OnCatchCoin(other.gameObject);
        }
        else if (other.CompareTag("GhostGround"))
        {
            Reg.EventDispatcher.DispatchEventWith("active_ghost", other.gameObject.name);
            // Only the trigger's Collider2D component is destroyed, not its GameObject, so the
            // object stays visible but cannot fire this trigger again.
            Destroy(other);
        }
        else if (other.CompareTag("GravityTrigger"))
        {
            Reg.EventDispatcher.DispatchEventWith("active_gravity", other.gameObject.name);
            Destroy(other);
        }
        else if (other.CompareTag("EraserGuideTrigger"))
        {
            // The guide is requested only while CPlayerPrefs reports it has never been shown; the
            // trigger is removed either way.
            if(!CPlayerPrefs.EverShowEraserGuide())
            {
                Reg.EventDispatcher.DispatchEvent(new AppEvent("show_eraser_guide"));
            }
            Destroy(other);
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (isFinish)
        {
            return;
        }
        if (other.gameObject.CompareTag("Danger") && TimeUtil.GetCurentUnixTimeStamp() - protectStartTime > PROTECT_KEEP_TIME)
        {
            OnFail();

            GameController.Instance.GameOver(false);

            isFinish = true;
        }
    }

    void OnCollisionStay2D(Collision2D other)
    {
        if (isFinish)
        {
            return;
        }
        // This runs every physics step of contact, so a ball resting on an object that turns
        // Danger later (see DangerChangeable) still fails once protection runs out.
        if (other.gameObject.CompareTag("Danger") && TimeUtil.GetCurentUnixTimeStamp() - protectStartTime > PROTECT_KEEP_TIME)
        {
            OnFail();

            GameController.Instance.GameOver(false);

            isFinish = true;
        }
    }

    private void OnWin()
    {
        SoundHelper.Hit();
        Reg.EventDispatcher.DispatchEvent(new AppEvent("show_star_win"));
    }

    private void OnFail()
    {
        SoundHelper.GameOver();
        // The ball is hidden before the burst is spawned at its position, and the burst object is
        // removed after one second.
        gameObject.active = false;
        ParticleSystem instance = Instantiate(winParticlePrefab, transform.position, Quaternion.identity);
        instance.Play();
        Destroy(instance.gameObject, 1.0f);
    }

    private void OnEnterPortal(AppEvent eve)
    {
        isFinish = true;
    }

    private void OnCatchCoin(GameObject coinGameObject)
    {
        SoundHelper.SingleCoin();
        // Coins do not set isFinish, so pickups keep counting until the level ends.
        GameRecord.AddCoins(GameRecord.COINS_IN_GAME);
        Reg.EventDispatcher.DispatchEvent(new AppEvent<GameObject>("catch_coin", coinGameObject));
    }

    public void StartProtect()
    {
        protectStartTime = TimeUtil.GetCurentUnixTimeStamp();
    }
}
