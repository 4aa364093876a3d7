/*
 * Spins the portal and, once a Player-tagged collider enters its trigger, reports a win and pulls
 * that body toward the centre. OnTriggerEnter2D dispatches an event, starts a shrink tween on the
 * player, calls GameOver(true) and keeps the player's Rigidbody2D. From then on FixedUpdate
 * applies force to that body on each physics step. The jump flag blocks further captures until
 * SetJume(false) or ResetOther clears it.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Keeps a physics of the water being pulled into
/// this trigger, like a vacuum cleaner
/// </summary>
[RequireComponent(typeof(CircleCollider2D))]
public class Portal : MonoBehaviour {

	/// <summary>
	/// Force of the attraction
	/// </summary>
	private const float AttractionFactor = 20f;

	/// <summary>
	/// Force of velocity
	/// </summary>
	private const float VelocityFactor = 10f;

    private float animTime = 0.67f;


    void FixedUpdate() {
		transform.Rotate(transform.forward * (Time.unscaledDeltaTime * -270));
		if(catchedRigidbody != null) {
			Vector2 originalVelocity = catchedRigidbody.velocity;
			Vector2 objVector = transform.position - catchedRigidbody.gameObject.transform.position;
			// The force is 20 times the offset to the centre minus 10 times the velocity, so the
			// body is drawn in while its speed is damped.
			Vector2 appliedForce = (objVector * AttractionFactor) - (originalVelocity * VelocityFactor);
			catchedRigidbody.AddForce(appliedForce);
		}
    }


    bool jump = false;
    public void SetJume(bool value) {
        jump = value;
    }

    Rigidbody2D catchedRigidbody;

    void OnTriggerEnter2D(Collider2D other) {
        if (!jump && other.CompareTag("Player")) {
            jump = true;
            Reg.EventDispatcher.DispatchEvent(new AppEvent("entery_portal"));

            Sequence seq = DOTween.Sequence();
            seq.Append(other.transform.DOScale(0, this.animTime).SetEase(Ease.InExpo));
            seq.OnComplete(() => {
            });

            GameController.Instance.GameOver(true);
            catchedRigidbody = other.attachedRigidbody;
		}
    }

    void ResetOther() {
        jump = false;
    }
}
