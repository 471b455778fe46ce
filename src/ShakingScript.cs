/*
 * Added at runtime to rattle an object in place. Initialize adds a looping 3D AudioSource with the
 * GameManager's shaking clip and starts an iTween rotation shake. After the shake time it removes
 * the audio and this component, and raises a false alarm if asked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Project/Component Behaviour/Shaking")]
public class ShakingScript : MonoBehaviour
{
    private AudioSource audioSource;
    private bool callFalseAlarm;
    /// <summary>
    /// Shakes act only about the local z axis.
    /// </summary>
    private Vector3 shakingAxis = new Vector3(0,0,1);

    public void Initialize(float shakingIntensity, float shakingTime,AudioClip shakingSound, bool callFalseAlarm)
    {
        this.callFalseAlarm = callFalseAlarm;
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = GameManager.GMSelf.shakingClip;
        audioSource.spatialBlend = 1;
        audioSource.pitch = 1;
        audioSource.Play();
        // The shake amount is intensity × mass on z. For example, intensity 2 and mass 3 give (0,
        // 0, 6) degrees. The object must have a Rigidbody.
        iTween.ShakeRotation(gameObject,shakingAxis * shakingIntensity * GetComponent<Rigidbody>().mass,shakingTime);
        StartCoroutine(timeForEnd(shakingTime));
    }

    /// <summary>
    /// This overload never sets callFalseAlarm, so it stays false.
    /// </summary>
    public void Initialize(float shakeIntensity, float shakingTime)
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = GameManager.GMSelf.shakingClip;
        audioSource.spatialBlend = 1;
        audioSource.pitch = 1;
        audioSource.Play();
        iTween.ShakeRotation(gameObject, shakingAxis * shakeIntensity * GetComponent<Rigidbody>().mass, shakingTime);
        StartCoroutine(timeForEnd(shakingTime));
    }

    IEnumerator timeForEnd(float shakeTime)
    {
        yield return new WaitForSeconds(shakeTime);
        // Destroy takes effect at the end of the frame, so the coroutine still runs the
        // false-alarm check below.
        Destroy(audioSource);
        Destroy(this);
        if(callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
    }
}
