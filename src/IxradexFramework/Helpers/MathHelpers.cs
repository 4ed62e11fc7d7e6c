/*
 * Random draws and a percentage for the game's scripts. Integer draws include both bounds, and
 * every draw accepts its bounds in either order, including equal ones. All draws share one
 * generator.
 */
namespace IxradexFramework.Helpers
{
    public static class MathHelpers
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// An integer from min(a, b) to max(a, b), both included.
        /// </summary>
        public static int Random(int a, int b)
        {
            int low = a < b ? a : b;
            int high = a < b ? b : a;
            return (int)_random.NextInt64(low, (long)high + 1);
        }

        public static int GetRandomNumber(int min, int max)
        {
            return Random(min, max);
        }

        /// <summary>
        /// A uniform float between the two bounds, given in either order.
        /// </summary>
        public static float GetRandomNumber(float min, float max)
        {
            float low = min < max ? min : max;
            float high = min < max ? max : min;
            float value = low + (float)_random.NextDouble() * (high - low);
            return value > high ? high : value;
        }

        /// <summary>
        /// How many percent part is of total; 0 when total is 0.
        /// </summary>
        public static float Percent(float total, float part)
        {
            if (total == 0f)
                return 0f;

            return part / total * 100f;
        }
    }
}
