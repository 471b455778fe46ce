// Stand-in for Unity's Collider, BoxCollider, SphereCollider and CapsuleCollider: shapes known by their world
// bounding box, which the stand-in's physics (EngineHost.Physics.cs) tests for overlaps, rays and landing.
namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledValue = true;

        public bool isTrigger;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (gameObject != null)
                {
                    EngineHost.RefreshComponent(this);
                }
            }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>The world bounding box; empty while the collider is disabled or its object inactive.</summary>
        public Bounds bounds
        {
            get { return running && !destroyed ? WorldBounds() : new Bounds(); }
        }

        internal override bool WantsToRun
        {
            get { return enabledValue && gameObject.activeInHierarchy; }
        }

        // Unity forgets IgnoreCollision pairs when a collider is deactivated
        internal override void EngineDisable()
        {
            EngineHost.ForgetIgnored(this);
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>The world box around a box of these half extents (scaled, along the object's axes).</summary>
        internal Bounds OrientedBox(Vector3 localCenter, Vector3 half)
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 x = Abs(r * Vector3.right) * half.x;
            Vector3 y = Abs(r * Vector3.up) * half.y;
            Vector3 z = Abs(r * Vector3.forward) * half.z;
            return new Bounds(t.TransformPoint(localCenter), (x + y + z) * 2f);
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return OrientedBox(center, Vector3.Scale(size * 0.5f, Abs(transform.lossyScale)));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = Abs(transform.lossyScale);
            float r = radius * Mathf.Max(s.x, s.y, s.z);
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
        public int direction = 1;

        internal override Bounds WorldBounds()
        {
            Vector3 s = Abs(transform.lossyScale);
            int a = Mathf.Clamp(direction, 0, 2);
            float r = radius * Mathf.Max(a == 0 ? 0f : s.x, a == 1 ? 0f : s.y, a == 2 ? 0f : s.z);
            Vector3 half = new Vector3(r, r, r);
            half[a] = Mathf.Max(height * 0.5f * s[a], r);
            return OrientedBox(center, half);
        }
    }
}
