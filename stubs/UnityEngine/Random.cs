// Stand-in for the Unity engine (UnityEngine): Random, the engine's shared random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        /// <summary>A float from 0 to 1, both included.</summary>
        public static float value
        {
            get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); }
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min (included) to max (excluded); min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }
    }
}
