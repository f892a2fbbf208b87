// Stand-in for the Unity engine (UnityEngine): Random, seeded from STANDIN_SEED (default 12345).
using System;
using StandIn;

namespace UnityEngine
{
    public partial class Random
    {
        static System.Random s_Rng = new System.Random(Engine.SettingInt("STANDIN_SEED", 12345));
        internal static void Reseed() => s_Rng = new System.Random(Engine.SettingInt("STANDIN_SEED", 12345));

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        public static int seed { set => InitState(value); }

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
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Rng.NextDouble() * 2 - 1, a = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(1 - z * z);
                return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0);
        public static Quaternion rotation => Quaternion.Normalize(new Quaternion((float)Gauss(), (float)Gauss(), (float)Gauss(), (float)Gauss()));
        public static Quaternion rotationUniform => rotation;
        static double Gauss() { double u1 = 1.0 - s_Rng.NextDouble(), u2 = s_Rng.NextDouble(); return Math.Sqrt(-2 * Math.Log(u1)) * Math.Cos(2 * Math.PI * u2); }
        public static Color ColorHSV() => ColorHSV(0, 1, 0, 1, 0, 1, 1, 1);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0, 1, 0, 1, 1, 1);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1, 1);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            var c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
