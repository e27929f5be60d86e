// Stand-in for UnityEngine.Random: Range with Unity's bounds (the int upper bound excluded, the
// float one included).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }
}
