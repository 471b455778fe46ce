/*
 * Plays a clip once through the given AudioSource when a Player-tagged collider enters, then
 * disables this object's BoxCollider so later entries don't replay it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class OnTriggerPlaysound : MonoBehaviour
{
    [Header("Sound")]
    public AudioSource soundPlayPoint;
    public AudioClip soundClip;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            soundPlayPoint.PlayOneShot(soundClip);
            GetComponent<BoxCollider>().enabled = false;
        }
    }
}
