/*
 * Plays a voice clip with subtitles when the player enters or stays in this trigger, either as an
 * incoming call on the player's phone or through the dialog system. An optional delay defers
 * playback, and the played flag blocks repeats while a delay is pending or once the cutscene has
 * started. If a follow-up trigger or finish event is set, they run after the clip's length, and
 * then the object deactivates itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class OnEnterPlayCutsceneSound : MonoBehaviour
{
    public SoundBankScript soundBank;

    [Header("On Trigger Play Cutscene")]
    public int soundNoToChoice;
    public int subtitleStartID;

    [Space(5), Tooltip("This can be blank")]
    public GameObject nextTriggerToActive;

    [Header("Other Trigger Condition")]
    public bool delayTrigger;
    public float delayDuration;

    [Header("Event")]
    public UnityEvent eventWhenTrigger;
    public UnityEvent eventAfterSoundFinish;

    // internal setting
    bool played;

    // This use phone to play
    public bool isPhoneCallCutscne = true;

    private void OnTriggerEnter(Collider other)
    {
        if (played)
        {
            return;
        }

        if (Object.ReferenceEquals(other.gameObject, GameManager.playerObject))
        {
            if (!delayTrigger)
            {
                PlayCutScene();
            }
            else
            {
                StartCoroutine(DelayTrigger());
            }
        }
    }
    /// <summary>
    /// This repeats the entry check on every physics step while the player is inside, so a call
    /// skipped because the phone model was hidden starts as soon as the phone is shown.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (played)
        {
            return;
        }

        if (Object.ReferenceEquals(other.gameObject, GameManager.playerObject))
        {
            if (!delayTrigger)
            {
                PlayCutScene();
            }
            else
            {
                StartCoroutine(DelayTrigger());
            }
        }
    }
    IEnumerator soundCountDown(float duration)
    {
        yield return new WaitForSeconds(duration);

        if (nextTriggerToActive != null)
        {
            nextTriggerToActive.SetActive(true);
        }

        if (eventAfterSoundFinish != null)
        {
            eventAfterSoundFinish.Invoke();
        }

        // Deactivating the object also stops any coroutine it runs, so this step comes last.
        gameObject.SetActive(false);
    }
    IEnumerator DelayTrigger()
    {
        // This is set before waiting, so enter and stay events during the delay start no further
        // coroutines.
        played = true;

        yield return new WaitForSeconds(delayDuration);

        // played again only once the cutscene plays, else the trigger tries again
        played = false;
        PlayCutScene();
    }
    void PlayCutScene()
    {
        if (isPhoneCallCutscne)
        {
            PhoneCall();
        }
        else
        {
            NormalCutscene();
        }
    }
    void NormalCutscene()
    {
        DialogSystemScript.instance.CancelAndPlayDialog(soundBank.soundToPlay[soundNoToChoice]);
        Cutscene();
    }
    void PhoneCall()
    {
        PhoneBehaviour phoneBehaviour = GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>();

        if (GameManager.playerBehaviourScript.phoneModel.activeInHierarchy)
        {
            // A call cutscene that is already playing is cut off, so this call replaces it.
            if (phoneBehaviour.isCallCutscenePlaying())
            {
                phoneBehaviour.CancelCurrent();
            }

            phoneBehaviour.PlayCallIn(soundBank.soundToPlay[soundNoToChoice]);

            Cutscene();
        }
    }
    void Cutscene()
    {
        played = true;

        if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy)
        {
            NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(subtitleStartID);
        }
        if (eventWhenTrigger.GetPersistentEventCount() != 0)
        {
            eventWhenTrigger.Invoke();
        }

        // Waiting for the clip is needed only when something must happen after it; otherwise the
        // trigger shuts off at once.
        if (nextTriggerToActive != null || eventAfterSoundFinish.GetPersistentEventCount() != 0)
        {
            // The wait equals the chosen clip's length in seconds, so a 12.5 s clip enables the
            // next trigger 12.5 s after it starts.
            StartCoroutine(soundCountDown(soundBank.soundToPlay[soundNoToChoice].length));
        }
        else
        {
            gameObject.SetActive(false);
        }

    }
}
