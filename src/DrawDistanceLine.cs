/*
 * Draws a thin black line from this object to the point its DistanceJoint2D is attached to. The
 * line object is created lazily the first time the joint is in use.
 */
using UnityEngine;

[RequireComponent(typeof(DistanceJoint2D))]
public class DrawDistanceLine : MonoBehaviour
{
    private DistanceJoint2D joint;
    private LineRenderer lineRenderer;

    void Awake()
    {
        joint = GetComponent<DistanceJoint2D>();
    }

    void Update()
    {
        // Nothing is drawn while the joint has no connected body or its distance is at most 0.005.
        if (joint.distance > 0.005f && joint.connectedBody != null)
        {
            if (lineRenderer == null)
            {
                // This is a separate GameObject, not a child, so it is not moved or destroyed with
                // this one; OnDestroy removes it.
                lineRenderer = new GameObject("Line").AddComponent<LineRenderer>();
                lineRenderer.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                lineRenderer.SetWidth(0.05f, 0.05f);
                lineRenderer.SetColors(Color.black, Color.black);
                lineRenderer.useWorldSpace = true;
            }

            Vector2 ownerPosition = transform.position;
            // The end point is the connected body's position plus connectedAnchor, recomputed
            // every frame so the line follows both ends.
            Vector2 targetPosition = joint.connectedBody.position + joint.connectedAnchor;

            lineRenderer.SetVertexCount(2);
            lineRenderer.SetPosition(0, ownerPosition);
            lineRenderer.SetPosition(1, targetPosition);
        }
    }

    void OnDestroy()
    {
        if (lineRenderer != null)
        {
            // The material was created here with new Material, so it is destroyed too.
            Destroy(lineRenderer.material);
            Destroy(lineRenderer.gameObject);
        }
    }
}
