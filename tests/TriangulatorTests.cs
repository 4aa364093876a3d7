/*
 * Checks that the static polygon component fills a collider outline with triangles. For a concave
 * U in both windings, it must give n−2 clockwise triangles that cover the inside once and leave
 * the notch empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TriangulatorTests
{
    // A U: the square 0..3 with the notch 1..2 x 1..3 cut from its top, counter-clockwise.
    static readonly Vector2[] U =
    {
        new Vector2(0, 0), new Vector2(3, 0), new Vector2(3, 3), new Vector2(2, 3),
        new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 3), new Vector2(0, 3),
    };

    /// <summary>
    /// Builds an object with the outline and the polygon component, runs one host frame, then
    /// returns the mesh filter's mesh.
    /// </summary>
    static Mesh Fill(Vector2[] points)
    {
        var go = new GameObject("Shape");
        go.AddComponent<PolygonCollider2D>().points = points;
        go.AddComponent<StaticPolygon>();
        Host.Frame();
        return go.GetComponent<MeshFilter>().mesh;
    }

    /// <summary>
    /// Twice the signed area of abc: positive when a, b, c run counter-clockwise, negative when
    /// clockwise, zero when collinear.
    /// </summary>
    static float Cross(Vector3 a, Vector3 b, Vector3 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }

    [Fact]
    public void ConcavePolygonOfEitherWindingIsCoveredOnceWithNothingInTheNotch()
    {
        Fresh.Install();
        foreach (Vector2[] points in new[] { U, U.Reverse().ToArray() })
        {
            Mesh mesh = Fill(points);
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            // A polygon of n corners splits into n−2 triangles; the U's 8 corners give 6
            // triangles, or 18 indices.
            Assert.Equal((points.Length - 2) * 3, t.Length);
            for (int i = 0; i < t.Length; i += 3)
            {
                Assert.True(Cross(v[t[i]], v[t[i + 1]], v[t[i + 2]]) < 0, "clockwise");
            }
            // Sample points off every line through the corners: inside the U each lies in exactly
            // one triangle, in the notch in none.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    // The samples run from 0.1 to 2.85 in x and from 0.07 to 2.82 in y, a 12 by 12
                    // grid inside the square.
                    var p = new Vector3(0.1f + i * 0.25f, 0.07f + j * 0.25f, 0);
                    int covering = 0;
                    for (int k = 0; k < t.Length; k += 3)
                    {
                        Vector3 a = v[t[k]], b = v[t[k + 1]], c = v[t[k + 2]];
                        // Strictly negative crosses on all three edges put p inside a clockwise
                        // triangle; a point exactly on an edge counts for none.
                        if (Cross(a, b, p) < 0 && Cross(b, c, p) < 0 && Cross(c, a, p) < 0)
                        {
                            covering++;
                        }
                    }
                    // The notch is open at the top, so any y above 1 with x between 1 and 2 is in
                    // it.
                    bool inNotch = p.x > 1 && p.x < 2 && p.y > 1;
                    Assert.Equal(inNotch ? 0 : 1, covering);
                }
            }
        }
    }
}
