/*
 * Hides this object once the player holds it in the phone camera's view for 1.5 seconds. Each
 * physics step in Camera mode, the view test either advances the timer or zeroes it. Reaching the
 * threshold deactivates the object, spawns a particle at its mesh centre and invokes the
 * configured event.
 */
using UnityEngine;
using UnityEngine.Events;

public class MGDummyPhoneCameraViewObject : MonoBehaviour
{
    [Header("Requirement")]
    [SerializeField] private SkinnedMeshRenderer meshRenderer;
    [Header("Event")]
    [SerializeField] private UnityEvent afterViewEvent;

    private Camera phoneCamera;
    private float timeCounter;

    private void Start()
    {
        phoneCamera = GameManager.playerBehaviourScript.phoneCamera.GetComponent<Camera>();
    }

    private void FixedUpdate()
    {
        ObjectCheckingBehaviour();
    }

    private void ObjectCheckingBehaviour()
    {
        // Outside Camera mode the timer is neither advanced nor reset, so progress pauses rather
        // than restarts.
        if (GameManager.playerBehaviourScript.phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Camera)
            CheckIsTargetView();
    }

    private void CheckIsTargetView()
    {
        Plane[] cameraPlane = GeometryUtility.CalculateFrustumPlanes(phoneCamera);

        // The frustum test uses only the phone camera, while isVisible is true if any camera
        // renders the mesh.
        if (GeometryUtility.TestPlanesAABB(cameraPlane, meshRenderer.bounds) && meshRenderer.isVisible)
        {
            if(Vector3.Distance(GameManager.playerBehaviourScript.mainCameraObject.transform.position, transform.position) <= 15)
                TimeCounter();
            else
                ResetTimer();
        }
        else
            ResetTimer();
    }

    private void TimeCounter()
    {
        // The timer is not cleared after firing, so a reactivated object fires again as soon as it
        // is next counted in view.
        if (timeCounter >= 1.5f)
        {
            this.gameObject.SetActive(false);
            DeadParticlePoolScript.instance.SpawnDeadParticle(meshRenderer.bounds.center);
            afterViewEvent.Invoke();
        }
        else
            timeCounter += 1.00f * Time.fixedDeltaTime;
    }

    private void ResetTimer()
    {
        timeCounter = 0;
    }
}
