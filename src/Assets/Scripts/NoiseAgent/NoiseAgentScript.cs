/*
 * A pooled noise agent. Each physics step, it moves along its local forward axis from a random
 * starting rotation. On its first trigger contact with a Floor- or wall-tagged object, it plays
 * one random clip at that object's position and returns itself to the pool. If nothing is hit
 * within life_Span_in_seconds, the coroutine returns it instead. Fake agents always take their
 * clip from the special bank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoiseAgentScript : MonoBehaviour
{
    [Header("Noise Agent")]
    public GameObject noiseAgentPool;
    public float moveSpeed;
    private bool isFakeAgent;
    private IEnumerator lifeSpan = null;
    [Header("Life Span")]
    public float life_Span_in_seconds = 10f;
    private Rigidbody rigidBody;

    //Pooling
    private NoiseAgentPoolScript noiseAgentPoolScript;

    #region Noise
    /// <summary>
    /// From [0 , 100] , The higher the Value, The higher the probability of using the special noise list.
    /// </summary>
    [Header("Noise")]
    [Range(0f, 100f)]
    public float chanceToUseSpecialNoiseList = 20f;
    public SoundBankScript wallSound;
    public SoundBankScript floorSound;
    public SoundBankScript specialSound;
    #endregion

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        noiseAgentPoolScript = noiseAgentPool.GetComponent<NoiseAgentPoolScript>();
    }

    private void FixedUpdate()
    {
        MoveBehaviour();
    }

    public void Initialize(Vector3 position, bool fakeAgent)
    {
        transform.position = position;
        isFakeAgent = fakeAgent;
        //Rotate Randomly
        Quaternion randomQ = new Quaternion(Random.value, Random.value, Random.value, 1);
        transform.rotation = randomQ;

        //Time Duration
        lifeSpan = LifeSpanCoroutine();
        StartCoroutine(lifeSpan);
    }

    public void EndOfTask()
    {
        // The field is null once the coroutine has finished by itself.
        if (lifeSpan != null)
        {
            StopCoroutine(lifeSpan);
        }
        rigidBody.Sleep();

        // Agents sit under the pool's transform, so this parks them at the pool's position.
        transform.localPosition = new Vector3(0f, 0f, 0f);
        // The agent returns to availablePool before deactivating, so Spawn can reuse it.
        noiseAgentPoolScript.keepThisObject(gameObject);
        gameObject.SetActive(false);
    }

    void MoveBehaviour()
    {
        transform.Translate(new Vector3(0f, 0f, 1f) * moveSpeed * Time.deltaTime);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("Floor"))
        {
            SpawnSound(1, collider.gameObject.transform.position);
        }
        if (collider.gameObject.CompareTag("wall"))
        {
            SpawnSound(2, collider.gameObject.transform.position);
        }
    }

    /// <summary>
    /// Spawn the sound, [1] = floor, [2] = wall
    /// </summary>
    /// <param name="type"></param>
    /// <param name="soundPos"></param>
    void SpawnSound(int type, Vector3 soundPos)
    {
        int index = 0;
        // The roll runs from 0 to 101, so with chance 20 a roll of 15.3 picks the special bank and
        // a roll of 40 falls back to the wall or floor bank.
        if (chanceToUseSpecialNoiseList >= UnityEngine.Random.Range(0f, 101f) || isFakeAgent == true)
        {
            //Spawn in special Soung Bank
            index = UnityEngine.Random.Range(0, specialSound.soundToPlay.Count);
            AudioSource.PlayClipAtPoint(specialSound.soundToPlay[index], soundPos);
        }
        else
        {
            if (type == 2)
            {
                index = UnityEngine.Random.Range(0, wallSound.soundToPlay.Count);
                AudioSource.PlayClipAtPoint(wallSound.soundToPlay[index], soundPos);
            }
            else
            {
                index = UnityEngine.Random.Range(0, floorSound.soundToPlay.Count);
                AudioSource.PlayClipAtPoint(floorSound.soundToPlay[index], soundPos);
            }
        }
        // Each agent plays only one sound in its life.
        EndOfTask();

    }

    IEnumerator LifeSpanCoroutine()
    {
        yield return new WaitForSeconds(life_Span_in_seconds);
        // Clearing the field first keeps EndOfTask from trying to stop the coroutine that is
        // calling it.
        lifeSpan = null;
        EndOfTask();
    }

}
