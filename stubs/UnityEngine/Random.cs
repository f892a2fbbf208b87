// Stand-in for the Unity engine (UnityEngine): Random, seeded from STANDIN_SEED (default 12345).
using System;
using StandIn;

namespace UnityEngine
{
    public partial class Random
    {
        /// <summary>
        /// A fixed default seed gives the same sequence on every run, unlike Unity, which seeds
        /// differently at each start.
        /// </summary>
        static System.Random s_Rng = new System.Random(Engine.SettingInt("STANDIN_SEED", 12345));
        internal static void Reseed() => s_Rng = new System.Random(Engine.SettingInt("STANDIN_SEED", 12345));

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return s_Rng.Next(minInclusive, maxExclusive);
        }
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        }
        public static float value => Math.Min(1f, (float)(s_Rng.NextDouble() * 1.0000001));
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_Rng.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }
    }
}
