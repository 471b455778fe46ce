/*
 * Tracks whether the player is inside a spirit's trigger sphere and, while they are, whether the
 * spirit can see them. Entering the trigger widens the sphere by 2 units, so the player must move
 * farther out to leave. FixedUpdate then runs the sight check each physics step. The check needs
 * the player within a cone of spiritFov degrees around forward and an unblocked raycast no longer
 * than the current radius.
 */
using UnityEngine;

namespace SpiritSpecialBehaviour
{
    [AddComponentMenu("Project/Spirit/Spirit Sight Detection Script")]
    public class SpiritSightDetectionScript : MonoBehaviour
    {
        public SphereCollider viewCol;

        [SerializeField] Transform raycastPoint;

        public float spiritFov = 110f;
        [HideInInspector]
        public bool playerInSight;
        [HideInInspector]
        public Vector3 playerPos;

        [HideInInspector]
        public bool playerInRange;

        Vector3 pos_Player, pos_RaycastPoint;
        float view_OriginalRadius, view_EnhancedRadius, view_CurrentRadius;

        RaycastHit hit;

        private void Start()
        {
            if (raycastPoint == null)
                raycastPoint = transform;

            // The original radius is read once here, e.g. 5 gives an enhanced radius of 7.
            view_OriginalRadius = view_CurrentRadius = viewCol.radius;
            view_EnhancedRadius = view_OriginalRadius + 2.0f;
        }
        /// <summary>
        /// Use to detect anything that is only needed when playerInRange
        /// </summary>
        private void FixedUpdate()
        {
            if (playerInRange)
            {
                PlayerInSightCheck();
            }
        }

        void ViewEnhancedRadius()
        {
            viewCol.radius = view_CurrentRadius = view_EnhancedRadius;
        }

        void ViewOriginalRadius()
        {
            viewCol.radius = view_CurrentRadius = view_OriginalRadius;
        }

        void PlayerInSightCheck()
        {
            // Cleared first, so a failed angle or ray test leaves false; playerPos keeps the last
            // position where the player was seen.
            playerInSight = false;

            pos_Player = GameManager.playerBehaviourScript.mainCameraObject.transform.position;
            pos_RaycastPoint = raycastPoint.position;

            Vector3 dir = pos_Player - pos_RaycastPoint;
            // The angle is taken from this transform's forward, while the ray starts at
            // raycastPoint; Vector3.Angle returns 0–180, so it is compared with half the field of
            // view, e.g. 110 allows 55 degrees.
            float angle = Vector3.Angle(dir, transform.forward);
            
                if (angle < spiritFov * 0.5f)
                {
                    
                        // The ray is only as long as the current trigger radius, and the first
                        // collider it hits must be the player object itself.
                        if (Physics.Raycast(pos_RaycastPoint, dir.normalized, out hit, view_CurrentRadius, GameManager.rayCastLayerExceptFlashlight))
                        {
						    
	                        if (hit.collider.gameObject == GameManager.playerObject)
		                    {
		                        playerInSight = true;
		                        playerPos = pos_Player;
		                    }
		                    else
		                    {
		                        playerInSight = false;
		                    }
						    
                      }
		     }
        }

        private void OnTriggerEnter(Collider colli)
        {
            if (colli.gameObject == GameManager.playerObject)
            {
                playerInRange = true;

                ViewEnhancedRadius();
            }
        }

        private void OnTriggerExit(Collider colli)
        {
            if (colli.gameObject == GameManager.playerObject)
            {
                // Sight is cleared too, because FixedUpdate stops checking once the player is out
                // of range.
                playerInSight = playerInRange = false;

                ViewOriginalRadius();
            }
        }
    }
}
