// Stand-in for small NGUI types (NGUI widget library, not available here): RealTime, the
// AnimationOrTween.Direction enum, and UIGeometry, the vertex buffers a widget fills.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}

/// <summary>Time that ignores the time scale, as NGUI's RealTime.</summary>
public class RealTime : MonoBehaviour
{
    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }
}

/// <summary>Vertices, texture coordinates and colours that a widget fills for its draw call.</summary>
public class UIGeometry
{
    public List<Vector3> verts = new List<Vector3>();
    public List<Vector2> uvs = new List<Vector2>();
    public List<Color> cols = new List<Color>();

    public void Clear()
    {
        verts.Clear();
        uvs.Clear();
        cols.Clear();
    }
}
