/*
 * Shows either the play or the stop button, never both, and moves UI selection to whichever one
 * becomes visible; PlaySound and StopSound mirror each other.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PhoneMemoryButtonData:MonoBehaviour {


    public AudioClip clipForThisButton;

    public string songTitle;

    /// <summary>
    /// Both objects need a Button component, since each method calls GetComponent&lt;Button&gt;()
    /// on one of them to select it.
    /// </summary>
    public GameObject playButton, stopButton;

    [SerializeField]
    public void PlaySound()
    {
        playButton.SetActive(false);
        stopButton.SetActive(true);

        stopButton.GetComponent<Button>().Select() ; //Select the stop button
    }
    [SerializeField]
    public void StopSound()
    {
        playButton.SetActive(true);
        stopButton.SetActive(false);
        playButton.GetComponent<Button>().Select(); // selet the play back button
    }

}
