// Stand-in for UnityEngine.Random (engine random numbers), backed by System.Random. Not the vendor's code.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static readonly object gate = new object();

        public static void InitState(int seed) { lock (gate) rng = new System.Random(seed); }

        // [0, 1] inclusive at float resolution.
        static float Next01() { lock (gate) return rng.Next(0, 16777217) / 16777216f; }
        static int NextInt(int minInclusive, int maxExclusive) { lock (gate) return rng.Next(minInclusive, maxExclusive); }

        public static float value => Next01();

        // Float range: min and max both inclusive.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * Next01();

        // Int range: max exclusive; min == max gives min; a reversed range gives (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return NextInt(minInclusive, maxExclusive);
            return NextInt(maxExclusive + 1, minInclusive + 1);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
