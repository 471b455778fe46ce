// Stand-in for Unity's RenderSettings, QualitySettings, Screen, Graphics and Gizmos: nothing is drawn; the values are stored and read back, and EngineHost.Reset puts the defaults back.
namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1,
        Tier2,
        Tier3
    }
}

namespace UnityEngine
{
    public enum ShadowResolution
    {
        Low,
        Medium,
        High,
        VeryHigh
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class RenderSettings
    {
        public static float fogEndDistance;

        static RenderSettings()
        {
            Reset();
        }

        internal static void Reset()
        {
            fogEndDistance = 300f;
        }
    }

    public static class QualitySettings
    {
        static int level;

        public static float lodBias;
        public static int masterTextureLimit;
        public static float shadowDistance;
        public static ShadowResolution shadowResolution;
        public static int vSyncCount;

        static QualitySettings()
        {
            Reset();
        }

        internal static void Reset()
        {
            level = 3;
            lodBias = 2f;
            masterTextureLimit = 0;
            shadowDistance = 150f;
            shadowResolution = ShadowResolution.High;
            vSyncCount = 1;
        }

        /// <summary>Only the level is kept: the settings of the levels are not modelled.</summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        static Screen()
        {
            Reset();
        }

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
            fullScreen = true;
        }

        /// <summary>The monitor's modes, smallest first.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                // Here this is always the same three modes, whatever the display. Unity lists the
                // modes the monitor actually supports.
                return new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Here the change takes effect at once. In Unity, Screen.width and height change only
            // after the current frame has finished.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier { get; set; } = Rendering.GraphicsTier.Tier3;
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public static partial class EngineHost
    {
        static partial void ResetRendering()
        {
            visibleRenderers.Clear();
            RenderSettings.Reset();
            QualitySettings.Reset();
            Screen.Reset();
            Graphics.activeTier = Rendering.GraphicsTier.Tier3;
            Resources.Reset();
            Event.current = null;
            EventSystems.EventSystem.current = null;
            EventSystems.EventSystem.selected = null;
        }
    }
}
