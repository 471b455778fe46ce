/*
 * Places a pooled chasing spirit when it spawns, starts its behaviour, and hands it back to its
 * owning pool when it finishes.
 */
using UnityEngine;

[AddComponentMenu("Project/Spirit/Chasing Spirit/Chasing Spawning Code")]
public class ChasingSpawningCode : MonoBehaviour
{
    [Header("Fill in this area if object drag to scene manually")]
    public GameObject objectPool;

    public ChasingSpiritBehaviour chasingSpiritBehaviour;

    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The spawn point is lifted 1 unit and pushed 1 unit along world Z, and the spirit copies the
    /// player's rotation.
    /// </summary>
    public void Initialize(Vector3 spawnPos, bool callFalseAlarm)
    {
        //initialize its position
        this.transform.position = spawnPos + new Vector3(0, 1f, 1f);

        //face player
        this.transform.rotation = GameManager.playerObject.transform.rotation;

        //start behaviour
        chasingSpiritBehaviour.Initialize(callFalseAlarm);
    }

    public void EndOfTask()
    {
        // The spirit goes back to the pool's position before it is deactivated, then KeepObject
        // moves it from the in-use list to the idle list.
        this.transform.position = objectPool.transform.position;
        this.gameObject.SetActive(false);
        objectPool.GetComponent<ChasingGhostPoolScript>().KeepObject(this.gameObject);
    }

    public void PlayScareSound()
    {
        audioSource.Play();
    }
}
