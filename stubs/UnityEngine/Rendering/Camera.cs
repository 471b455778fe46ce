// Stand-in for UnityEngine.Camera: nothing is rendered; a camera has a view (field of view, aspect, clip planes)
// from its transform, Camera.main is the first enabled camera tagged MainCamera, and WorldToViewportPoint projects.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect = 16f / 9f;
        public float depth;
        public int cullingMask = -1;
        public float[] layerCullDistances = new float[32];

        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.AllComponents<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>(0,0) bottom left to (1,1) top right; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            if (local.z == 0f)
            {
                return new Vector3(0.5f, 0.5f, 0f);
            }
            return new Vector3(0.5f + local.x / (local.z * halfWidth) * 0.5f, 0.5f + local.y / (local.z * halfHeight) * 0.5f, local.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}
