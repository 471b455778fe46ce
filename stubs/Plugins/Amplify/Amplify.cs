// Stand-in for Amplify Creations' Amplify Color, Motion and Occlusion image effects: nothing is rendered; the
// components hold the quality settings the game chooses.
using UnityEngine;

namespace AmplifyColor
{
    public enum Quality
    {
        Mobile,
        Standard
    }
}

public class AmplifyColorBase : MonoBehaviour
{
    public AmplifyColor.Quality QualityLevel = AmplifyColor.Quality.Standard;
}

public class AmplifyColorEffect : AmplifyColorBase
{
}

public class AmplifyMotionEffectBase : MonoBehaviour
{
}

public class AmplifyMotionEffect : AmplifyMotionEffectBase
{
}

public class AmplifyMotionObjectBase : MonoBehaviour
{
}

public class AmplifyMotionObject : AmplifyMotionObjectBase
{
}

public class AmplifyOcclusionBase : MonoBehaviour
{
    public enum SampleCountLevel
    {
        Low,
        Medium,
        High,
        VeryHigh
    }

    public SampleCountLevel SampleCount = SampleCountLevel.Medium;
}

public class AmplifyOcclusionEffect : AmplifyOcclusionBase
{
}
