using UnityEngine;

public class AgentBehaviorSimple : MonoBehaviour
{
    [Header("Agent behavior")]
    public float movementSpeed;
    Rigidbody rb;
    // Use this for initialization
    void Start()
    {

        rb = GetComponent<Rigidbody>();
        Physics.IgnoreCollision(GameObject.Find("FPSController").GetComponent<Collider>(), GetComponent<Collider>());

    }
    // Update is called once per frame
    void FixedUpdate()
    {
        // Velocity is overwritten every physics step, so the agent keeps a constant speed along
        // its facing.
        rb.velocity = transform.forward * movementSpeed;

    }

}
