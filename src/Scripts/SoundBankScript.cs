using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bank of clips shared by the scripts that play them (dialogs, calls, spirit and prop sounds)
/// </summary>
[CreateAssetMenu(fileName = "Sound Bank", menuName = "Sound Bank", order = 2)]
public class SoundBankScript : ScriptableObject
{
    [Header("Sound")]
    public List<AudioClip> soundToPlay = new List<AudioClip>();
}
