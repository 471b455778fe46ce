/*
 * Plain container for one spirit visibility check: the camera for the frustum test, the target's
 * renderer and collider, its spirit type, and seconds of view needed.
 */
using UnityEngine;

public class DetectionData
{
    public Camera detectCamera;
    public SkinnedMeshRenderer targetRenderer;
    public Collider targetCollider;
    public GameManager.SpiritType spiritType;
    public float durationToTriggerHint;

    public DetectionData(Camera cam, SkinnedMeshRenderer rend, Collider colli, GameManager.SpiritType spiritType, float durationToTriggerHint)
    {
        detectCamera = cam;
        targetRenderer = rend;
        targetCollider = colli;
        this.spiritType = spiritType;
        this.durationToTriggerHint = durationToTriggerHint;
    }
}
