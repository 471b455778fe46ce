// Stand-in for Unity's Joint, HingeJoint and JointLimits: a hinge holds its body to the world at its anchor, so
// the body only turns about the axis (within the limits when useLimits), from the pose it had when the joint
// was first used or its anchor/axis last set.
namespace UnityEngine
{
    public struct JointLimits
    {
        public float min;
        public float max;
    }

    public class Joint : Component
    {
        Vector3 anchorValue;
        Vector3 axisValue = Vector3.right;
        bool captured;
        internal Quaternion startRotation;
        internal Vector3 startPosition;
        internal Vector3 worldAnchor;
        internal Vector3 worldAxis;

        public Vector3 axis
        {
            get { return axisValue; }
            set
            {
                axisValue = value;
                captured = false;
            }
        }

        /// <summary>Takes the current pose as the joint's rest pose.</summary>
        internal void Capture()
        {
            if (!captured)
            {
                Transform t = transform;
                startRotation = t.rotation;
                startPosition = t.position;
                worldAnchor = t.TransformPoint(anchorValue);
                worldAxis = (t.rotation * axisValue).normalized;
                captured = true;
            }
        }
    }

    public class HingeJoint : Joint
    {
        public JointLimits limits;
        public bool useLimits;

        /// <summary>Degrees turned about the axis from the rest pose, -180 to 180.</summary>
        public float angle
        {
            get
            {
                Capture();
                Quaternion q = transform.rotation * Quaternion.Inverse(startRotation);
                float turned = 2f * Mathf.Atan2(Vector3.Dot(new Vector3(q.x, q.y, q.z), worldAxis), q.w) * Mathf.Rad2Deg;
                return Mathf.DeltaAngle(0f, turned);
            }
        }

        /// <summary>Keeps of the body's free motion only the turn about the hinge (angular momentum about the
        /// axis is kept), then places the body on the hinge at its new angle.</summary>
        internal void Turn(Rigidbody body, Vector3 centerOfMass, Vector3 inertia, ref Vector3 v, ref Vector3 w, float dt)
        {
            float from = angle;
            Vector3 a = worldAxis;
            Vector3 r = centerOfMass - worldAnchor;
            r -= a * Vector3.Dot(r, a);
            float ia = Vector3.Dot(inertia, Vector3.Scale(a, a));
            float omega = (body.mass * Vector3.Dot(Vector3.Cross(r, v), a) + ia * Vector3.Dot(w, a)) / (body.mass * r.sqrMagnitude + ia);
            float to = from + omega * dt * Mathf.Rad2Deg;
            if (useLimits && (to < limits.min || to > limits.max))
            {
                to = Mathf.Clamp(to, limits.min, limits.max);
                omega = 0f;
            }
            Quaternion turn = Quaternion.AngleAxis(to, a);
            Transform t = transform;
            t.rotation = turn * startRotation;
            t.position = worldAnchor + turn * (startPosition - worldAnchor);
            w = a * omega;
            v = Vector3.Cross(w, r);
        }
    }
}
