// Stand-in for UnityEngine's Random (Unity can't run here): one shared System.Random re-seedable through `seed`/InitState; Range(int,int) excludes max, Range(float,float) and value include it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static readonly object s_Lock = new object();
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        // The last seed set (or the start-up seed); setting it restarts the sequence.
        public static int seed
        {
            get { lock (s_Lock) return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Seed = seed;
                s_Rng = new System.Random(seed);
            }
        }

        // Uniform in [0, 1], both ends included.
        public static float value
        {
            get
            {
                int n;
                lock (s_Lock) n = s_Rng.Next();  // 0 .. int.MaxValue - 1
                return (float)(n / (double)(int.MaxValue - 1));
            }
        }

        // Uniform in [min, max] (both included).
        public static float Range(float min, float max) => min + (max - min) * value;

        // Uniform in [min, max) (max excluded); min if max == min; in (max, min] if max < min.
        public static int Range(int min, int max)
        {
            if (max == min) return min;
            lock (s_Lock)
            {
                if (max > min) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
                return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
            }
        }

        // Uniform point inside (or on) the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        // Uniform point inside (or on) the circle of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        // Uniform point on the surface of the sphere of radius 1.
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = p.sqrMagnitude;
                    if (sqr <= 1f && sqr > 1e-6f) return p / MathF.Sqrt(sqr);
                }
            }
        }

        // Uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                while (true)
                {
                    var q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = Quaternion.Dot(q, q);
                    if (sqr <= 1f && sqr > 1e-6f) return Quaternion.Normalize(q);
                }
            }
        }
    }
}
