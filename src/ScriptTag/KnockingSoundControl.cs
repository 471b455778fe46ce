/*
 * Plays a knock sound scaled by collision strength and, when the player caused the hit, reports it
 * to AI hearing. The source stays disabled between knocks. A coroutine disables it again after one
 * clip length, and no new knock plays until then.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Project/Asset/Knocking Sound Control")]
[RequireComponent(typeof(AudioSource))]
public class KnockingSoundControl : MonoBehaviour 
{
	#region Variable Declear
	
	[HeaderAttribute("Audio")]
	public AudioClip knockSound;
	public AudioSource audioSource;
	
	[HideInInspector]
	public bool interactByPlayer;
	#endregion
	#region Script variable
	private float audioClipLength;
	private bool audioIsPlaying;

	private float knockForceToPlaySound = 0.05f;
	#endregion

	IEnumerator coroutineInstance;

	private void Awake(){
		
		if(audioSource == null)
			audioSource = GetComponent<AudioSource>();
			
		audioSource.loop = false;
		
		audioSource.clip = knockSound;
		
		// The clip length drives the disable timer, so knockSound must be assigned.
		audioClipLength = knockSound.length;
		
		audioSource.enabled = false;		
	}
	
	private void OnCollisionEnter(Collision colli)
	{
		interactByPlayer = (colli.gameObject.CompareTag("Player"))? true : false;
		
		float collisionValue = colli.impulse.magnitude;
		
		PlayKnockSound(collisionValue);

        // This check uses the raw impulse against 0.05, while the sound needs ten times that, so a
        // light player bump of 0.2 alerts AI without making any sound.
        if (interactByPlayer && collisionValue >= knockForceToPlaySound)
        {
            AISoundHearingManager.CheckAIHearing(colli.impulse.magnitude, transform.position);
        }
	}
	
	private void PlayKnockSound(float knockValue){

        if (knockValue / 10 < knockForceToPlaySound)
            return;
		
		if(!audioIsPlaying)
		{
			audioSource.enabled = true;
			// Volume is the impulse divided by ten, so an impulse of 3 plays at 0.3.
			audioSource.volume = knockValue/10;
			audioSource.Play();
			audioIsPlaying = true;
			
			if(coroutineInstance != null)
				StopCoroutine(coroutineInstance);
				
			coroutineInstance = CounterToDisableAudioSource();
			StartCoroutine(coroutineInstance);
		}	
		else
			return;
	}
	
	IEnumerator CounterToDisableAudioSource(){
		yield return new WaitForSeconds(audioClipLength);
		
		audioIsPlaying = false;
		
		audioSource.Stop();
		audioSource.enabled = false;
		
		coroutineInstance = null;
	}
}
