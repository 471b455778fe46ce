// Stand-in for Unity's Quaternion: rotations with Unity's conventions (Euler applies Z, then X, then Y; eulerAngles in 0..360; dot-based ==).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>, IFormattable
    {
        public const float kEpsilon = 0.000001F;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0F, 0F, 0F, 1F); } }

        #region Operators

        // Combines rotations: rhs is applied first, then lhs
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        // Rotates the point
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x * 2F;
            float y = rotation.y * 2F;
            float z = rotation.z * 2F;
            float xx = rotation.x * x;
            float yy = rotation.y * y;
            float zz = rotation.z * z;
            float xy = rotation.x * y;
            float xz = rotation.x * z;
            float yz = rotation.y * z;
            float wx = rotation.w * x;
            float wy = rotation.w * y;
            float wz = rotation.w * z;

            Vector3 res;
            res.x = (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
            res.y = (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z;
            res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z;
            return res;
        }

        static bool IsEqualUsingDot(float dot)
        {
            // Returns false in the presence of NaN values.
            return dot > 1.0f - kEpsilon;
        }

        // True when both are (nearly) the same rotation, as Unity tests it
        public static bool operator ==(Quaternion lhs, Quaternion rhs)
        {
            return IsEqualUsingDot(Dot(lhs, rhs));
        }

        public static bool operator !=(Quaternion lhs, Quaternion rhs)
        {
            return !(lhs == rhs);
        }

        #endregion

        #region Basic functions

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        // Angle in degrees between two rotations
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1.0F);
            return IsEqualUsingDot(dot) ? 0.0f : (float)Math.Acos(dot) * 2.0F * Mathf.Rad2Deg;
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon)
                return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public Quaternion normalized { get { return Normalize(this); } }

        #endregion

        #region Construction

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag < Vector3.kEpsilon)
                return identity;
            float half = angle * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin(half) / mag;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Rotation of z degrees around Z, then x around X, then y around Y (Unity's order)
        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * Mathf.Deg2Rad * 0.5f;
            float hy = y * Mathf.Deg2Rad * 0.5f;
            float hz = z * Mathf.Deg2Rad * 0.5f;
            Quaternion qX = new Quaternion((float)Math.Sin(hx), 0F, 0F, (float)Math.Cos(hx));
            Quaternion qY = new Quaternion(0F, (float)Math.Sin(hy), 0F, (float)Math.Cos(hy));
            Quaternion qZ = new Quaternion(0F, 0F, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return (qY * qX) * qZ;
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public Vector3 eulerAngles
        {
            get { return MakePositive(ToEulerDegrees(this)); }
            set { this = Euler(value); }
        }

        // Matrix R = Ry * Rx * Rz; read the angles back from it
        static Vector3 ToEulerDegrees(Quaternion q)
        {
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
            double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            if (n < 1e-30)
                return Vector3.zero;
            qx /= n; qy /= n; qz /= n; qw /= n;

            double m00 = 1 - 2 * (qy * qy + qz * qz);
            double m01 = 2 * (qx * qy - qw * qz);
            double m02 = 2 * (qx * qz + qw * qy);
            double m10 = 2 * (qx * qy + qw * qz);
            double m11 = 1 - 2 * (qx * qx + qz * qz);
            double m12 = 2 * (qy * qz - qw * qx);
            double m22 = 1 - 2 * (qx * qx + qy * qy);

            double ex, ey, ez;
            if (m12 < 0.9999995)
            {
                if (m12 > -0.9999995)
                {
                    ex = Math.Asin(-m12);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    // looking straight down/up: only Y - Z is defined, keep Z at 0
                    ex = Math.PI * 0.5;
                    ey = Math.Atan2(m01, m00);
                    ez = 0;
                }
            }
            else
            {
                ex = -Math.PI * 0.5;
                ey = Math.Atan2(-m01, m00);
                ez = 0;
            }
            const double r2d = 180.0 / Math.PI;
            return new Vector3((float)(ex * r2d), (float)(ey * r2d), (float)(ez * r2d));
        }

        // Brings each angle into 0..360 as Unity does (tiny negatives are left as they are)
        static Vector3 MakePositive(Vector3 euler)
        {
            float negativeFlip = -0.0001f * Mathf.Rad2Deg;
            float positiveFlip = 360.0f + negativeFlip;

            if (euler.x < negativeFlip)
                euler.x += 360.0f;
            else if (euler.x > positiveFlip)
                euler.x -= 360.0f;

            if (euler.y < negativeFlip)
                euler.y += 360.0f;
            else if (euler.y > positiveFlip)
                euler.y -= 360.0f;

            if (euler.z < negativeFlip)
                euler.z += 360.0f;
            else if (euler.z > positiveFlip)
                euler.z -= 360.0f;

            return euler;
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // Rotation whose Z axis looks along forward and whose Y axis is as close to upwards as possible
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float mag = forward.magnitude;
            if (mag < Vector3.kEpsilon)
            {
                Debug.Log("Look rotation viewing vector is zero");
                return identity;
            }
            Vector3 zAxis = forward / mag;
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            float xMag = xAxis.magnitude;
            if (xMag < Vector3.kEpsilon)
            {
                // upwards is parallel to forward: the shortest turn from Z to forward
                return FromToRotation(Vector3.forward, zAxis);
            }
            xAxis /= xMag;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return FromBasis(xAxis, yAxis, zAxis);
        }

        // Shortest rotation that turns fromDirection onto toDirection
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 from = Vector3.Normalize(fromDirection);
            Vector3 to = Vector3.Normalize(toDirection);
            if (from == Vector3.zero || to == Vector3.zero)
                return identity;

            float e = Vector3.Dot(from, to);
            if (e < -1.0f + kEpsilon)
            {
                // opposite: half a turn around an axis normal to from (picked as Unity's Moller-Hughes code does)
                Vector3 a = new Vector3(Math.Abs(from.x), Math.Abs(from.y), Math.Abs(from.z));
                Vector3 basis;
                if (a.x < a.y)
                    basis = a.x < a.z ? Vector3.right : Vector3.forward;
                else
                    basis = a.y < a.z ? Vector3.up : Vector3.forward;
                Vector3 axis = Vector3.Normalize(Vector3.Cross(basis, from));
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }

            Vector3 c = Vector3.Cross(from, to);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1.0f + e));
        }

        // Quaternion of the rotation matrix whose columns are the given axes (Shoemake's method, as Unity)
        static Quaternion FromBasis(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
        {
            // m[row, col]: column 0 = xAxis, 1 = yAxis, 2 = zAxis
            float[,] m =
            {
                { xAxis.x, yAxis.x, zAxis.x },
                { xAxis.y, yAxis.y, zAxis.y },
                { xAxis.z, yAxis.z, zAxis.z }
            };
            float trace = m[0, 0] + m[1, 1] + m[2, 2];
            float[] q = new float[3];
            float w;
            if (trace > 0.0f)
            {
                float root = (float)Math.Sqrt(trace + 1.0f);
                w = 0.5f * root;
                root = 0.5f / root;
                q[0] = (m[2, 1] - m[1, 2]) * root;
                q[1] = (m[0, 2] - m[2, 0]) * root;
                q[2] = (m[1, 0] - m[0, 1]) * root;
            }
            else
            {
                int[] next = { 1, 2, 0 };
                int i = 0;
                if (m[1, 1] > m[0, 0])
                    i = 1;
                if (m[2, 2] > m[i, i])
                    i = 2;
                int j = next[i];
                int k = next[j];
                float root = (float)Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1.0f);
                q[i] = 0.5f * root;
                root = 0.5f / root;
                w = (m[k, j] - m[j, k]) * root;
                q[j] = (m[j, i] + m[i, j]) * root;
                q[k] = (m[k, i] + m[i, k]) * root;
            }
            return Normalize(new Quaternion(q[0], q[1], q[2], w));
        }

        #endregion

        #region Interpolation

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return LerpUnclamped(a, b, Mathf.Clamp01(t));
        }

        // Component lerp along the shorter arc, normalized
        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            Quaternion tmp;
            if (Dot(a, b) < 0.0F)
            {
                tmp = new Quaternion(a.x + t * (-b.x - a.x), a.y + t * (-b.y - a.y),
                    a.z + t * (-b.z - a.z), a.w + t * (-b.w - a.w));
            }
            else
            {
                tmp = new Quaternion(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y),
                    a.z + t * (b.z - a.z), a.w + t * (b.w - a.w));
            }
            return Normalize(tmp);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return SlerpUnclamped(a, b, Mathf.Clamp01(t));
        }

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float dot = Dot(a, b);
            Quaternion tmp;
            if (dot < 0.0f)
            {
                dot = -dot;
                tmp = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            else
            {
                tmp = b;
            }

            if (dot < 0.95f)
            {
                float angle = (float)Math.Acos(dot);
                float sinadiv = 1.0f / (float)Math.Sin(angle);
                float sinat = (float)Math.Sin(angle * t);
                float sinaomt = (float)Math.Sin(angle * (1.0f - t));
                return new Quaternion(
                    (a.x * sinaomt + tmp.x * sinat) * sinadiv,
                    (a.y * sinaomt + tmp.y * sinat) * sinadiv,
                    (a.z * sinaomt + tmp.z * sinat) * sinadiv,
                    (a.w * sinaomt + tmp.w * sinat) * sinadiv);
            }
            // nearly the same rotation: lerp is precise enough
            return LerpUnclamped(a, tmp, t);
        }

        // Turns from toward to by at most maxDegreesDelta
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0.0f)
                return to;
            return SlerpUnclamped(from, to, Mathf.Min(1.0f, maxDegreesDelta / angle));
        }

        #endregion

        #region Object

        public override bool Equals(object other)
        {
            if (!(other is Quaternion)) return false;
            return Equals((Quaternion)other);
        }

        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
                format = "F5";
            if (formatProvider == null)
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return string.Format("({0}, {1}, {2}, {3})", x.ToString(format, formatProvider), y.ToString(format, formatProvider),
                z.ToString(format, formatProvider), w.ToString(format, formatProvider));
        }

        #endregion
    }
}
