/*
 * Runs a taunting spirit that attaches to the player's camera on one random side. Initialize
 * starts an idle phase in Update, where turning the mouse toward that side rotates the spirit and
 * counts the degrees turned; reaching degreeToKill ends it. If the idle phase outlasts
 * timeBeforeAction, a coroutine switches to a cover-the-eyes phase that catches the player, drains
 * bravery and waits for the tapping script to report success. Exits go through EndOfTask, which
 * parents the spirit back under the pool, stops any pending coroutine, hides its parts and
 * deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SpiritSpecialBehaviour;

[AddComponentMenu("Project/Spirit/Taunting Spirit/Taunting Spirit Script")]
public class TauntingSpiritBehaviour : MonoBehaviour
{
    private enum Direciton
    {
        Left = 0,
        Right = 1
    }
    /// <summary>
    /// Chosen once per Initialize; the idle step, the coroutine and EndOfTask all read it to pick
    /// the matching side object.
    /// </summary>
    private Direciton direction;
    private AudioSource audioSource;
    private ActionTappingScript ATS;
    private ForcePlayerToLookScript forceLookingScript;

    private enum TauntingState
    {
        IDLE = 0,
        Cover_Player = 1,
        None = 2
    }
    /// <summary>
    /// Update acts only in IDLE and Cover_Player, so None leaves the spirit inert between spawns.
    /// </summary>
    TauntingState tauntingState = TauntingState.None;
    /// <summary>
    /// Held so EndOfTask can stop the pending switch to the cover phase.
    /// </summary>
    private IEnumerator coroutine;
    /// <summary>
    /// Degrees of mouse turn toward the spirit's side gathered in the idle phase; EndOfTask resets
    /// it to zero.
    /// </summary>
    private float turnAroundCounter;
    [Range(0, 180)]
    public float degreeToKill = 60.0f;
    public GameObject pool;

    [Header("Taunting Spirit")]
    [Tooltip("The IDLE time before do something on player, eg: Cover player eye")]
    public float timeBeforeAction;
    [Tooltip("This object will activate after reach the IDLE time")]
    public GameObject coverObject;

    [Header("Spirit Object")]
    public GameObject leftSpiritObject;
    public GameObject rightSpiritObject;

    [Header("Animator")]
    public Animator leftSpiritAnimator;
    public Animator rightSpiritAnimator;
    public Animator coverEyeAnimator;

    [Header("Sound")]
    public AudioClip IDLESound;
    public AudioClip coverPlayerSound;

    private float lastValue;
    private bool callFalseAlarm = false;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        ATS = GetComponent<ActionTappingScript>();
        forceLookingScript = GetComponent<ForcePlayerToLookScript>();

        // Set once here; the coroutine enables the force-look script when the cover phase begins.
        forceLookingScript.lockPlayerOnly = true;
    }

    public void Initialize(bool callFalseAlarm)
    {
        // Parenting to the main camera with a zero local pose makes the spirit follow the view.
        this.transform.parent = GameManager.playerBehaviourScript.mainCameraObject.transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = new Quaternion(0, 0, 0, 1);

        // Random.Range with int bounds excludes 2, so 0 and 1 are equally likely.
        direction = Random.Range(0, 2) == 0 ? Direciton.Left : Direciton.Right;

        switch (direction)
        {
            case Direciton.Left:
                {
                    leftSpiritObject.SetActive(true);
                }
                break;
            case Direciton.Right:
                {
                    rightSpiritObject.SetActive(true);
                }
                break;
        }

        audioSource.clip = IDLESound;
        audioSource.Play();

        tauntingState = TauntingState.IDLE;
        coroutine = TimeForSpecialEffect();
        StartCoroutine(coroutine);

        // Stored for EndOfTask, which raises the false alarm when the spirit leaves.
        this.callFalseAlarm = callFalseAlarm;
    }

    public void EndOfTask()
    {
        this.transform.parent = pool.transform;
        this.transform.localPosition = new Vector3(0, 0, 0);
        tauntingState = TauntingState.None;
        turnAroundCounter = 0;
        audioSource.Stop();

        // This is null once the coroutine has reached the cover phase, because the coroutine
        // clears the field itself.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        switch (direction)
        {
            case Direciton.Left:
                {
                    leftSpiritObject.SetActive(false);
                }
                break;
            case Direciton.Right:
                {
                    rightSpiritObject.SetActive(false);
                }
                break;
        }


        //Cover object
        coverObject.transform.position = this.transform.position;
        // The cover object is moved to this spirit's new place under the pool and hidden, ready
        // for the next cover phase.
        coverObject.transform.rotation = this.transform.rotation;
        coverObject.SetActive(false);

        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }

        this.gameObject.SetActive(false);
    }

    void Update()
    {
        if (GameManager.PauseGame)
            return;

        switch (tauntingState)
        {
            case TauntingState.IDLE:
                {
                    IDLEBehaviour();
                }
                break;
            case TauntingState.Cover_Player:
                {
                    CoverPlayerBahaviour();
                }
                break;
        }
    }

    private void IDLEBehaviour()
    {
        float mouseValue = Input.GetAxis("Mouse X");

        switch (direction)
        {
            case Direciton.Left:
                {
                    // Only movement toward the spirit's side counts. For example, on the Left
                    // side, Mouse X values of -2, then +1, then -3 rotate by -2 and -3 and raise
                    // the counter to 5.
                    if (mouseValue < 0) //left
                    {
                        this.transform.Rotate(0.0f, mouseValue, 0.0f, Space.Self);
                        turnAroundCounter += Mathf.Abs(mouseValue);
                    }
                }
                break;
            case Direciton.Right:
                {
                    if (mouseValue > 0) //right
                    {
                        this.transform.Rotate(0.0f, mouseValue, 0.0f, Space.Self);
                        turnAroundCounter += mouseValue;
                    }
                }
                break;
        }

        // With degreeToKill 60 and a steady Mouse X of 3 toward the spirit, this check passes on
        // the 20th frame.
        if (turnAroundCounter >= degreeToKill)
        {
            EndOfTask();

            //Play specific dialogue if haven't play before
            if(HintSystemScript.instance.hintData.activated_Taunting == false)
            {
                // This runs only while the hint data's activated_Taunting flag is false.
                MainGameplayScriptedSetting.instance.PlayDialogueForSpirit(GameManager.SpiritType.Taunting);
                HintSystemScript.instance.SetSpiritDetected(GameManager.SpiritType.Taunting);
            }
        }
    }

    private void CoverPlayerBahaviour()
    {
        // Drains 0.5 bravery per second while the eyes are covered.
        GameManager.playerSS.AddBravery(-0.5f * Time.deltaTime);
        // The local pose is set back to zero each frame so the cover stays locked to the camera.
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = new Quaternion(0, 0, 0, 1);

        if (ATS.tapStatus == ActionTappingScript.TapStatus.Success)
        {
            // Tapping and forced looking are switched off before the player is released and
            // EndOfTask runs.
            ATS.enabled = false;
            forceLookingScript.enabled = false;

            GameManager.playerBehaviourScript.ReleasePlayer();
            GameManager.playerObject.GetComponent<PlayerAnimation>().PushAnimation();
            EndOfTask();

            //Play specific dialogue if haven't play before
            if (HintSystemScript.instance.hintData.activated_Taunting == false)
            {
                MainGameplayScriptedSetting.instance.PlayDialogueForSpirit(GameManager.SpiritType.Taunting);
                HintSystemScript.instance.SetSpiritDetected(GameManager.SpiritType.Taunting);
            }
        }
    }

    private IEnumerator TimeForSpecialEffect()
    {
        // Waits timeBeforeAction seconds; if the spirit leaves earlier, EndOfTask stops this
        // coroutine first.
        yield return new WaitForSeconds(timeBeforeAction);
        // Cleared before switching so EndOfTask does not try to stop a coroutine that has already
        // run.
        coroutine = null;
        tauntingState = TauntingState.Cover_Player;

        ATS.enabled = true;
        forceLookingScript.enabled = true;

        GameManager.playerBehaviourScript.CatchPlayer(false);
        GameManager.playerObject.GetComponent<PlayerAnimation>().AnimationResetDefault();
        // The rotation gathered during the idle phase is dropped so the cover faces straight along
        // the camera.
        this.transform.localRotation = new Quaternion(0, 0, 0, 1);

        switch (direction)
        {
            case Direciton.Left:
                {
                    leftSpiritObject.SetActive(false);
                }
                break;
            case Direciton.Right:
                {
                    rightSpiritObject.SetActive(false);
                }
                break;
        }

        audioSource.Stop();
        audioSource.clip = coverPlayerSound;
        audioSource.Play();

        coverObject.SetActive(true);
        coverEyeAnimator.SetTrigger("Reset");
    }

    /// <summary>
    /// Adds the given bravery, resets the ObservingInterface on this object, then ends the spirit.
    /// </summary>
    private void Observing(float braveryValue)
    {
        //main
        GameManager.playerSS.AddBravery(braveryValue);
        GetComponent<ObservingInterface>().Reset();

        //extra
        EndOfTask();
    }

    void Dead()
    {
        EndOfTask();
    }
}
