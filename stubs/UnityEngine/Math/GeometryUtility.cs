// Stand-in for Unity's GeometryUtility: a perspective camera's six frustum planes, and the box-against-planes visibility test.
using System;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        // Planes in Unity's order: left, right, bottom, top, near, far; normals point into the frustum
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Plane[] planes = new Plane[6];
            CalculateFrustumPlanes(camera, planes);
            return planes;
        }

        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            if (camera == null)
                throw new ArgumentNullException("camera");
            if (planes == null)
                throw new ArgumentNullException("planes");
            if (planes.Length != 6)
                throw new ArgumentException("Planes array must be of length 6.", "planes");

            Transform t = camera.transform;
            Vector3 position = t.position;
            Vector3 forward = t.forward;
            Vector3 up = t.up;
            Vector3 right = t.right;

            // fieldOfView is the vertical angle in degrees
            float tanY = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float tanX = tanY * camera.aspect;

            // A side plane holds the eye and one edge of the view; its inward normal leans toward the view axis
            planes[0] = new Plane(right + forward * tanX, position);
            planes[1] = new Plane(-right + forward * tanX, position);
            planes[2] = new Plane(up + forward * tanY, position);
            planes[3] = new Plane(-up + forward * tanY, position);
            planes[4] = new Plane(forward, position + forward * camera.nearClipPlane);
            planes[5] = new Plane(-forward, position + forward * camera.farClipPlane);
        }

        // False only when the box lies wholly behind (outside) one of the planes; true when inside or crossing
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 center = bounds.center;
            Vector3 extents = bounds.extents;
            for (int i = 0; i < planes.Length; i++)
            {
                Vector3 n = planes[i].normal;
                float dist = Vector3.Dot(n, center) + planes[i].distance;
                float radius = Math.Abs(extents.x * n.x) + Math.Abs(extents.y * n.y) + Math.Abs(extents.z * n.z);
                if (dist + radius < 0f)
                    return false;
            }
            return true;
        }
    }
}
