// Stand-in for Unity's Physics queries, RaycastHit and Collision: rays, sphere casts and overlaps tested against
// the world bounding boxes of the active, enabled colliders (spheres by their radius), triggers included (Unity's
// default queriesHitTriggers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Cast gathers the hits from Candidates and sorts them by distance, Raycast keeps the nearest
    /// through Nearest, and the engine step builds each Collision for the OnCollision messages.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        /// <summary>The transform of the rigidbody hit, else of the collider, as in Unity.</summary>
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                return body != null ? body.transform : collider != null ? collider.transform : null;
            }
        }
    }

    /// <summary>
    /// Unity's Collision also gives contact points, relative velocity and the other rigidbody and
    /// transform, but this stub keeps only the other collider, its object and the impulse.
    /// </summary>
    public class Collision
    {
        readonly Rigidbody body;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 impulse)
        {
            collider = other;
            body = otherBody;
            this.impulse = impulse;
        }

        /// <summary>The other collider.</summary>
        public Collider collider { get; }

        /// <summary>The total impulse of the contact this step.</summary>
        public Vector3 impulse { get; }

        /// <summary>The other object: its rigidbody's object, else its collider's.</summary>
        public GameObject gameObject
        {
            get { return body != null ? body.gameObject : collider.gameObject; }
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
            {
                throw new ArgumentNullException(collider1 == null ? "collider1" : "collider2");
            }
            if (!collider1.WantsToRun || !collider2.WantsToRun)
            {
                Debug.LogError("Ignore collision failed. Both colliders need to be activated when calling this IgnoreCollision");
                return;
            }
            EngineHost.SetIgnored(collider1, collider2, ignore);
        }

        #region Rays
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray, out RaycastHit hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, false), out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, 0f, maxDistance, layerMask, false), out hitInfo);
        }

        /// <summary>Every collider on the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            // This stub returns the hits sorted nearest first, while Unity's RaycastAll gives them
            // in no guaranteed order.
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, false).ToArray();
        }

        /// <summary>Every collider the swept sphere meets; those it starts in come first with distance 0, point
        /// zero and the normal against the sweep, as in Unity.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, true).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask))
            {
                // This stub tests each collider's world bounding box, sphere colliders included,
                // while Unity tests the collider's real shape.
                if (c.WorldBounds().SqrDistance(position) <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        static IEnumerable<Collider> Candidates(int layerMask)
        {
            foreach (Collider c in EngineHost.AllComponents<Collider>())
            {
                if (c.running && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    yield return c;
                }
            }
        }

        /// <summary>The hits of a ray (radius 0) or a swept sphere, sorted by distance.</summary>
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool startOverlaps)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return hits;
            }
            Ray ray = new Ray(origin, direction);
            foreach (Collider c in Candidates(layerMask))
            {
                Bounds b = c.WorldBounds();
                b.Expand(2f * radius);
                // A sphere by its radius, other shapes by their bounding box
                bool sphere = c is SphereCollider;
                float distance;
                if (sphere ? (origin - b.center).sqrMagnitude <= b.extents.x * b.extents.x : b.Contains(origin))
                {
                    if (startOverlaps)
                    {
                        hits.Add(new RaycastHit { collider = c, normal = -ray.direction });
                    }
                }
                else if ((sphere ? IntersectSphere(ray, b.center, b.extents.x, out distance) : b.IntersectRay(ray, out distance)) && distance <= maxDistance)
                {
                    Vector3 normal = sphere ? (ray.GetPoint(distance) - b.center).normalized : FaceNormal(b, ray.GetPoint(distance));
                    hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) - normal * radius, normal = normal });
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        // Where a ray from outside a sphere first meets it
        static bool IntersectSphere(Ray ray, Vector3 center, float r, out float distance)
        {
            Vector3 oc = ray.origin - center;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
            return disc >= 0f && distance >= 0f;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // The outward normal of the box face the point lies on
        static Vector3 FaceNormal(Bounds b, Vector3 point)
        {
            Vector3 d = point - b.center;
            Vector3 e = b.extents;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float f = e[i] > 0f ? Mathf.Abs(d[i]) / e[i] : float.MaxValue;
                if (f > best)
                {
                    best = f;
                    axis = i;
                }
            }
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] >= 0f ? 1f : -1f;
            return n;
        }
        #endregion
    }
}
