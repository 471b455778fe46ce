using UnityEngine;

/// <summary>
/// While enabled the spirit's head turns to look at the player's camera (animator look-at IK).
/// Put it on the object with the spirit's Animator.
/// </summary>
[AddComponentMenu("Project/Spirit/Spirit IK Script")]
public class SpiritIKScript : MonoBehaviour
{
    [Header("Look At Player")]
    [Range(0, 1)]
    public float lookAtWeight = 1f;
    [Tooltip("How fast the head turns to the player after enabled")]
    public float blendSpeed = 2f;

    private Animator animator;
    private float currentWeight;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        if (animator == null)
            animator = GetComponentInChildren<Animator>();
    }

    private void OnEnable()
    {
        // blend in from the animation pose
        currentWeight = 0f;
    }

    void OnAnimatorIK()
    {
        if (!enabled || animator == null || GameManager.playerCamera == null)
            return;

        currentWeight = Mathf.MoveTowards(currentWeight, lookAtWeight, blendSpeed * Time.deltaTime);
        animator.SetLookAtWeight(currentWeight);
        animator.SetLookAtPosition(GameManager.playerCamera.transform.position);
    }
}
