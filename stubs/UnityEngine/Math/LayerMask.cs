// Stand-in for UnityEngine.LayerMask (Unity engine, not available here): a 32-bit layer mask, and the
// project's layer names (Unity's built-in layers plus the user layers that the game's code names).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        // Built-in layers 0-5 as in Unity; the user layers (8 and up) are the ones the game's code asks for.
        // TransparentBall is 18: GolfBallGuideLine compares a ball's layer with 18 directly.
        internal static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "Ball", 8 },
            { "Wall", 9 },
            { "GroundObject", 10 },
            { "GroundObjectHide", 11 },
            { "GuideObject", 12 },
            { "HoleCheck", 13 },
            { "IgnoreBall", 14 },
            { "TransparentBall", 18 },
        };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (layerName != null && s_Layers.TryGetValue(layerName, out layer))
                return layer;
            return -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }
}
