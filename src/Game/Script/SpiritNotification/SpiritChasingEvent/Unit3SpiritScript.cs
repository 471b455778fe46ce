/*
 * Runs a chasing spirit as a small state machine. It waits in IDLE with an idle sound and switches
 * to Chase when ChangeToChase is called, or, with useHearing on, when the hearing component
 * reports a sound; while chasing it moves straight at the player each frame. Touching a
 * Player-tagged collider while chasing, or a direct ChangeToCatch or ChangeToCatchFromBack call,
 * pins it next to the player in Catch. It then plays a scream, and after 1.5 seconds it reports
 * the player dead and moves to End. Restart puts an active spirit back at respawnPos in IDLE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(SpiritSpecialBehaviour.ForcePlayerToLookScript))]
public class Unit3SpiritScript : MonoBehaviour {
    public enum unit3State {
        IDLE,
        Chase,
        Catch,
        End
    }
    /// <summary>
    /// Starts at IDLE, the enum's first value.
    /// </summary>
    private unit3State state;

    [SerializeField]
    GameObject faceLight;

    [Header("Respawn")]
    public GameObject respawnPos;

    /// <summary>
    /// Clip counts are cached in Awake as exclusive upper bounds for random picks. An empty bank
    /// gives Range(0, 0), which returns 0, so indexing it fails.
    /// </summary>
    private int count_TotalChasingClip;
    private int count_TotalScreamClip;

    [Header("Details")]
    public float movingSpeeed = 3f;
    [Header("Catch")]
    [SerializeField]
    private float catchDistance = 1f;
    [SerializeField]
    private float bendAngle = 5f;

    [Header("Audio")]
    [SerializeField]
    private AudioClip idleSound;
    [SerializeField]
    private SoundBankScript chasingSoundBank;
    [SerializeField]
    private SoundBankScript screamSoundBank;

    [Header("Event Sound")]
    [SerializeField]
    private bool playEventSound = true;
    [Header("Others")]
    [SerializeField]
    private bool cancelCutsceneWhenChase = true;
    public bool useHearing;

    Animator animator;
    AudioSource audioSource;
    private SpiritSpecialBehaviour.ForcePlayerToLookScript forceLookScript;

    LayerChanger layerChanger;
    TriggerDetectionScript tds;
    SpiritIKScript spiritIK;
    AISoundHearingObjectScript aiSoundHearingComp;

    /// <summary>
    /// Animator trigger hashes computed once, so the string lookup is not repeated on each state
    /// change.
    /// </summary>
    int animChase = Animator.StringToHash("Chase");
    int animCatch = Animator.StringToHash("Catch");
    int animIDLE = Animator.StringToHash("IDLE");
    // Use this for initialization
    void Awake() {
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        forceLookScript = GetComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>();
        layerChanger = GetComponent<LayerChanger>();
        tds = GetComponentInChildren<TriggerDetectionScript>();
        spiritIK = GetComponent<SpiritIKScript>();
        aiSoundHearingComp = GetComponent<AISoundHearingObjectScript>();
        // The hearing component must exist, because the delegate is assigned without a null check.
        // Sounds it hears reach HearSomething.
        aiSoundHearingComp.hearSomethingDelegate = HearSomething;

        audioSource.clip = idleSound;
        audioSource.Play();

        count_TotalChasingClip = chasingSoundBank.soundToPlay.Count;
        count_TotalScreamClip = screamSoundBank.soundToPlay.Count;
    }

    // Update is called once per frame
    void Update() {
        // Only Chase and Catch do per-frame work. IDLE and End leave the spirit still.
        switch(state) {
            case unit3State.Chase:
                Chase();
                break;
            case unit3State.Catch:
                CatchBehaviour();
                break;
        }
    }

    void Chase() {
        //Look At
        transform.rotation = Quaternion.LookRotation(GameManager.playerObject.transform.position - transform.position);

        // MoveTowards never overshoots. At speed 3 and 60 frames per second the spirit closes 0.05
        // units per frame.
        transform.position = Vector3.MoveTowards(transform.position, GameManager.playerObject.transform.position, movingSpeeed * Time.deltaTime);
    }

    //GM use this one instead
    public void ChangeToChase() {
        if(state != unit3State.IDLE) { return; } //if not IDLE, return. Only IDLE can change to chase

        if(layerChanger != null) {
            layerChanger.ChangeToTargetLayer();
        }
        state = unit3State.Chase;
        animator.SetTrigger(animChase);
        // The integer Random.Range excludes its upper bound, so any clip from index 0 to count
        // minus 1 can be picked.
        ChangeAudioClip(chasingSoundBank.soundToPlay[UnityEngine.Random.Range(0, count_TotalChasingClip)]);
        if(cancelCutsceneWhenChase) {
            // With cancelCutsceneWhenChase set, a running phone call is cut off when the chase
            // begins.
            if(GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>().isCallCutscenePlaying()) { //if is playing call from phone
                GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>().CancelCurrent(); //Cancel it
            }
        }
        if(playEventSound) { SpiritChasingSoundEventScript.spiritChasingSoundEvent.Chase(); }
    }

    public void ChangeToCatch() {
        state = unit3State.Catch;
        spiritIK.enabled = true;
        forceLookScript.enabled = true;
        GameManager.playerBehaviourScript.playerGetCatch = true;
        // The offset ignores height by putting the spirit at the player's y. With the spirit at
        // (3, 0, 4) and the player at the origin, the offset is (-3, 0, -4) and normalizes to
        // (-0.6, 0, -0.8). The spirit lands at (0.6, 0, 0.8), one catchDistance from the player on
        // its own side. A spirit directly above the player gives a zero offset and ends at the
        // player's position.
        Vector3 m_CatchPointFromGhost = GameManager.playerObject.transform.position - new Vector3(transform.position.x, GameManager.playerObject.transform.position.y, transform.position.z);
        transform.position = GameManager.playerObject.transform.position;
        transform.position -= m_CatchPointFromGhost.normalized * catchDistance;

        GameManager.playerBehaviourScript.cameraShakeComponent.StartShake();
        ChaseRotateAndInitialize();
    }

    public void ChangeToCatchFromBack() {
        state = unit3State.Catch;
        spiritIK.enabled = true;
        forceLookScript.enabled = true;

        GameManager.playerBehaviourScript.playerGetCatch = true;
        transform.position = GameManager.playerObject.transform.position;
        // The spirit is placed 1.25 units behind where the player faces, and the camera shake is
        // stopped rather than started.
        transform.position -= GameManager.playerObject.transform.forward * 1.25f;
        GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();

        ChaseRotateAndInitialize();
    }

    void ChaseRotateAndInitialize() {
        // Turns toward the player, then keeps only the yaw so the body stands upright, then
        // pitches forward by bendAngle.
        transform.LookAt(GameManager.playerObject.transform.position);
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        transform.Rotate(bendAngle, 0, 0, Space.Self);
        faceLight.SetActive(true);
        animator.SetTrigger(animCatch);

        // Stopping the looping clip first leaves only the one-shot scream, played at full volume.
        audioSource.Stop();
        audioSource.volume = 1;
        audioSource.PlayOneShot(screamSoundBank.soundToPlay[UnityEngine.Random.Range(0, count_TotalScreamClip)]);
        if(playEventSound) { SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase(); }
        StartCoroutine(CatchDestroyCoroutine());
    }

    IEnumerator CatchDestroyCoroutine() {
        // The catch lasts 1.5 seconds before death is reported. DemoStoryManager.instance must be
        // set then, because its guide text is cleared.
        yield return new WaitForSeconds(1.5f);
        forceLookScript.enabled = false;
        GameManager.playerBehaviourScript.playerGetCatch = false;
        GameManager.GMSelf.PlayerDead("Demo Spirit");
        GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();
        DemoStoryManager.instance.guideText.text = string.Empty;

        // End has no case in Update, so the spirit stops following the player.
        state = unit3State.End;
    }

    public void CatchBehaviour() {
        // Repeats the ChangeToCatch placement every frame so the spirit stays pinned while the
        // player moves. It also drops the spirit 0.5 units and re-applies the upright turn and
        // bend.
        Vector3 m_CatchPointFromGhost = GameManager.playerObject.transform.position - new Vector3(transform.position.x, GameManager.playerObject.transform.position.y, transform.position.z);
        transform.position = GameManager.playerObject.transform.position;
        transform.position -= m_CatchPointFromGhost.normalized * catchDistance;
        //Modified the stand height follow edit player height
        transform.position -= Vector3.up * 0.5f;

        transform.LookAt(GameManager.playerObject.transform.position);
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        transform.Rotate(bendAngle, 0, 0, Space.Self);
    }

    public void Destroy() {
        // Clears the caught flag before hiding the spirit. Disable instead ends the chase sound
        // event.
        GameManager.playerBehaviourScript.playerGetCatch = false;
        gameObject.SetActive(false);
    }

    public void Disable() {
        if(playEventSound) { SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase(); }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Please make sure the spirit is in the scene before restart.
    /// </summary>
    public void Restart() {
        // An inactive spirit is left untouched, keeping whatever state it had.
        if(!gameObject.activeSelf) { return; }
        state = unit3State.IDLE;

        animator.SetTrigger(animIDLE);
        transform.position = respawnPos.transform.position;
        transform.rotation = respawnPos.transform.rotation;

        // Undoes the layer switch made when the chase started, and re-enables the trigger
        // detection child if there is one.
        layerChanger.ChangeBackOriginalLayer();
        if(tds != null) {
            tds.gameObject.SetActive(true);
        }
        ChangeAudioClip(idleSound);
        spiritIK.enabled = false;
    }

    /// <summary>
    /// Each new clip gets a random pitch from 0.7 to 1.3, so repeated clips vary.
    /// </summary>
    void ChangeAudioClip(AudioClip clip) {
        audioSource.Stop();
        audioSource.clip = clip;
        audioSource.pitch = UnityEngine.Random.Range(0.7f, 1.3f);
        audioSource.Play();
    }

    void OnTriggerEnter(Collider other) {
        // Contact causes a catch only during Chase. IDLE, Catch and End ignore it.
        if(state != unit3State.Chase) { return; }
        if(other.gameObject.CompareTag("Player")) {
            ChangeToCatch();
        }
    }

    void HearSomething(Vector3 pos) {
        // Hearing starts a chase only from IDLE and only when useHearing is on.
        if(state == unit3State.IDLE) {
            if(useHearing) {
                ChangeToChase();
            }
        }
    }
}
