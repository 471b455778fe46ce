/*
 * Drives a hinged fan's spin and sound. StartAction or SpinFan applies torque about the Y axis and
 * may raise a false alarm. A check that repeats every half second sets the audio volume from the
 * rigidbody's angular speed, and silences and disables the source once the body sleeps.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Asset/Fan/Fan Interaction Script")]
[RequireComponent(typeof(AssetTag))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(HingeJoint))]
public class FanInteractScript : MonoBehaviour
{
    private Rigidbody objectRB;
    private float duration;
    private bool falseAlarm;

    [Header("Fan Details")] public AudioSource fanAudioSource;
    bool soundPlaying = false;

    [Tooltip("The maximum velocity will set the volume to max"), Range(0.0f, 3.0f)]
    public float maxVolume = 1.5f;

    [Space(5)] public float originalSpinForce = 10.0f;

    void Awake()
    {
        objectRB = GetComponent<Rigidbody>();
        fanAudioSource.Stop();
        fanAudioSource.enabled = false;
        // CustomUpdate runs immediately and then every 0.5 s instead of every frame.
        InvokeRepeating("CustomUpdate", 0.0f, 0.5f);
    }

    private void CustomUpdate()
    {
        // A sleeping body stops and disables the source; it restarts on the first check after the
        // body wakes.
        if (objectRB.IsSleeping())
        {
            //Sleeping
            if (soundPlaying)
            {
                soundPlaying = false;
                fanAudioSource.Stop();
                fanAudioSource.enabled = false;
            }

            return;
        }

        // InverseLerp clamps to 0..1. With maxVolume 1.5, an angular speed of 0.75 rad/s gives
        // volume 0.5, and anything at or above 1.5 plays at full volume.
        fanAudioSource.volume = Mathf.InverseLerp(0, maxVolume, objectRB.angularVelocity.magnitude);

        if (!soundPlaying)
        {
            fanAudioSource.enabled = soundPlaying = true;
            fanAudioSource.Play();
        }
    }

    /// <summary>
    /// dataList[1] scales the torque, and a nonzero dataList[2] turns on the false alarm; index 0
    /// is not read here.
    /// </summary>
    void StartAction(List<float> dataList)
    {
        duration                                = dataList[1];
        falseAlarm = ((int) dataList[2] == 0) ? false : true;

        SpinFan();
    }

    public void SpinFan()
    {
        // For example, force 10 and duration 2 apply a torque of 20.
        float toApply = originalSpinForce * duration;

        objectRB.AddTorque(new Vector3(0.0f, toApply, 0.0f));

        if (falseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
    }

    /// <summary>
    /// Uses the falseAlarm flag left by the last StartAction; it is false until then.
    /// </summary>
    public void SpinFan(float force)
    {
        objectRB.AddTorque(new Vector3(0.0f, force, 0.0f));

        if (falseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
    }
}
