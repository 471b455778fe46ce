/*
 * Added at runtime to push an object with a rigidbody force and torque. On collisions it may raise
 * a false alarm and cost the player bravery, and it removes itself 1.5 seconds after its first
 * collision. The overloads differ in how the direction is chosen and in which flags they set. All
 * of them reset callFalseAlarm to the value they are given or to false.
 */
using UnityEngine;

[AddComponentMenu("Project/Component Behaviour/Explode")]
public class ExplodeScript : MonoBehaviour
{
    private bool callFalseAlarm;
    private bool destoryCall;
    private bool damagePlayer = true;

    /// <summary>
    /// Force and torque are scaled by mass × 50, so a given forceValue gives the same acceleration
    /// whatever the mass. For example, forceValue 2 and mass 3 give a force of 300 along the
    /// direction. This overload leaves damagePlayer at its default of true.
    /// </summary>
    public void Initialize(bool targetPlayer, float forceValue, bool callFalseAlarm)
    {
        this.callFalseAlarm = callFalseAlarm;

        Vector3 explodeDirection;

        if (targetPlayer)
        {
            explodeDirection = (GameManager.playerObject.transform.position - transform.position).normalized;
        }
        else
        {
            // The random direction always has a positive upward part, because y is drawn from 0.5
            // to 1 before normalizing.
            explodeDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.5f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
        }

        Rigidbody rigidBody = GetComponent<Rigidbody>();
        rigidBody.AddForce(explodeDirection * forceValue * rigidBody.mass * 50.0f);
        rigidBody.AddTorque(explodeDirection * forceValue * rigidBody.mass * 50.0f);
    }

    public void Initialize(bool targetPlayer, float forceValue, bool callFalseAlarm, bool damagePlayer)
    {
        this.callFalseAlarm = callFalseAlarm;

        Vector3 explodeDirection;

        if (targetPlayer)
        {
            explodeDirection = (GameManager.playerObject.transform.position - transform.position).normalized;
        }
        else
        {
            explodeDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.5f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
        }

        this.damagePlayer = damagePlayer;

        Rigidbody rigidBody = GetComponent<Rigidbody>();
        rigidBody.AddForce(explodeDirection * forceValue * rigidBody.mass * 50.0f);
        rigidBody.AddTorque(explodeDirection * forceValue * rigidBody.mass * 50.0f);
    }

    /// <summary>
    /// The direction is not normalized, so its length scales the push. Without a rigidbody, or with
    /// a kinematic one, the component removes itself straight away.
    /// </summary>
    public void Initialize(Vector3 explodeDirection, float forceValue)
    {
        callFalseAlarm = false;

        Rigidbody rigidBody = GetComponent<Rigidbody>();

        if(rigidBody != null && !rigidBody.isKinematic)
        {
            rigidBody.AddForce(explodeDirection * forceValue * rigidBody.mass * 50.0f);
            rigidBody.AddTorque(explodeDirection * forceValue * rigidBody.mass * 50.0f);
        }
        else
        {
            Destroy(this);
        }
    }
    /// <summary>
    /// The horizontal push follows the direction from the agent to the object, with parts taken
    /// from the normalized 3D vector. The upward push is always forceValue × mass, and there is no
    /// factor of 50. For example, an object 2 units east of the agent at the same height gets force
    /// (m·f, m·f, 0).
    /// </summary>
    public void InitializeWithDirection(float forceValue, Vector3 agentPos)
    {
        callFalseAlarm = false;
     
        Vector3 agent2Object = transform.position - agentPos;

        Rigidbody rigidBody = GetComponent<Rigidbody>();


        rigidBody.AddForce(agent2Object.normalized.x * rigidBody.mass * forceValue, Vector3.up.y * forceValue * rigidBody.mass, agent2Object.normalized.z * rigidBody.mass * forceValue);

        // The torque uses the raw, non-normalized offset, so objects farther from the agent spin
        // harder.
        rigidBody.AddTorque(agent2Object * forceValue * rigidBody.mass);


    }

    private void OnCollisionEnter(Collision colli)
    {
        // A false alarm and player damage can fire on every collision until the delayed Destroy
        // takes effect.
        if (callFalseAlarm)
        {
            BuildUpManagement.buildUpManagement.FalseAlarm();
        }

        if (colli.gameObject.CompareTag("Player") && damagePlayer)
        {
            // Each hit on the player takes 5 bravery.
            GameManager.playerSS.AddBravery(-5f);
        }

        // Removal is scheduled only once, at the first collision.
        if (!destoryCall)
        {
            Destroy(this,1.5f);
            destoryCall = true;
        }
    }
}
