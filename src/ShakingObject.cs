/*
 * When it starts, shakes the object about its z axis for shakingTime using iTween, and plays
 * shakingSound on a looping 3D AudioSource it adds. It raises a false alarm on the Director
 * System's build-up script after 0.3 seconds, and removes both itself and the audio source 0.3
 * seconds after the shake ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShakingObject : MonoBehaviour
{
    [HideInInspector]
    public float shakeIntensity;
    [HideInInspector]
    public float shakingTime = 2.0f;
    private buildUpScript BUS;

    [HideInInspector]
    public AudioClip shakingSound;

    void Start()
    {
        // A GameObject named exactly "Director System" with a buildUpScript must exist in the
        // scene.
        BUS = GameObject.Find("Director System").GetComponent<buildUpScript>();
        gameObject.AddComponent<AudioSource>();
        GetComponent<AudioSource>().playOnAwake = false;
        GetComponent<AudioSource>().spatialBlend = 1;
        GetComponent<AudioSource>().minDistance = 4;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().clip = shakingSound;
        GetComponent<AudioSource>().Play();
        iTween.ShakeRotation(gameObject, new Vector3(0, 0, 5), shakingTime);
        // With the default shakingTime of 2, the component and the audio source are removed at 2.3
        // seconds.
        Destroy(GetComponent<ShakingObject>(), shakingTime + 0.3f);
        Destroy(GetComponent<AudioSource>(), shakingTime + 0.3f);
        StartCoroutine("timeForEnd");
    }

    IEnumerator timeForEnd()
    {
        // The false alarm fires 0.3 seconds after the start, not after the shake ends.
        yield return new WaitForSeconds(0.3f);
        BUS.FalseAlarm();
    }
}
