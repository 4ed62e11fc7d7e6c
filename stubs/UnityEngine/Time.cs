/*
 * Stand-in for Unity's Time: every frame is one fixed step of 0.02 s, so deltaTime is the same in
 * Update and FixedUpdate.
 */
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 0.02f;

        internal static double Now;

        public static float deltaTime { get { return Step; } }

        public static float fixedDeltaTime { get { return Step; } }

        public static float time { get { return (float)Now; } }

        public static int frameCount { get; internal set; }
    }
}
