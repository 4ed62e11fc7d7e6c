/*
 * Stand-in for Unity's Random: random numbers, points and directions, all drawn from one shared
 * System.Random.
 */
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unseeded, and with no InitState or state property as Unity's Random has, so a run's
        /// numbers cannot be repeated.
        /// </summary>
        static readonly System.Random Source = new System.Random();

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)(Source.Next() / (double)(int.MaxValue - 1)); }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    float sqr = p.sqrMagnitude;
                    if (sqr <= 1f && sqr > 1e-4f)
                        return p / (float)Math.Sqrt(sqr);
                }
            }
        }
    }
}
