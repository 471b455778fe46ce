// Stand-in only (not a Unity API): the stand-in's physics step. After FixedUpdate it moves the rigidbodies, pushes
// apart the moving bodies that walk into each other, pushes them back out of the solid colliders that have no body
// or a kinematic one (walls, fixed furniture, a locked door), then finds the overlapping colliders (boxes by their
// bounds, spheres by their radius) and sends OnTrigger/OnCollision Enter, Stay and Exit by Unity's rules.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        struct Shape
        {
            public Collider collider;
            public Rigidbody body;
            public Bounds bounds;
            /// <summary>The bounds at the start of the step.</summary>
            public Bounds start;
            public bool moving;
        }

        const float LandingSkin = 0.01f;
        static readonly List<Shape> shapes = new List<Shape>();
        static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
        // The touching pairs of the last step, keyed by the two instance ids (lower first) and trigger or not
        static Dictionary<(int, int, bool), (Collider a, Collider b)> contacts = new Dictionary<(int, int, bool), (Collider a, Collider b)>();

        static partial void PhysicsStep(float dt)
        {
            CollectShapes();
            foreach (Rigidbody body in AllComponents<Rigidbody>())
            {
                if (body.running)
                {
                    body.Step(dt);
                }
            }
            // Only the rigidbodies moved: refresh the boxes of their colliders
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape s = shapes[i];
                if (s.moving)
                {
                    s.bounds = s.collider.WorldBounds();
                    shapes[i] = s;
                }
            }
            Separate();
            Block();
            UpdateContacts();
        }

        static partial void ResetPhysics()
        {
            shapes.Clear();
            ignoredPairs.Clear();
            contacts.Clear();
            LayerMask.ResetNames();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
        }

        static void CollectShapes()
        {
            shapes.Clear();
            foreach (Collider c in AllComponents<Collider>())
            {
                if (c.running)
                {
                    Rigidbody body = c.attachedRigidbody;
                    Bounds b = c.WorldBounds();
                    shapes.Add(new Shape { collider = c, body = body, bounds = b, start = b, moving = body != null });
                }
            }
        }

        #region IgnoreCollision
        static (int, int) PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        internal static void SetIgnored(Collider a, Collider b, bool ignore)
        {
            if (ignore)
            {
                ignoredPairs.Add(PairKey(a, b));
            }
            else
            {
                ignoredPairs.Remove(PairKey(a, b));
            }
        }

        internal static void ForgetIgnored(Collider c)
        {
            int id = c.GetInstanceID();
            ignoredPairs.RemoveWhere(p => p.Item1 == id || p.Item2 == id);
        }

        static bool IgnoredWithBody(Collider c, Rigidbody body)
        {
            foreach (Shape s in shapes)
            {
                if (s.body == body && ignoredPairs.Contains(PairKey(s.collider, c)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>The height a falling body lands on: the top of a solid collider under its box that its bottom
        /// was above at the start of the step, else the floor at y = 0, which lifts whatever sinks below it.</summary>
        internal static float SupportUnder(Rigidbody body, Bounds box, float bottom)
        {
            float support = 0f;
            if (!body.detectCollisions)
            {
                return support;
            }
            foreach (Shape s in shapes)
            {
                Bounds b = s.bounds;
                bool under = b.min.x <= box.max.x && b.max.x >= box.min.x && b.min.z <= box.max.z && b.max.z >= box.min.z;
                if (under && b.max.y > support && b.max.y <= bottom + LandingSkin && !s.collider.isTrigger && s.body != body
                    && (s.body == null || s.body.detectCollisions) && !IgnoredWithBody(s.collider, body))
                {
                    support = b.max.y;
                }
            }
            return support;
        }

        #region Pushing
        /// <summary>Two moving (non-kinematic, hingeless) bodies whose solid boxes overlap side by side are pushed
        /// apart along the shallower horizontal axis, each by the other's share of their mass, and go on at their
        /// common velocity along it: the player walking into a crate pushes it.</summary>
        static void Separate()
        {
            List<int> pushable = Pushable();
            for (int a = 0; a < pushable.Count; a++)
            {
                for (int b = a + 1; b < pushable.Count; b++)
                {
                    Shape p = shapes[pushable[a]], q = shapes[pushable[b]];
                    Vector3 overlap = Vector3.Min(p.bounds.max, q.bounds.max) - Vector3.Max(p.bounds.min, q.bounds.min);
                    if (p.body == q.body || overlap.x <= 0f || overlap.z <= 0f || overlap.y <= LandingSkin || ignoredPairs.Contains(PairKey(p.collider, q.collider)))
                    {
                        continue;
                    }
                    Vector3 n = overlap.x < overlap.z ? Vector3.right * Mathf.Sign(q.bounds.center.x - p.bounds.center.x) : Vector3.forward * Mathf.Sign(q.bounds.center.z - p.bounds.center.z);
                    float depth = Mathf.Min(overlap.x, overlap.z);
                    float share = p.body.mass / (p.body.mass + q.body.mass);
                    p.body.transform.position -= n * (depth * (1f - share));
                    q.body.transform.position += n * (depth * share);
                    float vp = Vector3.Dot(p.body.velocity, n), vq = Vector3.Dot(q.body.velocity, n);
                    if (vp > vq)
                    {
                        float common = vp * share + vq * (1f - share);
                        p.body.velocity += n * (common - vp);
                        q.body.velocity += n * (common - vq);
                    }
                    Moved(p.body);
                    Moved(q.body);
                }
            }
        }

        // The solid shapes of the moving (non-kinematic, hingeless) bodies
        static List<int> Pushable()
        {
            List<int> pushable = new List<int>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape s = shapes[i];
                if (s.body != null && !s.collider.isTrigger && !s.body.isKinematic && s.body.detectCollisions && s.body.GetComponent<HingeJoint>() == null)
                {
                    pushable.Add(i);
                }
            }
            return pushable;
        }

        // Refreshes the boxes of a body's colliders after it was pushed
        static void Moved(Rigidbody body)
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape s = shapes[i];
                if (s.body == body)
                {
                    s.bounds = s.collider.WorldBounds();
                    shapes[i] = s;
                }
            }
        }

        /// <summary>A moving body's solid box that ends the step inside a solid one with no body or a kinematic
        /// one (a wall, fixed furniture, a locked door's leaf; not one of its own parts) is pushed back out along
        /// the axis it is least deep in, to the side it stood on at the step's start, and its velocity into it is
        /// cancelled: walls stop the moving bodies as the floor does.</summary>
        static void Block()
        {
            foreach (int i in Pushable())
            {
                Transform own = shapes[i].body.transform;
                for (int j = 0; j < shapes.Count; j++)
                {
                    Shape p = shapes[i], q = shapes[j];
                    if (q.collider.isTrigger || Dynamic(q.body) || (q.body != null && !q.body.detectCollisions) || q.collider.transform.IsChildOf(own))
                    {
                        continue;
                    }
                    Vector3 overlap = Vector3.Min(p.bounds.max, q.bounds.max) - Vector3.Max(p.bounds.min, q.bounds.min);
                    if (overlap.x <= 0f || overlap.z <= 0f || overlap.y <= LandingSkin || ignoredPairs.Contains(PairKey(p.collider, q.collider)))
                    {
                        continue;
                    }
                    int axis = overlap.x < overlap.z ? (overlap.x < overlap.y ? 0 : 1) : (overlap.z < overlap.y ? 2 : 1);
                    float side = p.start.center[axis] - q.start.center[axis];
                    Vector3 n = Vector3.zero;
                    n[axis] = Mathf.Sign(side != 0f ? side : p.bounds.center[axis] - q.bounds.center[axis]);
                    float depth = n[axis] > 0f ? q.bounds.max[axis] - p.bounds.min[axis] : p.bounds.max[axis] - q.bounds.min[axis];
                    p.body.transform.position += n * depth;
                    float into = Vector3.Dot(p.body.velocity, n);
                    if (into < 0f)
                    {
                        p.body.velocity -= n * into;
                    }
                    Moved(p.body);
                }
            }
        }
        #endregion

        #region Contacts
        static void UpdateContacts()
        {
            Dictionary<(int, int, bool), (Collider a, Collider b)> now = new Dictionary<(int, int, bool), (Collider a, Collider b)>();
            // Pairs with a rigidbody on the first side: each moving shape against the static ones and the later moving ones
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = 0; j < shapes.Count && shapes[i].moving; j++)
                {
                    Shape p = shapes[i], q = shapes[j];
                    if ((j > i || !q.moving) && Touching(p, q, out bool trigger))
                    {
                        (int, int) key = PairKey(p.collider, q.collider);
                        now[(key.Item1, key.Item2, trigger)] = (p.collider, q.collider);
                    }
                }
            }
            Dictionary<(int, int, bool), (Collider a, Collider b)> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(int, int, bool), (Collider a, Collider b)> pair in before)
            {
                (Collider a, Collider b) c = pair.Value;
                // Unity sends no Exit when a collider is disabled, deactivated or destroyed
                if (!now.ContainsKey(pair.Key) && c.a.running && c.b.running && !c.a.destroyed && !c.b.destroyed)
                {
                    Notify(c, pair.Key.Item3, "Exit", false);
                }
            }
            foreach (KeyValuePair<(int, int, bool), (Collider a, Collider b)> pair in now)
            {
                bool stay = before.ContainsKey(pair.Key);
                Notify(pair.Value, pair.Key.Item3, stay ? "Stay" : "Enter", stay);
            }
        }

        // Unity's rule: a trigger contact needs a rigidbody on one side, a collision a non-kinematic one
        static bool Touching(Shape p, Shape q, out bool trigger)
        {
            trigger = p.collider.isTrigger || q.collider.isTrigger;
            if (!p.bounds.Intersects(q.bounds) || p.body == q.body || !SphereReaches(p, q) || !SphereReaches(q, p))
            {
                return false;
            }
            if ((p.body != null && !p.body.detectCollisions) || (q.body != null && !q.body.detectCollisions))
            {
                return false;
            }
            if (!trigger && !Dynamic(p.body) && !Dynamic(q.body))
            {
                return false;
            }
            return !ignoredPairs.Contains(PairKey(p.collider, q.collider));
        }

        // A sphere touches what lies within its radius, not all its bounding box holds
        static bool SphereReaches(Shape sphere, Shape other)
        {
            if (!(sphere.collider is SphereCollider))
            {
                return true;
            }
            float r = sphere.bounds.extents.x;
            if (other.collider is SphereCollider)
            {
                r += other.bounds.extents.x;
                return (other.bounds.center - sphere.bounds.center).sqrMagnitude <= r * r;
            }
            return other.bounds.SqrDistance(sphere.bounds.center) <= r * r;
        }

        static bool Dynamic(Rigidbody body)
        {
            return body != null && !body.isKinematic;
        }

        static void Notify((Collider a, Collider b) c, bool trigger, string phase, bool stay)
        {
            Rigidbody ba = c.a.attachedRigidbody, bb = c.b.attachedRigidbody;
            if (trigger)
            {
                SendPhysicsMessage(c.a, ba, "OnTrigger" + phase, c.b);
                SendPhysicsMessage(c.b, bb, "OnTrigger" + phase, c.a);
                return;
            }
            // Unity sends no OnCollisionStay while the bodies sleep
            if (stay && !(Dynamic(ba) && !ba.IsSleeping()) && !(Dynamic(bb) && !bb.IsSleeping()))
            {
                return;
            }
            Vector3 impulse = phase == "Exit" ? Vector3.zero : Impulse(ba, bb);
            SendPhysicsMessage(c.a, ba, "OnCollision" + phase, new Collision(c.b, bb, impulse));
            SendPhysicsMessage(c.b, bb, "OnCollision" + phase, new Collision(c.a, ba, -impulse));
        }

        // The momentum the contact takes: relative velocity times the reduced mass of the moving bodies
        static Vector3 Impulse(Rigidbody ba, Rigidbody bb)
        {
            Vector3 va = Dynamic(ba) ? ba.stepVelocity : Vector3.zero;
            Vector3 vb = Dynamic(bb) ? bb.stepVelocity : Vector3.zero;
            float inverseMass = (Dynamic(ba) ? 1f / ba.mass : 0f) + (Dynamic(bb) ? 1f / bb.mass : 0f);
            return (va - vb) / inverseMass;
        }

        /// <summary>Sends a physics message to the scripts of the collider's object and of its rigidbody's
        /// object; as in Unity, disabled scripts get it too.</summary>
        static void SendPhysicsMessage(Collider self, Rigidbody body, string message, object arg)
        {
            SendToObject(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject)
            {
                SendToObject(body.gameObject, message, arg);
            }
        }

        static void SendToObject(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    MethodInfo m = MessageCache.Find(mb.GetType(), message);
                    if (m != null)
                    {
                        CallMessage(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
                    }
                }
            }
        }
        #endregion
    }
}
