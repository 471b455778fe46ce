// Stand-in for Unity's old VR API (UnityEngine.VR, renamed XR in 2017.2): no VR device is present, so VR stays off.
namespace UnityEngine.VR
{
    public static class VRSettings
    {
        /// <summary>Always false: with no device loaded, turning VR on does nothing.</summary>
        public static bool enabled
        {
            get { return false; }
            set { }
        }
    }

    public static class VRDevice
    {
        public static bool isPresent
        {
            get { return false; }
        }
    }

    public static class InputTracking
    {
        /// <summary>
        /// Empty here; Unity resets the tracking origin to the current pose.
        /// </summary>
        public static void Recenter()
        {
        }
    }
}
