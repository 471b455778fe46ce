/*
 * Runs a timing mini-game in which a slider sweeps back and forth and the player must press Fire1
 * while it is near a randomly placed target. A hit below the required count plays the Correct
 * animation and speeds up the sweep, and reaching the count marks the game solved. A miss, or any
 * movement input, marks it failed. After each press the `animating` flag freezes the sweep and
 * input until Continue is called, and callers read the outcome through GetMatcheSolveStatus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[AddComponentMenu("Project/Asset/Match Box/Interact Match Box Script")]
public class MatcheBoxBehaviour : MonoBehaviour {

    //Public
    [Header("UI Element")]
    public Slider miniGameSlider;
    public Slider targetSlider;
    [Header("Data")]
    public MatcheBoxGameScriptableObject matcheGameData;
    [Header("Animator")]
    public Animator matchboxAnimator;
    [Header("Matche")]
    public GameObject matcheParticle;
    [Header("Sound")]
    public AudioSource matcheAudioSource;
    public AudioClip successClip;
    public AudioClip failClip;


    //Private
    private int currentActivePoint;
    private bool movingPositive = true;
    /// <summary>
    /// Holds the speed from the shared data asset as it was at Awake. Hits change that asset's
    /// speed at runtime, so Initialize copies this back to restart at the base speed.
    /// </summary>
    private float originalMoveSpeed;
    private int successCounter;
    public enum MatcheSolveStatus
    {
        solve,
        waiting,
        fail
    }
    /// <summary>
    /// Until Initialize runs, this holds the enum's default member, solve.
    /// </summary>
    private MatcheSolveStatus mss;

    //Animator
    private bool animating;
    /// <summary>
    /// Trigger names are hashed once, so each SetTrigger call skips the string lookup.
    /// </summary>
    private int Correct = Animator.StringToHash("Correct");
    private int Incorrect = Animator.StringToHash("Incorrect");
    private int FinalCorrect = Animator.StringToHash("Final Correct");
    private int Default = Animator.StringToHash("Default");

    void Awake()
    {
        originalMoveSpeed = matcheGameData.matche_MoveSpeed;
    }

    /// <summary>
    /// Starts a fresh round: base speed restored, new target, zero hits, status waiting, and the
    /// slider at 0 moving upward. It also resets the player's animation and returns the box
    /// animator to Default.
    /// </summary>
    public void Initialize(RIKInputManager candleInputManager)
    {
        //Get Core Data
        matcheGameData.matche_MoveSpeed = originalMoveSpeed;
        RandomTargetPos();
        successCounter = 0;
        mss = MatcheSolveStatus.waiting;
        miniGameSlider.value = 0;
        movingPositive = true;


        //Player Movement
        GameManager.playerAnimation.AnimationResetDefault();

        //Animation
        animating = false;
        matchboxAnimator.SetTrigger(Default);
    }

    /// <summary>
    /// Performs the same reset as the overload above, for callers that have no input manager to
    /// pass.
    /// </summary>
    public void Initialize()
    {

        //Get Core Data
        matcheGameData.matche_MoveSpeed = originalMoveSpeed;
        RandomTargetPos();
        successCounter = 0;
        mss = MatcheSolveStatus.waiting;
        miniGameSlider.value = 0;
        movingPositive = true;


        //Player Movement
        GameManager.playerAnimation.AnimationResetDefault();

        //Animation
        animating = false;
        matchboxAnimator.SetTrigger(Default);
    }

    /// <summary>
    /// Sweeps only while no press result is being shown. At speed 1 and 60 frames per second the
    /// value moves about 0.017 per frame, so one full pass takes roughly a second.
    /// </summary>
    void Update()
    {
        if (!animating)
        {
            //Slider Moving Part
            if (movingPositive == false)
            {
                miniGameSlider.value -= (matcheGameData.matche_MoveSpeed * Time.deltaTime);
                // The bounds are checked after the move, so direction flips once the value has
                // crossed them. The Slider clamps the value to its own range.
                if (miniGameSlider.value <= 0.03)
                {
                    movingPositive = true;
                }
            }
            else if (movingPositive == true)
            {
                miniGameSlider.value += (matcheGameData.matche_MoveSpeed * Time.deltaTime);
                if (miniGameSlider.value >= 0.98f)
                {
                    movingPositive = false;
                }
            }


            // Scoring runs before the movement check. A press and a step made in the same frame
            // are therefore scored first, and then the movement fails and hides the game.
            MatcheGameBehaviour();
            DetectPlayerMove();

        }
    }

    private void DetectPlayerMove()
    {
        // Either axis at half deflection or more counts as the player walking away. The status
        // becomes fail and the game object is deactivated.
        if (Mathf.Abs(Input.GetAxis("Vertical")) >= 0.5f || Mathf.Abs(Input.GetAxis("Horizontal")) >= 0.5f)
        {
            mss = MatcheSolveStatus.fail;
            Disable();
        }
    }

    private void MatcheGameBehaviour()
    {
        if (RIKInputManager.IsFire1Down())
        {
            if (animating)
                return;

            //Success Part
            if (miniGameSlider.value >= (targetSlider.value - 0.15f) && miniGameSlider.value <= targetSlider.value + 0.15f)
            {
                // A hit needs the slider within 0.15 of the target, bounds included. For example,
                // a target of 0.60 accepts values from 0.45 to 0.75.
                successCounter++;

                animating = true;



                // Once the hit count reaches the asset's success count, the status becomes solve
                // and the final animation and success sound play.
                if (successCounter >= matcheGameData.matche_SuccessCount)
                {
                    mss = MatcheSolveStatus.solve;
                    matchboxAnimator.SetTrigger(FinalCorrect);
                    matcheAudioSource.PlayOneShot(successClip);
                }

                else
                {
                    matchboxAnimator.SetTrigger(Correct);
                    // Speed grows by the multiplier as a percentage of the current speed, so it
                    // compounds. With speed 1 and multiplier 20, the speed becomes 1.2 after the
                    // first hit and 1.44 after the second.
                    matcheGameData.matche_MoveSpeed += ((matcheGameData.matche_MoveSpeed / 100f) * matcheGameData.matche_SpeedMultiplier);
                }
            }


            //Fail Part
            else
            {
                // A miss also freezes the sweep, and nothing here clears `animating` again. The
                // caller has to run Initialize or Continue.
                animating = true;
                mss = MatcheSolveStatus.fail;
                matcheAudioSource.PlayOneShot(failClip);
                matchboxAnimator.SetTrigger(Incorrect);
            }
        }
    }

    /// <summary>
    /// Resumes after a Correct hit with a new target and the slider back at 0. The hit count and
    /// the raised speed are kept.
    /// </summary>
    public void Continue()
    {
        RandomTargetPos();
        animating = false;
        miniGameSlider.value = 0;
    }

    /// <summary>
    /// Setting the Default trigger before deactivating leaves the animator in its neutral state for
    /// the next activation. Deactivation also stops Update.
    /// </summary>
    public void Disable()
    {
        matchboxAnimator.SetTrigger(Default);
        gameObject.SetActive(false);
    }

    private void RandomTargetPos()
    {
        // The float overload of Random.Range can return both 0 and 1.
        targetSlider.value = Random.Range(0f, 1f);
    }

    public MatcheSolveStatus GetMatcheSolveStatus()
    {
        return mss;
    }
}
