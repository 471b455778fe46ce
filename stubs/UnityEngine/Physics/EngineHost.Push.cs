// Stand-in only (not a Unity API): the contact push of the stand-in's physics. Two solid, non-kinematic bodies
// whose boxes overlap side by side are moved apart along the shallower horizontal axis, each by the other's share
// of their two masses, as Unity's solver separates them: the player walking into a chair pushes it ahead. Bodies
// resting one on the other are left to the landing, hinged ones to their hinge.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static void SeparateBodies()
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape p = shapes[i], q = shapes[j];
                    if (!Pushable(p) || !Pushable(q) || p.body == q.body || !p.bounds.Intersects(q.bounds)
                        || ignoredPairs.Contains(PairKey(p.collider, q.collider)))
                    {
                        continue;
                    }
                    Vector3 d = q.bounds.center - p.bounds.center;
                    Vector3 e = p.bounds.extents + q.bounds.extents;
                    Vector3 depth = new Vector3(e.x - Mathf.Abs(d.x), e.y - Mathf.Abs(d.y), e.z - Mathf.Abs(d.z));
                    if (Mathf.Min(depth.x, depth.z) >= depth.y)
                    {
                        continue;
                    }
                    Vector3 apart = depth.x < depth.z
                        ? new Vector3(d.x >= 0f ? depth.x : -depth.x, 0f, 0f)
                        : new Vector3(0f, 0f, d.z >= 0f ? depth.z : -depth.z);
                    float share = p.body.mass / (p.body.mass + q.body.mass);
                    Shift(p.body, -apart * (1f - share));
                    Shift(q.body, apart * share);
                }
            }
        }

        static bool Pushable(Shape s)
        {
            return s.moving && !s.collider.isTrigger && s.body.detectCollisions && !s.body.isKinematic
                && s.body.GetComponent<HingeJoint>() == null;
        }

        // Moves the body and refreshes the boxes of its colliders
        static void Shift(Rigidbody body, Vector3 move)
        {
            body.transform.position += move;
            for (int k = 0; k < shapes.Count; k++)
            {
                Shape s = shapes[k];
                if (s.body == body)
                {
                    s.bounds = s.collider.WorldBounds();
                    shapes[k] = s;
                }
            }
        }
    }
}
