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
        /// <summary>
        /// Only stored here; Unity culls each layer by these distances.
        /// </summary>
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
    }
}
