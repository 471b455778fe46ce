// Stand-in for VETASOFT's Camera Filter Pack image effects: nothing is rendered; each filter holds its values.
using UnityEngine;

public class CameraFilterPack_AAA_Blood_Plus : MonoBehaviour
{
}

public class CameraFilterPack_Blur_BlurHole : MonoBehaviour
{
    public float _Radius = 1f;
}

public class CameraFilterPack_Blur_GaussianBlur : MonoBehaviour
{
}

public class CameraFilterPack_Colors_DarkColor : MonoBehaviour
{
}

public class CameraFilterPack_Distortion_Dissipation : MonoBehaviour
{
    public float Dissipation = 1f;
}

public class CameraFilterPack_TV_CompressionFX : MonoBehaviour
{
    public float Parasite = 1f;
}
