// Stand-in for Hitbox's Hx Volumetric Lighting: nothing is rendered; the camera effect holds its quality settings.
using UnityEngine;

public class HxVolumetricCamera : MonoBehaviour
{
    public enum Resolution
    {
        full,
        half,
        quarter
    }

    public Resolution resolution = Resolution.half;
    public int SampleCount = 8;
    public int DirectionalSampleCount = 8;
    public int blurCount = 1;
}

public class HxVolumetricImageEffectOpaque : MonoBehaviour
{
}

public class HxVolumetricLight : MonoBehaviour
{
}
