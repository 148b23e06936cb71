// Stand-in for UnityEngine.Random (Unity engine, not available here): Range with Unity's semantics
// (int max exclusive, float max inclusive) and insideUnitSphere.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Generator = new System.Random();

        // Engine-side: lets the start or a test make the sequence repeatable.
        internal static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        static float NextInclusive()
        {
            return (float)(s_Generator.Next(0, 16777217) / 16777216.0);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = NextInclusive();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // min <= result < max; when min > max the result lies in (max, min]; min == max gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(s_Generator.NextDouble() * ((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive)
                return (int)(minInclusive - (long)(s_Generator.NextDouble() * ((long)minInclusive - maxExclusive)));
            return minInclusive;
        }

        // A uniformly distributed point inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(
                        (float)(s_Generator.NextDouble() * 2.0 - 1.0),
                        (float)(s_Generator.NextDouble() * 2.0 - 1.0),
                        (float)(s_Generator.NextDouble() * 2.0 - 1.0));
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }
    }
}
