// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): nothing is rendered; the
// volume's profile holds the effect settings the host adds, and the layer holds its anti-aliasing mode.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;

        public ParameterOverride(T value)
        {
            this.value = value;
        }
    }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
        public BoolParameter() : base(false)
        {
        }
    }

    public enum AmbientOcclusionQuality
    {
        Lowest,
        Low,
        Medium,
        High
    }

    [Serializable]
    public sealed class AmbientOcclusionQualityParameter : ParameterOverride<AmbientOcclusionQuality>
    {
        public AmbientOcclusionQualityParameter() : base(AmbientOcclusionQuality.Medium)
        {
        }
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter();
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public AmbientOcclusionQualityParameter quality = new AmbientOcclusionQualityParameter();
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
    }

    public sealed class MotionBlur : PostProcessEffectSettings
    {
    }

    public sealed class ScreenSpaceReflections : PostProcessEffectSettings
    {
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting.GetType() == typeof(T))
                {
                    outSetting = (T)setting;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        PostProcessProfile instanceProfile;

        // Unity makes the volume's own profile on first read, so it is never null
        public PostProcessProfile profile
        {
            get
            {
                // PPv2 fills this first instance from a copy of sharedProfile, which this stub
                // does not have, so the first read here always gives an empty settings list.
                if (instanceProfile == null)
                {
                    instanceProfile = new PostProcessProfile();
                }
                return instanceProfile;
            }
            set { instanceProfile = value; }
        }
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        /// <summary>
        /// PPv2 also offers subpixel morphological and temporal anti-aliasing; this stub knows only
        /// these two modes.
        /// </summary>
        public enum Antialiasing
        {
            None,
            FastApproximateAntialiasing
        }

        public Antialiasing antialiasingMode = Antialiasing.None;
    }
}
