// Stand-in for Unity's Rigidbody, ForceMode and RigidbodyConstraints: each fixed step a body moves by its velocity,
// forces, gravity and drag, lands (with friction) on the floor at y = 0 or on the top of a collider under it,
// turns about its HingeJoint if it has one, and falls asleep once it has been still for a while.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        // Unity's defaults: sleep threshold (kinetic energy per mass), time still before sleeping, top spin (rad/s),
        // friction of the default material
        const float SleepEnergy = 0.005f;
        const float SleepDelay = 0.4f;
        const float MaxAngularSpeed = 7f;
        const float Friction = 0.6f;

        Vector3 velocityValue;
        Vector3 angularVelocityValue;
        Vector3 pushLinear;
        Vector3 pushAngular;
        bool kinematic;
        bool sleeping;
        float stillTime;
        Vector3? movePosition;
        Quaternion? moveRotation;
        Vector3 lastPosition;
        Quaternion lastRotation;
        /// <summary>The velocity of the last step before landing stopped it: collision impulses use it.</summary>
        internal Vector3 stepVelocity;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;

        public Vector3 velocity
        {
            get { return velocityValue; }
            set
            {
                velocityValue = value;
                WakeUp();
            }
        }

        public Vector3 angularVelocity
        {
            get { return angularVelocityValue; }
            set
            {
                angularVelocityValue = value;
                WakeUp();
            }
        }

        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                if (value)
                {
                    velocityValue = angularVelocityValue = Vector3.zero;
                }
                WakeUp();
            }
        }

        /// <summary>
        /// Here the setter moves the transform at once. Unity's Rigidbody.position moves the body
        /// and updates the transform only after the next physics step.
        /// </summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        #region Forces
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!kinematic)
            {
                pushLinear += Change(force, mode, mass);
                WakeUp();
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!kinematic)
            {
                Vector3 change = Change(torque, mode, 1f);
                if (mode == ForceMode.Force || mode == ForceMode.Impulse)
                {
                    // Inertia here is that of a solid box the size of the body's bounds. Unity
                    // computes the inertia tensor from the actual colliders and exposes it as
                    // inertiaTensor.
                    Vector3 inertia = Inertia();
                    change = new Vector3(change.x / inertia.x, change.y / inertia.y, change.z / inertia.z);
                }
                pushAngular += change;
                WakeUp();
            }
        }

        static Vector3 Change(Vector3 amount, ForceMode mode, float m)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return amount * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return amount / m;
                default:
                    return amount;
            }
        }

        /// <summary>Moves the body there during the next fixed step.</summary>
        public void MovePosition(Vector3 position)
        {
            movePosition = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            moveRotation = rot;
        }
        #endregion

        #region Sleep
        public void Sleep()
        {
            sleeping = true;
            velocityValue = angularVelocityValue = Vector3.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
            stillTime = 0f;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }
        #endregion

        #region Step
        /// <summary>One fixed step of the body (EngineHost.PhysicsStep).</summary>
        internal void Step(float dt)
        {
            Transform t = transform;
            if (movePosition.HasValue)
            {
                t.position = movePosition.Value;
                movePosition = null;
            }
            if (moveRotation.HasValue)
            {
                t.rotation = moveRotation.Value;
                moveRotation = null;
            }
            if (t.position != lastPosition || t.rotation != lastRotation)
            {
                WakeUp();
            }
            stepVelocity = Vector3.zero;
            if (kinematic || sleeping)
            {
                pushLinear = pushAngular = Vector3.zero;
                if (!sleeping)
                {
                    Settle(0f, dt);
                }
                Remember(t);
                return;
            }
            Vector3 v = velocityValue + pushLinear;
            Vector3 w = angularVelocityValue + pushAngular;
            pushLinear = pushAngular = Vector3.zero;
            if (useGravity)
            {
                v += Physics.gravity * dt;
            }
            v = Freeze(v * (1f / (1f + drag * dt)), (int)constraints >> 1);
            w = Freeze(w * (1f / (1f + angularDrag * dt)), (int)constraints >> 4);
            if (w.magnitude > MaxAngularSpeed)
            {
                w = w.normalized * MaxAngularSpeed;
            }
            bool hasBox = BodyBounds(out Bounds box);
            HingeJoint hinge = GetComponent<HingeJoint>();
            stepVelocity = v;
            if (hinge != null)
            {
                hinge.Turn(this, hasBox ? box.center : t.position, Inertia(), ref v, ref w, dt);
            }
            else
            {
                float bottom = hasBox ? box.min.y : t.position.y;
                t.position += v * dt;
                if (w != Vector3.zero)
                {
                    t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
                }
                box = hasBox ? new Bounds(box.center + v * dt, box.size) : new Bounds(t.position, Vector3.zero);
                // Contacts only push the body upward out of what lies beneath it. Unity resolves
                // contacts from every side, but in this stub nothing stops sideways motion or a
                // rise into something above.
                float lift = EngineHost.SupportUnder(this, box, bottom) - (bottom + v.y * dt);
                if (lift > 0f)
                {
                    // Landed: the support stops the fall, and its friction (Unity's default 0.6) slows the
                    // sliding and spinning in proportion to the fall it stopped
                    t.position += Vector3.up * lift;
                    // Friction here is always 0.6, whatever the colliders' materials are. Unity
                    // combines the physic materials of the two colliders in contact.
                    float grip = Friction * Mathf.Max(-v.y, 0f);
                    Vector3 slide = Vector3.MoveTowards(new Vector3(v.x, 0f, v.z), Vector3.zero, grip);
                    v = new Vector3(slide.x, Mathf.Max(v.y, 0f), slide.z);
                    w = Vector3.MoveTowards(w, Vector3.zero, grip * 2f);
                }
            }
            velocityValue = v;
            angularVelocityValue = w;
            Settle(0.5f * (v.sqrMagnitude + w.sqrMagnitude), dt);
            Remember(t);
        }

        void Settle(float energy, float dt)
        {
            stillTime = energy < SleepEnergy ? stillTime + dt : 0f;
            if (stillTime >= SleepDelay)
            {
                Sleep();
            }
        }

        void Remember(Transform t)
        {
            lastPosition = t.position;
            lastRotation = t.rotation;
        }

        static Vector3 Freeze(Vector3 v, int axes)
        {
            return new Vector3((axes & 1) != 0 ? 0f : v.x, (axes & 2) != 0 ? 0f : v.y, (axes & 4) != 0 ? 0f : v.z);
        }

        /// <summary>The box around the body's own solid colliders (its object's and its children's).</summary>
        internal bool BodyBounds(out Bounds box)
        {
            box = new Bounds();
            bool found = false;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.running && !c.isTrigger && c.attachedRigidbody == this)
                {
                    Bounds b = c.WorldBounds();
                    if (found)
                    {
                        box.Encapsulate(b);
                    }
                    else
                    {
                        box = b;
                    }
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Inertia about the world axes through the centre, as for a solid box of the body's bounds.</summary>
        Vector3 Inertia()
        {
            Vector3 e = BodyBounds(out Bounds box) ? box.extents : new Vector3(0.5f, 0.5f, 0.5f);
            Vector3 sq = Vector3.Scale(e, e);
            float k = mass / 3f;
            return new Vector3(Mathf.Max(k * (sq.y + sq.z), 1e-4f), Mathf.Max(k * (sq.x + sq.z), 1e-4f), Mathf.Max(k * (sq.x + sq.y), 1e-4f));
        }
        #endregion
    }
}
