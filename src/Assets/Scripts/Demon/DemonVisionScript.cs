/*
 * Tracks whether the player, or a light tagged as the player's, is in range of this trigger
 * sphere, and each fixed step confirms sight with a view-angle test and a raycast. While the
 * player is in range the sphere is enlarged, so leaving takes more distance than entering. Candles
 * that come into range are remembered when lit, and DemonSpiritBehaviour reads all of this through
 * IsPlayerInSight, IsCandleInSight and GetTargetCandle.
 */
using UnityEngine;

public class DemonVisionScript : MonoBehaviour
{
    [Header("Vision")]
    public float viewAngle;

    public Transform viewingPoint;

    public LayerMask raycastLayer;

    private Ray ray;

    private bool playerInSight;

    private bool playerInRange;

    private SphereCollider sphereCollider;

    private Vector3 pos_Player;

    private Vector3 pos_RayPoint;

    [Header("Detect")]
    [SerializeField]
    [Tooltip("Increase the value only, adding radius distance only")]
    private float vision_EnhanceValue = 1f;
    /// <summary>
    /// With a radius of 5 and vision_EnhanceValue 1, the player enters range at 5 but leaves only
    /// at 6.
    /// </summary>
    private float view_EnhancedRadius;
    private float view_OriginalRadius;

    private bool candleInSight;

    private GameObject candleTarget;

    private string playerLightTag = "Player Light";

    private string candleTag = "Candle";

    private Vector3 vectorUp = new Vector3(0, 1f, 0);

    // Start is called before the first frame update
    void Start()
    {
        this.sphereCollider = this.GetComponent<SphereCollider>();

        this.view_OriginalRadius = sphereCollider.radius;

        this.view_EnhancedRadius = view_OriginalRadius + vision_EnhanceValue;
    }

    private void OnEnable()
    {
        // Clears the sight flags so a reactivated demon does not keep a sighting from before.
        this.playerInSight = this.playerInRange = this.candleInSight = false;
    }

    void FixedUpdate()
    {
        this.PlayerInSightCheck();
    }

    private void PlayerInSightCheck()
    {
        if (!playerInRange)
        {
            return;
        }


        // Aims one unit above the player's position rather than at the player's feet.
        this.pos_Player = GameManager.playerObject.transform.position + this.vectorUp;


        this.pos_RayPoint = this.viewingPoint.position;



        // The angle is measured from this transform, but the ray starts from viewingPoint.
        Vector3 dirToTarget = this.pos_Player - this.transform.position;

        float angleBetween = Vector3.Angle(dirToTarget.normalized, this.transform.forward);

        // Half the view angle on each side of forward: a viewAngle of 90 accepts targets within 45
        // degrees.
        if (angleBetween < this.viewAngle * 0.5f)
        {

            this.ray = new Ray(pos_RayPoint, dirToTarget.normalized);

            // The ray length is the current sphere radius, which is the enlarged one while the
            // player is in range. The first thing it hits must be the player or their light, so
            // walls block sight.
            if (Physics.Raycast(ray, out RaycastHit hit, this.sphereCollider.radius, this.raycastLayer))
            {

                if (
                    object.ReferenceEquals(hit.collider.gameObject, GameManager.playerObject) ||
                    hit.collider.gameObject.CompareTag(playerLightTag)
                    )
                {
                    playerInSight = true;
                    return;
                }
            }
        }
        playerInSight = false;



    }

    private void CandleCheck(GameObject candleObject)
    {
        CandlesBehaviour candleLightComponent = candleObject.GetComponent<CandlesBehaviour>();

        // A lit candle becomes the target, so the last lit one to enter wins. An unlit one clears
        // the sighting only if it is the current target.
        if (candleLightComponent.IsFireOn())
        {
            this.candleTarget = candleObject;
            this.candleInSight = true;
        }
        else if (object.ReferenceEquals(candleObject, this.candleTarget))
        {
            this.candleInSight = false;
        }
    }

    private void ViewUpdateEnhancedView()
    {
        this.sphereCollider.radius = this.view_EnhancedRadius;
    }

    private void ViewUpdateOriginalView()
    {
        this.sphereCollider.radius = this.view_OriginalRadius;
    }

    private void OnTriggerEnter(Collider colli)
    {
        if (
            (object.ReferenceEquals(colli.gameObject, GameManager.playerObject)
            && !GameManager.playerBehaviourScript.playerGetCatch
            && !GameManager.playerSS.playerDead
            )
            ||
            colli.gameObject.CompareTag(this.playerLightTag) 
            )
        {
            this.playerInRange = true;

            this.ViewUpdateEnhancedView();
        }

        if (colli.gameObject.CompareTag(this.candleTag))
        {
            this.CandleCheck(colli.gameObject);
        }
    }

    private void OnTriggerExit(Collider colli)
    {
        if (object.ReferenceEquals(colli.gameObject, GameManager.playerObject) || colli.gameObject.CompareTag(playerLightTag))
        {
            this.playerInSight = this.playerInRange = false;

            this.ViewUpdateOriginalView();
        }

        if (colli.gameObject.CompareTag(this.candleTag) && object.ReferenceEquals(colli.gameObject, this.candleTarget))
        {
            this.candleInSight = false;
        }
    }

    public bool IsPlayerInSight()
    {
        return this.playerInSight;
    }
    public bool IsCandleInSight()
    {
        // Checks the fire again, so a candle put out while still in range stops being reported.
        return this.candleInSight && this.candleTarget.GetComponent<CandlesBehaviour>().IsFireOn();
    }

    public GameObject GetTargetCandle()
    {
        return this.candleTarget;
    }
}
