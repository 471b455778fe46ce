/*
 * Pushes the sibling physics door along a chosen local axis with a fixed force whenever its
 * TriggerEnter method is called.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Door/Door Extra Control Script")]
public class DoorExtraControlScript : MonoBehaviour {

    private DoorInteractionPhysicsScript DIPS;

    [Header("Direction")]
    public DoorInteractionPhysicsScript.ForwardDirection forwardDirection = DoorInteractionPhysicsScript.ForwardDirection.Z;

    [Header("Force for one push")]
    public float force = 50;

    public bool invertDirection;

	// Use this for initialization
	void Awake () {
        DIPS = GetComponent<DoorInteractionPhysicsScript>();
	}

    /// <summary>
    /// The door multiplies this force by its own push factor of 5, so the default 50 becomes 250.
    /// </summary>
    void TriggerEnter()
    {
        DIPS.DoorOpeningOnOwnAxis(forwardDirection, invertDirection, force);
    }
}
