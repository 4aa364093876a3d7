using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits a simple polygon, convex or concave and of either winding, into triangles by ear
/// clipping.
/// </summary>
public class Triangulator
{
    private readonly Vector2[] points;

    public Triangulator(Vector2[] points)
    {
        this.points = points;
    }

    /// <summary>
    /// Three indices into the given points per triangle, n - 2 triangles, each wound clockwise
    /// (the face Unity draws toward the camera).
    /// </summary>
    public int[] Triangulate()
    {
        var triangles = new List<int>();
        var remaining = new List<int>();
        for (int i = 0; i < points.Length; i++)
        {
            remaining.Add(i);
        }
        // Clipping works on the counter-clockwise order, where an ear is a left turn.
        if (SignedArea() < 0)
        {
            remaining.Reverse();
        }
        int index = 0;
        int misses = 0;
        while (remaining.Count >= 3)
        {
            int count = remaining.Count;
            index %= count;
            int a = remaining[(index + count - 1) % count];
            int b = remaining[index];
            int c = remaining[(index + 1) % count];
            // A full round without an ear means only degenerate (collinear or repeated) corners
            // are left; the vertex is clipped anyway so the loop ends.
            if (misses >= count || IsEar(a, b, c, remaining))
            {
                triangles.Add(c);
                triangles.Add(b);
                triangles.Add(a);
                remaining.RemoveAt(index);
                misses = 0;
            }
            else
            {
                index++;
                misses++;
            }
        }
        return triangles.ToArray();
    }

    private float SignedArea()
    {
        float area = 0;
        for (int i = 0; i < points.Length; i++)
        {
            Vector2 p = points[i];
            Vector2 q = points[(i + 1) % points.Length];
            area += p.x * q.y - q.x * p.y;
        }
        return area / 2;
    }

    private bool IsEar(int a, int b, int c, List<int> remaining)
    {
        if (Cross(points[a], points[b], points[c]) <= 0)
        {
            return false;
        }
        foreach (int p in remaining)
        {
            if (p != a && p != b && p != c && Cross(points[a], points[b], points[p]) >= 0
                && Cross(points[b], points[c], points[p]) >= 0 && Cross(points[c], points[a], points[p]) >= 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Positive when a, b, c turn left.
    /// </summary>
    private static float Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }
}
