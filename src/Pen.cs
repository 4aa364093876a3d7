/*
 * Tilts the pen with a 0.1 s rotation tween as the drawn ink length changes.
 */
using DG.Tweening;
using UnityEngine;

public class Pen : MonoBehaviour {
	public SpriteRenderer spriteRenderer;

	/// <summary>
	/// Update the current ink length
	/// </summary>
	public void UpdateLineLength(float length) {
		float initAngle = 20f;
		float remainder = (length / 2f) % 1;
		// For positive lengths the angle runs from 5 to just under 35 degrees, one sweep per two
		// units; length 3 gives remainder 0.5 and angle 20.
		float angle = (remainder * 30f) - 15f + initAngle;
		transform.DORotate(new Vector3(0f, 0f, angle), 0.1f);
	}
}
