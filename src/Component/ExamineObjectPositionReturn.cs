/*
 * Eases an object back to a stored position and rotation on each physics step, then snaps it
 * exactly into place. After that it turns its Rigidbody back to non-kinematic, if one exists, and
 * removes this component.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Examine Object Position Return Script")]
public class ExamineObjectPositionReturn : MonoBehaviour {

    public Vector3 targetPosition;
    public Quaternion targetRotation;

    public float speed;

    private Rigidbody rigidBody;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Call this right after adding the component, so the first physics step already moves toward
    /// the intended pose.
    /// </summary>
    public void SetData(Vector3 origanalPos, Quaternion originalRot, float speed)
    {
        this.targetPosition = origanalPos;
        this.targetRotation = originalRot;
        this.speed = speed;
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }
    void FixedUpdate()
    {
        // Each step moves a fixed fraction of the remaining gap, so the object slows as it nears
        // the target. With speed 5 and a 0.02 physics step, 10% of the gap is covered per step.
        transform.position = Vector3.Lerp(transform.position, targetPosition, speed * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, speed * Time.deltaTime);


        // The angle is cast to int, so any remaining rotation under one degree counts as aligned.
        if (Vector3.Distance(transform.position, targetPosition) <= 0.0001f && (int)Quaternion.Angle(transform.rotation, targetRotation) == 0)
        {
            transform.position = targetPosition;
            transform.rotation = targetRotation;

            if (!ReferenceEquals(rigidBody, null))
            {
                rigidBody.isKinematic = false;
            }
            
            // Removing the component ends the per-step easing.
            Destroy(GetComponent<ExamineObjectPositionReturn>());
        }
    }
}
