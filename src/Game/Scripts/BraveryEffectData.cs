/*
 * Serializable settings bundles for the Unity Inspector. BraveryLevel pairs a blur radius with a
 * speed-reduction percentage. BraveryEffectData groups the heartbeat and breathing mixers with
 * their snapshot arrays, two BraveryLevel bundles, a blur-in speed and a two-slot spawn interval
 * array.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
[Serializable]
public class BraveryLevel
{
    public float blurRadius;
    /// <summary>
    /// Range only limits edits made in the Inspector; code can still assign values outside 0 to
    /// 100.
    /// </summary>
    [Range(0.0f, 100.0f)]
        public float percentageOfReduceForSpeed;
}
[Serializable]
public class BraveryEffectData
{
    [Header("Heart")]
        public AudioMixer heartBeatMixer;
    [Tooltip("First 1 is always level 1, then level 2....")]
        public AudioMixerSnapshot[] heartBeatSnapShot;
    [HideInInspector]
        public CameraFilterPack_Blur_BlurHole blurEffect;
    [Header("Breathing")]
        public AudioMixer mixer_Breathing;
    public AudioMixerSnapshot[] mixersSnapshot_Breathing;
    [Header("Level 3")]
        public BraveryLevel level3BraveryData;
    [Header("Level 4")]
        public BraveryLevel level4BraveryData;
    [Header("Bravery Blur")]
        public float blurInSpeed = 2f;
    [Space(2)][Tooltip("The value will use for level 2 and level 3")]
        public float[] timeIntervalToSpawnAgent = new float[2];
}
