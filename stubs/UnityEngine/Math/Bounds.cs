// Stand-in for Unity's Bounds: an axis-aligned box (center and extents) with containment, overlap, encapsulation and ray tests.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>, IFormattable
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5F;
        }

        #region Properties

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2.0F; }
            set { m_Extents = value * 0.5F; }
        }

        // Half the size
        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5F;
            center = min + extents;
        }

        #endregion

        #region Growing

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.center - bounds.extents);
            Encapsulate(bounds.center + bounds.extents);
        }

        // Grows the size by amount along each axis
        public void Expand(float amount)
        {
            amount *= .5f;
            extents += new Vector3(amount, amount, amount);
        }

        #endregion

        #region Tests

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds bounds)
        {
            return (min.x <= bounds.max.x) && (max.x >= bounds.min.x) &&
                (min.y <= bounds.max.y) && (max.y >= bounds.min.y) &&
                (min.z <= bounds.max.z) && (max.z >= bounds.min.z);
        }

        // The point itself when inside, else the nearest point on the box
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
        }

        // Squared distance from the point to the box (0 inside)
        public float SqrDistance(Vector3 point)
        {
            Vector3 closest = ClosestPoint(point);
            return (point - closest).sqrMagnitude;
        }

        // Slab test. distance is where the ray enters the box; negative when the ray starts inside, as in Unity
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            Vector3 p = m_Center - ray.origin;
            Vector3 dir = ray.direction;
            distance = 0f;

            for (int i = 0; i < 3; i++)
            {
                float d = dir[i];
                float e = m_Extents[i];
                if (Math.Abs(d) < 1e-20f)
                {
                    // parallel to this slab: a miss unless the origin lies between its faces
                    if (p[i] + e < 0f || p[i] - e > 0f)
                        return false;
                    continue;
                }
                float f = 1.0F / d;
                float t0 = (p[i] + e) * f;
                float t1 = (p[i] - e) * f;
                if (t0 > t1)
                {
                    float tmp = t0;
                    t0 = t1;
                    t1 = tmp;
                }
                if (t0 > tmin) tmin = t0;
                if (t1 < tmax) tmax = t1;
                if (tmin > tmax) return false;
                if (tmax < 0.0F) return false;
            }
            distance = tmin;
            return true;
        }

        #endregion

        #region Operators and object

        public override bool Equals(object other)
        {
            if (!(other is Bounds)) return false;
            return Equals((Bounds)other);
        }

        public bool Equals(Bounds other)
        {
            return center.Equals(other.center) && extents.Equals(other.extents);
        }

        public override int GetHashCode()
        {
            return center.GetHashCode() ^ (extents.GetHashCode() << 2);
        }

        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
                format = "F2";
            if (formatProvider == null)
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return string.Format("Center: {0}, Extents: {1}", m_Center.ToString(format, formatProvider), m_Extents.ToString(format, formatProvider));
        }

        #endregion
    }
}
