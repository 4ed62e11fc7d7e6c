/*
 * Smooths a route through control points with a uniform Catmull-Rom spline. Each segment between
 * two neighbouring points gives a fixed number of samples, starting at its first point. A looped
 * curve also joins the last point back to the first; an open one ends on its last point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxradexFramework.Maths
{
    public static class Intepolator
    {
        /// <summary>
        /// Returns a new list, so it can be enumerated many times. One point gives that point;
        /// no points give an empty list. Fewer than one slice counts as one.
        /// </summary>
        public static List<Vector3> NewCatmullRom(Vector3[] points, int slices, bool loop)
        {
            List<Vector3> result = new List<Vector3>();
            if (points == null || points.Length == 0)
                return result;

            int count = points.Length;
            if (count == 1)
            {
                result.Add(points[0]);
                return result;
            }

            if (slices < 1)
                slices = 1;

            // Open curves repeat their end points as the outer controls.
            int segments = loop ? count : count - 1;
            for (int segment = 0; segment < segments; segment++)
            {
                Vector3 p0 = points[ControlIndex(segment - 1, count, loop)];
                Vector3 p1 = points[ControlIndex(segment, count, loop)];
                Vector3 p2 = points[ControlIndex(segment + 1, count, loop)];
                Vector3 p3 = points[ControlIndex(segment + 2, count, loop)];

                for (int slice = 0; slice < slices; slice++)
                {
                    float t = (float)slice / slices;
                    result.Add(new Vector3(
                        CatmullRom(p0.x, p1.x, p2.x, p3.x, t),
                        CatmullRom(p0.y, p1.y, p2.y, p3.y, t),
                        CatmullRom(p0.z, p1.z, p2.z, p3.z, t)));
                }
            }

            if (!loop)
                result.Add(points[count - 1]);

            return result;
        }

        private static int ControlIndex(int index, int count, bool loop)
        {
            if (loop)
                return ((index % count) + count) % count;

            return index < 0 ? 0 : index >= count ? count - 1 : index;
        }

        private static float CatmullRom(float p0, float p1, float p2, float p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1
                + (p2 - p0) * t
                + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
                + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
