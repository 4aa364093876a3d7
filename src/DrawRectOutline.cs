/*
 * Outlines a unit square around this object with its LineRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class DrawRectOutline : MonoBehaviour
{
    private LineRenderer lineRenderer;

    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));

        // Corners are in local space (useWorldSpace is false below), so the object's position,
        // rotation and scale place and size the outline; a scale of 2 gives a 2-unit square.
        var bottomR = new Vector3(0.5f, -0.5f, 0);
        var topR = new Vector3(0.5f, 0.5f, 0);
        var topL = new Vector3(-0.5f, 0.5f, 0);
        var bottomL = new Vector3(-0.5f, -0.5f, 0);

        Vector3[] rectPositions = { bottomR, topR, topL, bottomL };
        lineRenderer.positionCount = rectPositions.Length;
        // Sorting order 1 draws the line above renderers at the default order 0.
        lineRenderer.sortingOrder = 1;
        lineRenderer.positionCount = rectPositions.Length;
        lineRenderer.SetPositions(rectPositions);
        lineRenderer.startWidth = 0.05f;
        lineRenderer.endWidth = 0.05f;
        lineRenderer.startColor = Color.black;
        lineRenderer.endColor = Color.black;
        // loop joins the last corner back to the first, which closes the fourth side.
        lineRenderer.loop = true;
        lineRenderer.useWorldSpace = false;
    }
}
