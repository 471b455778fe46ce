/*
 * Turns a looping noise emitter into a sound memory that the player records by staying close to
 * it. The sphere trigger and the audio range use the tracking radius. Inside the smaller record
 * radius the clip switches to the real track, and after half a second of staying, recording time
 * builds up until it reaches the track's length. Stepping out starts a two-second grace period:
 * returning in time resumes with the progress kept, and otherwise every counter resets. On
 * capture, the listed objects are toggled and the state becomes Recorded, which stops the checks
 * in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Sound Memory Object/Sound Memory Object Script")]
public class SoundMemoryScript : MonoBehaviour {
	
	[HeaderAttribute("Sound Memeory Object Data")]
	public int soundNumber;
	public AudioClip soundTrack;

	#region SoundRecording period
	public AudioClip noiseSound;
	[SpaceAttribute(5)]
	public bool removeOnCapture;
	[SpaceAttribute(5)]
	[TooltipAttribute("This affect the sphere collider && hearing size")]
	public float trackingAOE_Radius;
	public float recordAOE_Radius;
	public List<GameObject> onCapture_SetActive = new List<GameObject>();
	public List<GameObject> onCapture_SetInactive = new List<GameObject>();
	System.Collections.IEnumerator gracePeriodCoroutine;
	#endregion

	private SoundObjectState soundObjectState = SoundObjectState.Not_Yet_Recorded;
	/// <summary>
	/// Replaced in Awake and OnDisable by the track length, so a 12 second clip needs 12 seconds of
	/// recording.
	/// </summary>
	private float timeRequireToStayForRecord = 5f; // Base on SoundTrack length
	public enum SoundObjectState
	{
		Recorded,
		Not_Yet_Recorded
	}
	#region Member Variable
	private AudioSource audioSource;
	private SphereCollider AOECollider = new SphereCollider();

	// Recording period member
	private bool startCountPlayerStay = false;
	private float playerStayCounter = 0;
	private bool startRecording = false;
	private bool gracePeriodDoing = false;
	private float recordingCounter = 0f;
	#endregion

	#region Init
	void Awake () {
		audioSource = GetComponent<AudioSource>();
		audioSource.maxDistance = trackingAOE_Radius;
		audioSource.clip = noiseSound;
		audioSource.spatialBlend = 1;
		audioSource.loop = true;
		audioSource.Play();

		AOECollider = GetComponent<SphereCollider>();
		AOECollider.radius = trackingAOE_Radius;
		AOECollider.isTrigger = true;

		timeRequireToStayForRecord = soundTrack.length;
    }
	#endregion

	#region Logic
	void Update () {
		switch(soundObjectState)
		{
			case SoundObjectState.Not_Yet_Recorded:
				RecordingCheckingBehaviour();
				break;
		}
	}

	/* Desc : 
		- Start Countter when Player first enter Collider AOE
		- If startRecording => Start Counter for Calculate Time require to record Sound Memory
		- When timing counter reset to beging when Player inside Collider AOE, other wise keep counter untill player leave for a certain time
	*/
	void RecordingCheckingBehaviour()
	{
		// The half-second stay counter only runs while nothing is recording and no grace period is
		// pending.
		if(startCountPlayerStay == true && startRecording == false && gracePeriodDoing == false)
		{
			playerStayCounter += Time.deltaTime;
			if(playerStayCounter >= 0.5f)
			{
				startCountPlayerStay = false;
				startRecording = true;
			}
		}
		if(startRecording == true)
		{
			recordingCounter += Time.deltaTime;
			if(recordingCounter >= timeRequireToStayForRecord)
			{
				UpdateSoundRecorded();
			}
		}
	}
	/// <summary>
	/// Drops a running grace period and all progress, so re-enabling starts over. A Recorded state
	/// is kept.
	/// </summary>
	void OnDisable()
	{
		if(gracePeriodCoroutine != null)
		{
			StopCoroutine(gracePeriodCoroutine);
			gracePeriodCoroutine = null;
		}
		startCountPlayerStay = false;
		playerStayCounter = 0;
		startRecording = false;
		gracePeriodDoing = false;
		recordingCounter = 0;
		timeRequireToStayForRecord = soundTrack.length;
		if(soundObjectState != SoundObjectState.Recorded)
		{
			soundObjectState = SoundObjectState.Not_Yet_Recorded;
		}
		audioSource.clip = noiseSound;
	}
	void OnTriggerStay(Collider colli)
	{
		if(colli.gameObject.CompareTag("Player"))
		{
			if(soundObjectState != SoundObjectState.Recorded)
			{
				if(Vector3.Distance(colli.gameObject.transform.position, this.transform.position) <= recordAOE_Radius)
				{
					// Change Sound Track
					if(audioSource.clip != soundTrack)
					{
						audioSource.Stop();
						audioSource.clip = soundTrack;
						audioSource.Play();
					}
					// Start Recording
					if(gracePeriodCoroutine != null)
					{
						StopCoroutine(gracePeriodCoroutine);
						gracePeriodCoroutine = null;
						gracePeriodDoing = false;
						startRecording = true;
					}
					else
					{
						startCountPlayerStay = true;
					}
				}
				else
				{
					// Change back noise sound
					if(audioSource.clip != noiseSound)
					{
						audioSource.Stop();
						audioSource.clip = noiseSound;
						audioSource.Play();
					}
					// The grace coroutine is started only once per exit, because
					// gracePeriodCoroutine stays set until it finishes or is cancelled.
					if(startRecording == true && gracePeriodCoroutine == null)
					{
						gracePeriodCoroutine = gracePeriod();
						StartCoroutine(gracePeriodCoroutine);
						gracePeriodDoing = true;
					}
					startRecording = false;
				}
			}
		}
	}
	#endregion
	#region External Function
	/* Desc : 
		- Action Sound Memory Object Recorded
	*/
	public void UpdateSoundRecorded()
	{
		if(onCapture_SetActive.Count != 0)
		foreach (GameObject obj in onCapture_SetActive)
		{
			if(obj != null)
			{
				obj.SetActive(true);
			}
		}
		if(onCapture_SetInactive.Count != 0)
		foreach (GameObject obj in onCapture_SetInactive)
		{
			if(obj != null)
			{
				obj.SetActive(false);
			}
		}
		// Deactivating runs OnDisable before the next line, so the state is set to Recorded only
		// after that reset.
		if(removeOnCapture == true)
		{
			this.gameObject.SetActive(false);
		}
		soundObjectState = SoundObjectState.Recorded;
	}
	#endregion

	#region Coroutine
	/// <summary>
	/// If it is not cancelled by a return, this clears every flag and counter two seconds after the
	/// player leaves the record radius.
	/// </summary>
	System.Collections.IEnumerator gracePeriod()
	{
		yield return new WaitForSeconds(2f);
		gracePeriodCoroutine = null;
		startCountPlayerStay = gracePeriodDoing = startRecording = false;
		recordingCounter = 0;
		playerStayCounter = 0;
	}
	#endregion
}
