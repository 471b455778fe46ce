using UnityEngine;

namespace SpiritSpecialBehaviour
{
    /// <summary>
    /// While enabled the player is held (no walking, no mouse look) and the view is turned
    /// towards cameraLookingPoint: the body in yaw, the camera in pitch.
    /// On disable the player gets the control back and the mouse look goes on from the new view.
    /// </summary>
    [AddComponentMenu("Project/Spirit/Force Player To Look Script")]
    public class ForcePlayerToLookScript : MonoBehaviour
    {
        [Header("Looking Point")]
        [Tooltip("Where the player is made to look, eg: the spirit face. Blank = this object")]
        public Transform cameraLookingPoint;

        [Header("Force Look")]
        [Tooltip("How fast the view turns to the looking point")]
        public float rotateSpeed = 5f;
        [Tooltip("Hold the player only, do not turn the view")]
        public bool lockPlayerOnly = false;

        private bool playerHeld;
        private bool controllerWasEnabled;

        private void Awake()
        {
            if (cameraLookingPoint == null)
                cameraLookingPoint = transform;
        }

        #region Hold / Release
        private void OnEnable()
        {
            HoldPlayer();
        }

        private void OnDisable()
        {
            ReleasePlayer();
        }

        private void HoldPlayer()
        {
            if (playerHeld || GameManager.playerObject == null || GameManager.fpsController == null)
                return;

            playerHeld = true;

            // stop walking and mouse look
            controllerWasEnabled = GameManager.fpsController.enabled;
            GameManager.fpsController.enabled = false;

            Rigidbody playerBody = GameManager.playerObject.GetComponent<Rigidbody>();
            if (playerBody != null && !playerBody.isKinematic)
            {
                playerBody.velocity = new Vector3(0f, playerBody.velocity.y, 0f);
            }
        }

        private void ReleasePlayer()
        {
            if (!playerHeld)
                return;

            playerHeld = false;

            if (GameManager.fpsController == null)
                return;

            // mouse look goes on from where the view was turned to
            Transform playerCamera = PlayerCameraTransform();
            if (playerCamera != null && GameManager.playerObject != null)
            {
                GameManager.fpsController.mouseLook.UpdateLookRotation(GameManager.playerObject.transform, playerCamera);
            }

            // a dead player stays without control
            bool playerDead = GameManager.playerSS != null && GameManager.playerSS.playerDead;
            if (controllerWasEnabled && !playerDead)
            {
                GameManager.fpsController.enabled = true;
            }
        }
        #endregion

        #region Force Look
        private void LateUpdate()
        {
            // player may not exist yet when enabled from the scene
            if (!playerHeld)
            {
                HoldPlayer();
                if (!playerHeld)
                    return;
            }

            if (lockPlayerOnly || cameraLookingPoint == null)
                return;

            Transform playerCamera = PlayerCameraTransform();
            if (playerCamera == null)
                return;

            Vector3 direction = cameraLookingPoint.position - playerCamera.position;
            float horizontalDistance = Mathf.Sqrt(direction.x * direction.x + direction.z * direction.z);
            if (horizontalDistance < 0.0001f && Mathf.Abs(direction.y) < 0.0001f)
                return;

            float yaw = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Atan2(direction.y, horizontalDistance) * Mathf.Rad2Deg;
            float step = Mathf.Clamp01(rotateSpeed * Time.deltaTime);

            // body turns in yaw, camera in pitch (as the mouse look does)
            Transform playerBody = GameManager.playerObject.transform;
            playerBody.rotation = Quaternion.Slerp(playerBody.rotation, Quaternion.Euler(0f, yaw, 0f), step);
            playerCamera.localRotation = Quaternion.Slerp(playerCamera.localRotation, Quaternion.Euler(pitch, 0f, 0f), step);
        }

        private Transform PlayerCameraTransform()
        {
            if (GameManager.playerCamera != null)
                return GameManager.playerCamera.transform;
            if (GameManager.fpsController != null && GameManager.fpsController.cam != null)
                return GameManager.fpsController.cam.transform;
            return null;
        }
        #endregion
    }
}
