// Stand-in for Unity's Random: the shared random generator (Range, value, points in circles/spheres, rotations), seeded by InitState.
using System;

namespace UnityEngine
{
    public static class Random
    {
        // A System.Random seeded from the clock until InitState sets a seed, as Unity seeds at start-up
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // 32 random bits
        static uint NextUInt()
        {
            return (uint)generator.NextInt64(0, 0x1_0000_0000L);
        }

        // Random number in 0..1, both ends included
        public static float value
        {
            get { return (float)(NextUInt() / (double)uint.MaxValue); }
        }

        // Random float in min..max, both ends included
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Random int in min..max-1; when max < min, in max+1..min; min when equal (Unity's rules)
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                long dif = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + (long)(NextUInt() % (ulong)dif));
            }
            if (minInclusive > maxExclusive)
            {
                long dif = (long)minInclusive - maxExclusive;
                return (int)(minInclusive - (long)(NextUInt() % (ulong)dif));
            }
            return minInclusive;
        }

        // Uniform point inside the unit circle
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        // Uniform point inside the unit ball
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 dir = onUnitSphere;
                float radius = (float)Math.Cbrt(generator.NextDouble());
                return dir * radius;
            }
        }

        // Uniform point on the unit sphere's surface
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = generator.NextDouble() * 2.0 - 1.0;
                double angle = generator.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        // Uniformly distributed rotation (Shoemake's method)
        public static Quaternion rotation
        {
            get
            {
                double u1 = generator.NextDouble();
                double u2 = generator.NextDouble() * 2.0 * Math.PI;
                double u3 = generator.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)),
                    (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
