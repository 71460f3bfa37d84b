// Stand-in for the Unity engine (UnityEngine): the geometry behind Physics' queries: nearest points
// on and ray hits with spheres, turned boxes and upright capsules, and whether two convex shapes
// overlap.
using System;

namespace UnityEngine.StandIn
{
    internal static class Shapes
    {
        public static Vector3 ClosestOnBox(Vector3 centre, Vector3 half, Quaternion rotation, Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (position - centre);
            var clamped = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return centre + rotation * clamped;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 position)
        {
            Vector3 ab = b - a;
            float length = ab.sqrMagnitude;
            return length <= 0f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(position - a, ab) / length);
        }

        /// <summary>The point of segment ab nearest to the ray's line (a capsule's ray test uses the ball there).</summary>
        public static Vector3 ClosestOnSegmentToRay(Vector3 a, Vector3 b, Vector3 origin, Vector3 direction)
        {
            Vector3 ab = b - a;
            Vector3 w = a - origin;
            float aa = Vector3.Dot(ab, ab), ad = Vector3.Dot(ab, direction), aw = Vector3.Dot(ab, w), dw = Vector3.Dot(direction, w);
            float denominator = aa - ad * ad;
            float s = denominator > 1e-8f ? Mathf.Clamp01((ad * dw - aw) / denominator) : 0f;
            return a + ab * s;
        }

        public static bool RaycastSphere(Vector3 centre, float radius, Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 offset = origin - centre;
            float b = Vector3.Dot(offset, direction);
            float c = offset.sqrMagnitude - radius * radius;
            distance = 0f;
            normal = -direction;
            if (c <= 0f)
            {
                return true;
            }
            float discriminant = b * b - c;
            if (b > 0f || discriminant < 0f)
            {
                return false;
            }
            distance = -b - Mathf.Sqrt(discriminant);
            if (distance > maxDistance)
            {
                return false;
            }
            normal = (origin + direction * distance - centre).normalized;
            return true;
        }

        /// <summary>The slab test in the box's own frame.</summary>
        public static bool RaycastBox(Vector3 centre, Vector3 half, Quaternion rotation, Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Quaternion inverse = Quaternion.Inverse(rotation);
            Vector3 o = inverse * (origin - centre);
            Vector3 d = inverse * direction;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float ha = axis == 0 ? half.x : axis == 1 ? half.y : half.z;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < -ha || oa > ha)
                    {
                        distance = 0f;
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (-ha - oa) / da;
                float t2 = (ha - oa) / da;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                    enterSign = da > 0f ? -1f : 1f;
                }
                exit = Math.Min(exit, t2);
            }
            distance = Math.Max(0f, enter);
            normal = -direction;
            if (enter > exit || exit < 0f || distance > maxDistance)
            {
                return false;
            }
            if (enter > 0f && enterAxis >= 0)
            {
                normal = rotation * new Vector3(enterAxis == 0 ? enterSign : 0f, enterAxis == 1 ? enterSign : 0f, enterAxis == 2 ? enterSign : 0f);
            }
            return true;
        }

        /// <summary>
        /// Two convex shapes, each given by its nearest-point function, overlap when alternately
        /// projecting a point onto one and the other comes to a point in both.
        /// </summary>
        public static bool Overlap(Func<Vector3, Vector3> a, Func<Vector3, Vector3> b, Vector3 start)
        {
            const float tolerance = 1e-4f;
            Vector3 p = b(start);
            // After 16 rounds without the points meeting within 1e-4, the answer is false, so
            // shapes that barely touch can read as apart. Unity's physics has no such round limit.
            for (int i = 0; i < 16; i++)
            {
                Vector3 onA = a(p);
                if ((onA - p).sqrMagnitude < tolerance * tolerance)
                {
                    return true;
                }
                Vector3 onB = b(onA);
                if ((onB - onA).sqrMagnitude < tolerance * tolerance)
                {
                    return true;
                }
                if ((onB - p).sqrMagnitude < tolerance * tolerance * 1e-2f)
                {
                    return false;
                }
                p = onB;
            }
            return false;
        }
    }
}
