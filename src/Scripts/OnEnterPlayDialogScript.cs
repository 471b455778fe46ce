/*
 * Plays a dialog line from the dialog system the first time the player enters this trigger,
 * optionally after a delay, with matching subtitles when the subtitle system is active. The entry
 * event fires at once. If an after-dialog event is set, it fires once the line's clip has had time
 * to finish, and then the object deactivates itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class OnEnterPlayDialogScript : MonoBehaviour
{
    [Header("Play Settings")]
    public bool delayPlayDialog = false;
    public float delayPlayDialogDuration = 2;

    [Header("Dialog")]
    public int dialogListIndex;
    public int dialogIndex;

    [Header("Event")]
    public UnityEvent eventWhenEnter;
    public UnityEvent eventAfterDialog;

    bool trigger = false;

    private void OnTriggerEnter(Collider other)
    {
        if (trigger)
        {
            return;
        }

        if (other.gameObject == GameManager.playerObject)
        {
            // The flag is set before any delay, so later entries are ignored. Nothing here clears
            // it, so the trigger plays only once.
            trigger = true;
            
            if (eventWhenEnter.GetPersistentEventCount() != 0)
            {
                eventWhenEnter.Invoke();
            }

            if (delayPlayDialog)
            {
                StartCoroutine(DelayDialog());
            }
            else
            {
                PlayDialog();
            }
        }
    }
    IEnumerator DelayDialog()
    {
        yield return new WaitForSeconds(delayPlayDialogDuration);
        PlayDialog();
    }
    void PlayDialog()
    {
        DialogSystemScript.instance.CancelAndPlayDialog(dialogListIndex, dialogIndex);

        if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy)
        {
            // The subtitle set and its starting line come from the dialog system's lookups for the
            // same list and dialog indices.
            NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(
                                                                        DialogSystemScript.instance.GetSubtitleIndexFromReference(dialogListIndex),
                                                                        DialogSystemScript.instance.GetSubtitleStartIndex(dialogListIndex, dialogIndex)
                                                                        );
        }

        if (eventAfterDialog.GetPersistentEventCount() != 0)
        {
            // The wait is the length of clip dialogIndex in the sound bank of list
            // dialogListIndex; for example, a 4 s clip fires the event 4 s after playback starts.
            StartCoroutine(
                DialogTimeCounterForEvent(
                        DialogSystemScript.instance.dialogSubtitleReferenceData[dialogListIndex].dialogSoundBank.soundToPlay[dialogIndex].length)
                );
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    IEnumerator DialogTimeCounterForEvent(float duration)
    {
        yield return new WaitForSeconds(duration);
        eventAfterDialog.Invoke();
        gameObject.SetActive(false);
    }
}
