/*
 * Drains the player's bravery each physics step while this object is within distanceToStartReduce
 * of the player.
 */
using UnityEngine;

public class BraveryReduceOverDistance : MonoBehaviour
{
    Transform playerT;

    [Header("Bravery Reduce Details")]
    public float distanceToStartReduce = 2.5f;
    public float baseBraveryReducePerSeconds = 2;
    public float maxBraveryReducePerSeconds = 8;

    // Use this for initialization
    void Start ()
    {
        playerT = GameManager.playerObject.transform;
	}
	
	void FixedUpdate ()
    {
        float distance = Vector3.Distance(transform.position, playerT.position);

        if (distance <= distanceToStartReduce)
        {
            // The rate rises as the player closes in: with 2.5 and a base of 2, at 1.25 units it
            // is 4 per second, at 0.5 units the value 10 is clamped to 8, and a distance of 0 also
            // clamps to the maximum.
            float braveryReduceValue = distanceToStartReduce / distance;
            braveryReduceValue *= baseBraveryReducePerSeconds;
            braveryReduceValue = Mathf.Clamp(braveryReduceValue, 0.5f, maxBraveryReducePerSeconds);
            GameManager.playerSS.AddBravery(-braveryReduceValue * Time.deltaTime);
        }
	}
}
