/*
 * Makes an object easier to push while it is being interacted with, by setting its Rigidbody mass
 * to massWhenPush. It also plays a pushing sound whose volume follows speed, and restores the
 * original mass and silences the sound on release.
 */
using UnityEngine;

public class PushAbleObjectScript : MonoBehaviour {
	[Header("Push Details")]
	public float massWhenPush = 1;
	private InteractObjectInterface interactObjectInterface;
	private Rigidbody rb;
	public AudioSource pushAudioSource;

	private float originalMass;

	/// <summary>
	/// The interact and release delegates are hooked up here, and the mass captured here is what
	/// IncreaseMass restores.
	/// </summary>
	void Start () {
		interactObjectInterface = GetComponent<InteractObjectInterface> ();
		interactObjectInterface.interactDelegate = new InteractObjectInterface.InteractDelegate (ReduceMass);
		interactObjectInterface.releaseInteractDelegate = new InteractObjectInterface.InteractDelegate(IncreaseMass);
		rb = GetComponent<Rigidbody> ();
		originalMass = rb.mass;
	}
	private void ReduceMass()
    {
		rb.mass = massWhenPush;
		if(!pushAudioSource.enabled)
        {
			pushAudioSource.enabled = true;
            pushAudioSource.Play();
        }
		// Speed is capped to a volume of 0.5 at most: a speed of 0.3 gives 0.3 and a speed of 2
		// gives 0.5.
		pushAudioSource.volume = Mathf.Clamp(rb.velocity.magnitude, 0f, 0.5f);
	}
	private void IncreaseMass()
    {
		rb.mass = originalMass;
		if(pushAudioSource.enabled)
        {
			pushAudioSource.Stop();
			pushAudioSource.enabled = false;
		}
	}
}
