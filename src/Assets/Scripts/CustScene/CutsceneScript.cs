/*
 * Holds the audio sources, clips, candles and fog setter that a cutscene triggers through its
 * public methods. On start it shows or hides the shared subtitle object according to the saved
 * subtitle setting.
 */
using UnityEngine;
using NORMELOR_Kit;

public class CutsceneScript : MonoBehaviour
{
    [Header("Sound")]
    public AudioSource drawingAudioSource;
    public AudioSource pouringLiquidAudioSource;
    public AudioSource matcheAudioSource;

    [Header("Matche")]
    public CandlesBehaviour[] candleBehaviours;

    [Header("Audio Clip")]
    public AudioClip chalkDrawing_1;
    public AudioClip chalkDrawing_2;

    [Header("Dialog")]
    public AudioSource dialog1AudioSource;

    void Start()
    {
        //Enable subtitle if player enabled it in setting
        bool toggleSubtitle = PlayerPrefs.GetInt(GeneralKeyName.Subtitle.ToString()) == 0 ? true : false;

        // A stored Subtitle value of 0 means on. A missing key also reads as 0, so subtitles show
        // by default.
        NORMELORSubtitleSystem.subSystem.gameObject.SetActive(toggleSubtitle);
    }

    public void PlayDrawingSound1()
    {
        // PlayOneShot lets the two chalk clips overlap on one source instead of cutting each other
        // off.
        drawingAudioSource.PlayOneShot(chalkDrawing_1);
    }

    public void PlayDrawingSound2()
    {
        drawingAudioSource.PlayOneShot(chalkDrawing_2);
    }

    public void PlayPouringLiquidSound()
    {
        pouringLiquidAudioSource.Play();
    }

    public void PlayMatcheSound()
    {
        //Play matche sound
        matcheAudioSource.Play();
    }

    public void StartCandleFire()
    {
        //Start Candle Animation
        foreach (CandlesBehaviour item in candleBehaviours)
        {
            // Each candle in the array gets OnFire at the same moment.
            item.OnFire();
        }
    }

    public void PlayDialog1()
    {
        dialog1AudioSource.Play();
    }

    public void SetGLobalFog(float fogValue)
    {
        // Fog end distance is in world units and only affects linear fog.
        RenderSettings.fogEndDistance = fogValue;
    }
}
