/*
 * Plays a clue's narration while the floating text is enabled, and keeps the text facing the
 * player camera. On enable it asks GameManager to stop other clue sounds before it plays; on
 * disable it stops the source and switches it off.
 */
using UnityEngine;

[AddComponentMenu("Project/Clue Item/Floating Text Behaviour")]
public class FloatingTextScript : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioClip narrativeAudio;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = narrativeAudio;
    }

    private void FixedUpdate()
    {
        // Setting the parent to the identity rotation leaves the LookAt below as the only thing
        // that decides facing.
        transform.parent.transform.rotation = new Quaternion(0, 0, 0, 1);
        transform.LookAt(GameManager.playerCamera.transform.position);
    }

    private void OnEnable()
    {
        if(narrativeAudio != null)
        {
            GameManager.GMSelf.RequestStopAllClueObjectSound();
            audioSource.enabled = true;
            audioSource.Play();
        }
    }

    private void OnDisable()
    {
        audioSource.Stop();
        audioSource.enabled = false;
    }
}
