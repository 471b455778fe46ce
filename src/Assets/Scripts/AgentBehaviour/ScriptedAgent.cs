/*
 * Moves an agent straight toward a chosen target in every physics step. On first contact with that
 * target, it attaches an effect component to the target and then deactivates itself. The sphere
 * collider's isTrigger flag decides which contact handler is used, so only one of the two ever
 * acts. A Shaker adds a shaking component with fixed settings. An Exploder adds an explode
 * component driven away from the agent's current position.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public enum AgentType
{
    Shaker,
    Exploder,
}

public class ScriptedAgent : MonoBehaviour
{
    private SphereCollider sphereCollider;

    public GameObject targetKnockObject;

    public AgentType agentType;

    //Shaker
    [Header("Shaker")]
    public AudioClip shakingSound;

    [Header("Details")]
    public float movingSpeed = 5;

    private Rigidbody rigidBody;

    void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        rigidBody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        MoveBehaviour();
    }

    void MoveBehaviour()
    {
        Vector3 moveDirection = targetKnockObject.transform.position - transform.position;
        // This moves the transform directly instead of setting a velocity. The direction is
        // normalised, so speed does not depend on distance. For example, with movingSpeed 5 and a
        // fixed step of 0.02, the agent moves 0.1 units per step.
        rigidBody.transform.Translate(moveDirection.normalized * movingSpeed * Time.deltaTime, Space.World);
    }

    private void OnTriggerEnter(Collider colli)
    {
        // In trigger mode only this handler proceeds, and OnCollisionEnter returns early.
        if (!sphereCollider.isTrigger)
        {
            return;
        }

        if (colli.gameObject == targetKnockObject)
        {
            PerformCollideBehaviour();
        }
    }
    private void OnCollisionEnter(Collision colli)
    {
        if (sphereCollider.isTrigger)
        {
            return;
        }

        if (colli.gameObject == targetKnockObject)
        {
            PerformCollideBehaviour();
        }
    }

    private void PerformCollideBehaviour()
    {
        switch (agentType)
        {
            case AgentType.Shaker:
                ShakingScript script = targetKnockObject.AddComponent<ShakingScript>();
                script.Initialize(0.1f, 1.2f, shakingSound, false);
                break;
            case AgentType.Exploder:
                ExplodeScript explodeScript = targetKnockObject.AddComponent<ExplodeScript>();
                explodeScript.InitializeWithDirection(200f, transform.position);
                break;
        }
        // Deactivating the object stops FixedUpdate, so the agent neither keeps moving nor applies
        // the effect a second time.
        this.gameObject.SetActive(false);
    }
}
