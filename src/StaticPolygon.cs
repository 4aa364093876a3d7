/*
 * Draws a black outline and a solid fill for the polygon stored in the object's PolygonCollider2D.
 * Awake caches both components. Start copies the collider points into the LineRenderer as a closed
 * loop, then FillPolygon triangulates the same points with Triangulator. It builds a mesh whose
 * vertices all share one colour.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Component for regular objects, to generate their
/// outline and filling, based in its PolygonCollider2D
/// </summary>
[RequireComponent ( typeof ( LineRenderer ) )]
[RequireComponent ( typeof ( PolygonCollider2D ) )]
public class StaticPolygon : MonoBehaviour {
	private PolygonCollider2D collider;
	private LineRenderer lineRenderer;

	private void Awake () {
		collider = GetComponent<PolygonCollider2D> ();
		lineRenderer = GetComponent<LineRenderer> ();
	}

	private void Start () {
		// Line first
		lineRenderer.material = new Material ( Shader.Find ( "Mobile/Particles/Alpha Blended" ) );
		// The implicit Vector2-to-Vector3 conversion gives z = 0, and positions stay local because
		// useWorldSpace is off.
		var points = System.Array.ConvertAll<Vector2, Vector3> ( collider.points, ( x ) => x );
		lineRenderer.positionCount = points.Length;
		lineRenderer.SetPositions ( points );
		lineRenderer.SetWidth ( 0.05f, 0.05f );
		lineRenderer.SetColors ( Color.black, Color.black );
		lineRenderer.numCornerVertices = 2;
		lineRenderer.loop = true;
		lineRenderer.useWorldSpace = false;

		FillPolygon ();
	}

	private void FillPolygon () {
		var vertices3D = System.Array.ConvertAll<Vector2, Vector3> ( collider.points, v => v );
		var triangulator = new Triangulator ( collider.points );
		var triangles = triangulator.Triangulate ();

		var fillColor = new Color ( 137f / 255f, 196f / 255f, 188f / 255f );
		// One colour entry per vertex, so the mesh's colors array matches its vertex count.
		var colors = Enumerable.Range ( 0, vertices3D.Length ).Select ( i => fillColor ).ToArray ();

		var mesh = new Mesh {
			vertices = vertices3D,
			triangles = triangles,
			colors = colors
		};
		mesh.RecalculateNormals ();
		mesh.RecalculateBounds ();

		var meshRenderer = gameObject.AddComponent<MeshRenderer> ();
		meshRenderer.sortingOrder = 1;
		meshRenderer.material = new Material ( Shader.Find ( "Mobile/Particles/Alpha Blended" ) );
		var meshFilter = gameObject.AddComponent<MeshFilter> ();
		meshFilter.mesh = mesh;
	}
}
