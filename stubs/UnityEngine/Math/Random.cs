// Stand-in for UnityEngine's Random (one shared generator, repeatable after setting seed).
namespace UnityEngine
{
    /// <summary>
    /// A given seed yields System.Random's sequence, not Unity's.
    /// </summary>
    public static class Random
    {
        static int _seed = System.Environment.TickCount;
        static System.Random rng = new System.Random(_seed);

        public static int seed
        {
            get => _seed;
            set { _seed = value; rng = new System.Random(value); }
        }

        public static int Range(int min, int max) => max > min ? min + rng.Next(max - min) : min;
        public static float Range(float min, float max) => min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);
    }
}
