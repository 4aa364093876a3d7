using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Curved flight paths for particles and hint bubbles.
/// </summary>
public static class GetMovePath
{
    private const int Segments = 20;

    /// <summary>
    /// Points of a quadratic curve from start to end, both included. Circle bows the path to the
    /// left of the flight direction by half the distance; LeftUp bends it up and to the left.
    /// </summary>
    public static List<Vector3> GetDiamondMovePath(Vector3 from, Vector3 to, ParticleMoveType type)
    {
        Vector3 delta = to - from;
        Vector3 bend = type == ParticleMoveType.Circle ? new Vector3(-delta.y, delta.x, 0).normalized : new Vector3(-1, 1, 0).normalized;
        Vector3 control = (from + to) / 2 + bend * (delta.magnitude / 2);
        var path = new List<Vector3>();
        for (int i = 0; i <= Segments; i++)
        {
            float t = (float)i / Segments;
            path.Add(from * ((1 - t) * (1 - t)) + control * (2 * (1 - t) * t) + to * (t * t));
        }
        return path;
    }
}
