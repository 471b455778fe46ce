/*
 * Each time the object is enabled, plays a death scene: a sound by chance, the death animation
 * trigger, and a random guide line from a scriptable list, which is skipped in the demo.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeadRoomControlScript : MonoBehaviour
{
    private AudioSource targetAudioSource;
    [Header("Character Animation")]
    public Animator characterAnimator;
    [Header("Dead Guide")]
    public Text deadGuideTextUI;
    public StringListScriptableObject guideTextScriptableObject;
    private int guideTextListCount;
    [Range(50, 100)]
    public int specialDeadSoundPlayChance = 50;

    private int deadHashID = Animator.StringToHash("DeadAnimation");


    private void Awake()
    {
        targetAudioSource = GetComponent<AudioSource>();
        guideTextListCount = guideTextScriptableObject.stringTextList.Count;
    }
    private void OnEnable()
    {
        // An integer draw of 0 to 99, so the setting works as a percent and 100 always plays.
        if (Random.Range(0, 100) < specialDeadSoundPlayChance)
            targetAudioSource.Play();
        characterAnimator.SetTrigger(deadHashID);
        RandomAndUpdateGuideText();
    }

    private void RandomAndUpdateGuideText()
    {
        if (GameManager.GMSelf.demoGame) return;

        // The exclusive upper bound keeps the index within the list size counted in Awake.
        int randomGuide = Random.Range(0, guideTextListCount);
        deadGuideTextUI.text = guideTextScriptableObject.stringTextList[randomGuide];
    }
}
