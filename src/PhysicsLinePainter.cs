/*
 * Lets the player draw ink strokes with one touch or the left mouse button and turns each finished
 * stroke into a physics body. FixedUpdate chooses the input. StartPainting creates a LineRenderer
 * with a sleeping, gravity-free Rigidbody2D. HandleTouch appends points and adds a disabled
 * BoxCollider2D child per segment. A segment whose path crosses a solid collider is not added; a
 * grey preview line shows it instead. EndPainting enables the segment colliders, sets the mass
 * from the drawn length and the gravity from the ball, and registers the body with GameController.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhysicsLinePainter : MonoBehaviour {


	private LineRenderer line;
	private LineRenderer tempLine;
	private bool isPainting = false;
	private List<Vector3> pointsList;
	/// <summary>
	/// Each of these two flags fires its one-time report once per painter instance, not once per
	/// stroke.
	/// </summary>
	private bool reportedFirstLine = false;
	private bool reportedStartPainting = false;
	private float totalLineLength = 0;

	/// <summary>
	/// Length drawn but not yet charged as ink; AddColliderToLine takes whole 0.1-unit steps out of
	/// it.
	/// </summary>
	private float linelengthToInk = 0f;

	private ParticleSystem powderSystem;

	/// <summary>
	/// Counts consecutive calls in which the pointer stayed on an already recorded point.
	/// </summary>
	private int stayTimes;

	/// <summary>
	/// int.MinValue means no finger is tracked; EndPainting restores it so the next touch can start
	/// a stroke.
	/// </summary>
	private int fingerId = int.MinValue;

	void FixedUpdate () {
        // With no touches, a held mouse button draws; otherwise any stroke in progress ends.
        if (Input.touchCount == 0) {
            if (Input.GetMouseButton(0)) {
                HandleTouch(Input.mousePosition);
                return;
            }
            EndPainting();
            return;
		}

        Touch? touch = null;
        // While a finger is tracked only its touch is used; if it has gone, touch stays null and
        // the stroke ends below.
        if (fingerId > int.MinValue) {
            foreach (var _t in Input.touches) {
                if (_t.fingerId == fingerId) {
                    touch = _t;
                    break;
                }
            }
        } else if (!isPainting) {
            foreach (var _t in Input.touches) {
                var mousePos = Camera.main.ScreenToWorldPoint ( _t.position );
                mousePos.z = 0;

                if (!IsTouchEnded ( _t ) && StartPainting ( mousePos )) {
                    fingerId = _t.fingerId;
                    touch = _t;
                    break;
                }
            }
        }

        if (touch == null) {
            if (isPainting) {
                EndPainting();
            }
            return;
        }

        if (IsTouchEnded ( touch.Value )) {
            EndPainting ();
        } else {
            HandleTouch ( touch.Value.position );
        }
    }

	private static bool IsTouchEnded ( Touch touch )
	{
		return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
    }

    private void HandleTouch ( Vector3 position ) {
		var mousePos = Camera.main.ScreenToWorldPoint ( position );
		mousePos.z = 0;

		// StartPainting can refuse the point, so isPainting is checked again before drawing.
		if (!isPainting) {
			// reinitialize line
			StartPainting ( mousePos );
		}
		if (isPainting) {
			// skip repeated points
			if (!pointsList.Contains ( mousePos )) {
				stayTimes = 0;
				if (pointsList.Count > 0) {
					// check if raycast hits any colliders
					var last = pointsList.Last ();
					// Casts from the last accepted point toward the new one, exactly as far as
					// their distance, to find a solid collider between them.
					var hit = Physics2D.Raycast ( last, mousePos - last, Vector2.Distance ( last, mousePos ) );
					// if hit an enabled collider that is not a trigger
					if (hit.collider != null && hit.collider.enabled && !hit.collider.isTrigger) {
						// The preview line is created once and reused until a point is accepted or
						// the stroke ends.
						if (tempLine == null) {
							var lineP = new GameObject ( "TempLine" );
							tempLine = lineP.AddComponent<LineRenderer> ();
							tempLine.material = new Material ( Shader.Find ( "Mobile/Particles/Alpha Blended" ) );
							Color myColor = new Color ( 22.0f / 255.0f, 22.0f / 255.0f, 22.0f / 255.0f, 0.5f );
							tempLine.positionCount = 2;
							tempLine.startWidth = 0.1f;
							tempLine.endWidth = 0.1f;
							tempLine.startColor = myColor; // with alpha
							tempLine.endColor = myColor;
							tempLine.useWorldSpace = false;
							tempLine.sortingOrder = 2;
						}
						tempLine.SetPositions ( new Vector3[] { last,mousePos } );
						// Returns without adding the point, so drawing resumes once the pointer
						// reaches a spot with a clear path.
						StopEmitPowder ();
						return;
					}

				}

				if (powderSystem != null) {
					powderSystem.transform.position = mousePos;
				}
				StartEmitPowder ();

				pointsList.Add ( mousePos );

				if (tempLine != null) {
					Destroy ( tempLine.material );
					Destroy ( tempLine.gameObject );
					tempLine = null;
				}

				// Grows the position count and sets only the newest point; earlier positions are
				// kept.
				line.positionCount = pointsList.Count;
				line.SetPosition ( pointsList.Count - 1, pointsList[pointsList.Count - 1] );

				// A segment needs two points, so the first point of a stroke gets no collider.
				if (pointsList.Count > 1) {
					AddColliderToLine ( pointsList.ElementAt ( pointsList.Count - 2 ), pointsList.ElementAt ( pointsList.Count - 1 ) );
				}
			} else {
				stayTimes++;
				// The powder stops on the 11th consecutive call without movement.
				if (stayTimes > 10) {
					StopEmitPowder ();
				}
			}
		}
	}

	private void StartEmitPowder ()
	{
		if (powderSystem != null && !powderSystem.isPlaying) {
			powderSystem.Play ();
		}
	}

	private void StopEmitPowder ()
	{
		if (powderSystem != null && !powderSystem.isStopped) {
			powderSystem.Stop ();
		}
	}

	private bool IsPointInsideNavBar ( Vector3 point ) {
        return GameController.Instance.IsPointInsideNavbar ( point );
    }

	/// <summary>
	/// Checks every Collider2D that FindObjectsOfType returns, triggers included, so a stroke
	/// cannot begin on top of any of them.
	/// </summary>
	private bool IsPointInsideCollider ( Vector3 point )
	{
		var colliders = FindObjectsOfType<Collider2D> ();
		if (colliders == null) {
			return false;
		}

		foreach (var c in colliders) {
			if (c != null && c.OverlapPoint ( point )) {
				return true;
			}
		}

		return false;
	}

	private bool StartPainting ( Vector3 point ) {
		if (IsPointInsideCollider ( point )) {
			return false;
		}

        if(IsPointInsideNavBar(point)){
            return false;
        }

        Reg.EventDispatcher.DispatchEvent(new AppEvent("show_magnify"));
		Reg.EventDispatcher.DispatchEvent(new AppEvent("start_record"));

		Color myColor = InkColorManager.Instance.LineColor;

		// generate line
		var lineP = new GameObject ( "Line" );
		line = lineP.AddComponent<LineRenderer> ();
        line.gameObject.transform.position = new Vector3(0, 0, 1);
		line.alignment = LineAlignment.TransformZ;

		line.material = new Material ( Shader.Find ( "Mobile/Particles/Alpha Blended" ) );
		line.numCornerVertices = 2;
		line.numCapVertices = 8;
		line.positionCount = 0;
		line.startWidth = 0.1f;
		line.endWidth = 0.1f;
		line.startColor = myColor; // with alpha
		line.endColor = myColor;
		line.useWorldSpace = false;

		// rigidbody for the line
		var lineRigidbody = line.gameObject.AddComponent<Rigidbody2D> ();
		lineRigidbody.gravityScale = 0;
		lineRigidbody.Sleep ();

		// One powder system is made and reused by later strokes; the ink colour is set on the
		// loaded prefab before instantiating, so the copy starts with it.
		if (powderSystem == null) {
			var powderPrefab = Resources.Load<ParticleSystem> ( "Prefabs/Powder/PowderParticleSystem" );
			ParticleSystem.MainModule main = powderPrefab.main;
			main.startColor = new ParticleSystem.MinMaxGradient ( InkColorManager.Instance.LineColor );
			powderSystem = Instantiate ( powderPrefab );
		}
		powderSystem.transform.position = point;

		StartEmitPowder ();

		stayTimes = 0;

		// Each stroke gets a fresh point list; the previous line object stays in the scene.
		pointsList = new List<Vector3> ();

		isPainting = true;
		totalLineLength = 0f;
		linelengthToInk = 0;

		if (!reportedStartPainting) {
			Reg.OnLevelStartPainting.Invoke ();
			reportedStartPainting = true;
		}

		return true;
	}

	private void EndPainting () {
		// FixedUpdate calls this on every step without input, so the guard keeps repeated calls
		// harmless.
		if (!isPainting) {
			return;
		}
		if (tempLine != null) {
			Destroy ( tempLine.material );
			Destroy ( tempLine.gameObject );
			tempLine = null;
		}

		if (powderSystem != null) {
			powderSystem.Stop ();
		}

		Reg.EventDispatcher.DispatchEvent(new AppEvent("hide_magnify"));

		if (line == null) {
			return;
		}

		line.alignment = LineAlignment.View;

		// enable all Box Colliders
		foreach (Transform child in line.gameObject.transform) {
			var col = child.gameObject.GetComponent<BoxCollider2D> ();
			col.enabled = true;
		}
		line.tag = "Line";

		// A stroke of 2.4 units gets mass 2.4; one of 0.3 units gets the minimum of 0.5.
		line.GetComponent<Rigidbody2D>().mass = CalculateMass ( totalLineLength );

		isPainting = false;
		totalLineLength = 0;
		linelengthToInk = 0;

		if (!reportedFirstLine) {
			GameController.Instance.WakeUpBall ();
			reportedFirstLine = true;
		}

		GetHeadRigidbody().gravityScale = GameController.Instance.ballRigidbody.gravityScale;

		GameController.Instance.rigid2Line.Add(GetHeadRigidbody());
		// The number of registered line bodies, including this one, is passed on.
		GameController.Instance.OnNewLinePainted ( GameController.Instance.rigid2Line.Count );

		fingerId = int.MinValue;
	}

    private void AddColliderToLine (Vector3 startPos, Vector3 endPos) {
		var colliderP = new GameObject ( "Segment" );
		var coll = colliderP.AddComponent<BoxCollider2D> ();
		coll.transform.parent = line.transform; // make this a child object of the line

		coll.enabled = false;

		float lineLength = Vector3.Distance ( startPos, endPos ); // length of line
		// The box's length runs along its local X, and its 0.1 height matches the line width.
		coll.size = new Vector3 ( lineLength, 0.1f, 0 ); // size of collider is set where X is length of line, Y is width of line, Z will be set as 0
		Vector3 midPoint = ( startPos + endPos ) / 2; // place collider between 'startPos' and 'endPos'
		coll.transform.position = midPoint;

		// The absolute slope is negated when the segment runs up-left or down-right. (0,0) to
		// (1,1) gives 45 degrees and (0,0) to (-1,1) gives -45. A vertical segment divides by
		// zero, giving infinity and an angle of 90.
		float angle = Mathf.Abs ( startPos.y - endPos.y ) / Mathf.Abs ( startPos.x - endPos.x );
		if (( startPos.y < endPos.y && startPos.x > endPos.x ) || ( endPos.y < startPos.y && endPos.x > startPos.x )) {
			angle *= -1;
		}
		angle = Mathf.Rad2Deg * Mathf.Atan ( angle );
		coll.transform.Rotate ( 0, 0, angle ); // rotates the collider to match the line angle

		// update physics body with line length
		totalLineLength += lineLength;
		linelengthToInk += lineLength;
		// For example, 0.35 accumulated charges 3 ink and leaves about 0.05 for later segments.
		if (linelengthToInk > 0.1f) {
			var inkCount = (int)(linelengthToInk / 0.1f);
			GameController.Instance.OnInkConsumed ( inkCount );
			linelengthToInk -= inkCount * 0.1f;
		}
	}

	private Rigidbody2D GetHeadRigidbody() {
		return line.gameObject.GetComponent<Rigidbody2D> ();
	}

	private float CalculateMass( float length ) {
		var mass = 0f;
		mass = length;

		if ( length < 0.5f ) {
			mass = 0.5f;
		}

		return mass;
	}
}
