using UnityEngine;

/// <summary>
/// Spins its object around the world up axis, eg: the transparent target item shown above a nine-side-gram candle.
/// </summary>
[AddComponentMenu("Project/Component Behaviour/Self Auto Rotate")]
public class SelfAutoRotateScript : MonoBehaviour
{
    [Header("Rotation")]
    [Tooltip("Degrees per second")]
    public float rotateSpeed = 30f;

    void Update()
    {
        transform.Rotate(0f, rotateSpeed * Time.deltaTime, 0f, Space.World);
    }
}
