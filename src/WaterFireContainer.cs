using DG.Tweening;
using UnityEngine;
using Vexe.Runtime.Extensions;

/// <summary>
/// Keeps the water and part of the fire, for the target to be reached.
/// Will keep it's inner fire animation going for some seconds, until
/// some other animations are triggered, when got in contact to the player.
/// </summary>
public class WaterFireContainer : MonoBehaviour {

	/// <summary>
	/// Time in seconds before the level is lost
	/// </summary>
	public int timeBeforeFireBigger = 30;

	[SerializeField]
	private ParticleGenerator waterGenerator;			// water emitter
	[SerializeField]
	private Transform cupShape;							// vessel of water to rotate
	[SerializeField]
	private GameObject fire;
	[SerializeField]
	private CupRotateDirection _direction = CupRotateDirection.Right;

    /// <summary>
    /// A wall-clock Unix stamp, so the limit keeps counting even when Time.timeScale is 0.
    /// </summary>
    int initTime;
    bool isFinish;

    void Start() {
        initTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
    }

    void Update() {
        // The elapsed time must exceed the limit. isFinish makes the loss fire only once.
        if(isFinish == false && Utils.TimeUtil.GetCurentUnixTimeStamp() - initTime > timeBeforeFireBigger) {
            isFinish = true;
            //p:游戏达到时间阀值
            FireBiggerAnim();
            GameController.Instance.GameOver(false);
        }
    }

   
	void OnTriggerEnter2D (Collider2D other) {
		if(isFinish == false && other.gameObject.CompareTag("Player")) {
            // Stops the timer in Update from also reporting a loss after the player arrived.
            isFinish = true;
            //p:游戏成功
            //a:部分火焰熄灭，将冒泡粒子流引向目标
            ShowRotateAnim();
            // The win comes 3 s later, after the 0.5 s cup turn, water hidden at 2 s and the fire
            // put out at 2.5 s.
            Timer.Schedule(3, ()=>{
                GameController.Instance.GameOver(true);
            }, this);
		}
	}
    
    //显示粒子流旋转的动作
    void ShowRotateAnim() {
        waterGenerator.PARTICLE_LIFETIME = 10;
        if (_direction == CupRotateDirection.Right) {
            // Right turns the cup to -90 degrees (clockwise). Any other direction turns it to +90.
            cupShape.DORotate(new Vector3(0, 0, -90), 0.5f);
        } else {
            cupShape.DORotate(new Vector3(0, 0, 90), 0.5f);
        }

        FireSmallerAnim();
        Timer.Schedule(2, ()=>{
            waterGenerator.gameObject.SetActive(false);
        }, this);
    }

    void FireSmallerAnim() {
        Timer.Schedule(2.5f, ()=>{
            // The fire object needs a FireScript component.
            fire.GetComponent<FireScript>().PutOut();
        }, this);
    }

    // p:游戏失败
    void FireBiggerAnim() {
    }
}
