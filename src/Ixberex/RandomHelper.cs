namespace Ixberex
{
    /// <summary>
    /// Random numbers from one generator, which <see cref="seed"/> restarts.
    /// </summary>
    public static class RandomHelper
    {
        private static System.Random m_Random = new System.Random();

        public static int seed
        {
            set
            {
                m_Random = new System.Random(value);
            }
        }

        /// <summary>An int from min up to but not including max.</summary>
        public static int Range(int min, int max)
        {
            return m_Random.Next(min, max);
        }

        /// <summary>A float from min to max.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)m_Random.NextDouble() * (max - min);
        }
    }
}
