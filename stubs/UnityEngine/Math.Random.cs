// A stand-in for the Unity engine, written for this project; not the engine.

namespace UnityEngine
{
    /// <summary>
    /// Global pseudo-random numbers. Backed by its own xorshift128 generator, so a seed given to
    /// InitState gives the same sequence in every run and process. Unseeded, it starts from the clock.
    /// </summary>
    public static class Random
    {
        static uint s0;
        static uint s1;
        static uint s2;
        static uint s3;

        static Random()
        {
            InitState(System.Environment.TickCount);
        }

        /// <summary>Restarts the sequence from the seed.</summary>
        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value
        {
            get { return (float)(NextUInt() / (double)uint.MaxValue); }
        }

        /// <summary>An int from min up to but excluding max; min when max is not above min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            ulong span = (ulong)((long)maxExclusive - minInclusive);
            return (int)(minInclusive + (long)(NextUInt() % span));
        }
    }
}
