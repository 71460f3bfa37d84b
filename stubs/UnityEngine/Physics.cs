// Stand-in for the Unity engine (UnityEngine): Physics, the queries over the live colliders (spheres,
// boxes, or the bare position of a plain Collider): overlaps, rays and box casts, triggers
// included. Nothing moves by physics here; each frame the player loop calls Simulate, which sends
// OnTriggerEnter, OnTriggerStay and OnTriggerExit to the scripts of both objects of every pair of
// overlapping colliders of which one is a trigger. Unlike Unity, neither needs a Rigidbody.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        private static List<Collider> LiveColliders(int layerMask)
        {
            var live = new List<Collider>();
            foreach (Object o in Object.FindAll(typeof(Collider), false))
            {
                var collider = (Collider)o;
                if (collider.IsLive && (layerMask & (1 << collider.gameObject.layer)) != 0)
                {
                    live.Add(collider);
                }
            }
            return live;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return LiveColliders(layerMask).FindAll(c => (c.ClosestPointOfShape(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            Func<Vector3, Vector3> box = p => Shapes.ClosestOnBox(center, halfExtents, orientation, p);
            return LiveColliders(layerMask).FindAll(c => Shapes.Overlap(c.ClosestPointOfShape, box, center)).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask);
            hitInfo = default(RaycastHit);
            foreach (RaycastHit hit in hits)
            {
                if (hitInfo.collider == null || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                }
            }
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask);
        }

        /// <summary>
        /// The box swept along direction, taken as a ray from its centre against the colliders
        /// grown by the box's reach across the direction.
        /// </summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 along = direction.normalized;
            Vector3 corner = orientation * halfExtents;
            Vector3 corner2 = orientation * new Vector3(-halfExtents.x, halfExtents.y, halfExtents.z);
            Vector3 corner3 = orientation * new Vector3(halfExtents.x, -halfExtents.y, halfExtents.z);
            float reach = 0f;
            // Unity sweeps the exact box. Here the box becomes a cylinder around the ray, with a
            // radius equal to the farthest corner's distance from the axis, so hits can reach
            // wider than the box. Four corners suffice because each of the other four is the
            // negative of one of them and lies just as far from the axis. For example, with half
            // extents (1, 1, 1), no rotation and direction (0, 0, 1), corner (1, 1, 1) lies √2 ≈
            // 1.41 from the axis. Colliders are therefore grown by 1.41, though the box reaches
            // only 1 along x.
            foreach (Vector3 c in new[] { corner, corner2, corner3, orientation * new Vector3(halfExtents.x, halfExtents.y, -halfExtents.z) })
            {
                reach = Mathf.Max(reach, (c - along * Vector3.Dot(c, along)).magnitude);
            }
            return Cast(center, along, reach, maxDistance, layerMask);
        }

        private static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float inflate, float maxDistance, int layerMask)
        {
            Vector3 unit = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider collider in LiveColliders(layerMask))
            {
                if (collider.RaycastShape(origin, unit, inflate, maxDistance, out float distance, out Vector3 normal))
                {
                    Vector3 point = distance > 0f ? collider.ClosestPointOfShape(origin + unit * distance) : Vector3.zero;
                    hits.Add(new RaycastHit { m_Collider = collider, distance = distance, normal = normal, point = point });
                }
            }
            return hits.ToArray();
        }

        /// <summary>One physics step: the trigger messages of this frame.</summary>
        internal static void Simulate()
        {
            List<Collider> live = LiveColliders(AllLayers);
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((a.isTrigger || b.isTrigger) && !ReferenceEquals(a.gameObject, b.gameObject)
                        && Shapes.Overlap(a.ClosestPointOfShape, b.ClosestPointOfShape, a.WorldCenter))
                    {
                        touching.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                    }
                }
            }
            HashSet<(Collider, Collider)> before = s_Touching;
            s_Touching = touching;
            foreach ((Collider a, Collider b) in touching)
            {
                SendTrigger(before.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            }
            foreach ((Collider a, Collider b) in before)
            {
                if (!touching.Contains((a, b)) && a.IsLive && b.IsLive)
                {
                    SendTrigger("OnTriggerExit", a, b);
                }
            }
        }

        private static void SendTrigger(string message, Collider a, Collider b)
        {
            Send(message, a.gameObject, b);
            Send(message, b.gameObject, a);
        }

        private static void Send(string message, GameObject target, Collider other)
        {
            if (!target || !target.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in target.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && Scripts.Find(behaviour.GetType(), message, 1) != null)
                {
                    Scripts.Send(behaviour, message, other);
                }
            }
        }
    }
}
