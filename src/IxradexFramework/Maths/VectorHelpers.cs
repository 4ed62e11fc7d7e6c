/*
 * Distances between positions: the full 3-D one, and the one in the x-y plane that ignores depth.
 */
using System;
using UnityEngine;

namespace IxradexFramework.Maths
{
    public static class VectorHelpers
    {
        public static float Vector3Distance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            float dz = a.z - b.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public static float Vector3DistanceWithoutZ(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
