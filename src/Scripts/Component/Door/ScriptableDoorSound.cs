/*
 * Asset holding a door's open, lock, unlock and slam clips, plus the speed drop that counts as a
 * slam.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Door Sound", menuName = "Door Sound", order = 1)]
public class ScriptableDoorSound : ScriptableObject {

    public AudioClip doorOpenSound;
    public AudioClip doorLockSound;
    public AudioClip doorUnlockSound;
    public AudioClip doorSlamCloseSound;

    /// <summary>
    /// A slam needs the door's speed to fall between its last two moving physics steps by more than
    /// this value.
    /// </summary>
    [Space(10)]
    public float doorVelocityToPlaySlamSound = 8f;
}
