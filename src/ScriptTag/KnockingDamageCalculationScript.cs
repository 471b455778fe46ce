/*
 * Reduces the player's bravery when this object collides with something other than the player
 * within 10 units of them. It does nothing without a GameManager or in the demo game.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Knocking Damange Control")]
public class KnockingDamageCalculationScript : MonoBehaviour
{
    private float distanceInRangeToTakeDamage = 10.0f;
    
	private void OnCollisionEnter(Collision colli)
	{
        if (GameManager.GMSelf == null)
            return;

        if (GameManager.GMSelf.demoGame)
            return;

        if (object.ReferenceEquals(GameManager.playerObject, null) || object.ReferenceEquals(colli.gameObject, GameManager.playerObject))
            return;

        if (Vector3.Distance(transform.position, GameManager.playerObject.transform.position) <= distanceInRangeToTakeDamage)
        {
            // Costs one point per 100 units of impulse, so an impulse of 250 costs 2.5.
            float damageToTake = -(Mathf.Abs(colli.impulse.magnitude) / 100);
            GameManager.playerSS.AddBravery(damageToTake);
        }
	}
}
