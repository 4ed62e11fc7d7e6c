/*
 * Stand-in for Unity's Screen: the size of the screen in pixels, 1280 by 720 unless set.
 */
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;
    }
}
