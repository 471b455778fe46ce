using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the dialog clips of its banks on one AudioSource, and tells where each clip's subtitles are
/// </summary>
public class DialogSystemScript : MonoBehaviour
{
    public static DialogSystemScript instance;

    [Serializable]
    public class DialogSubtitleReference
    {
        [Tooltip("The clips of this dialog list")]
        public SoundBankScript dialogSoundBank;
        [Tooltip("Index of this list's subtitle file in the Subtitle System")]
        public int subtitleIndex;
    }

    [Header("Audio")]
    public AudioSource dialogAudioSource;

    [Header("Dialog Lists")]
    public List<DialogSubtitleReference> dialogSubtitleReferenceData = new List<DialogSubtitleReference>();

    #region Unity Method
    void Awake()
    {
        instance = this;
        if (dialogAudioSource == null)
        {
            dialogAudioSource = GetComponent<AudioSource>();
        }
    }

    void OnEnable()
    {
        instance = this;
    }
    #endregion

    #region Play
    /// <summary>
    /// Stop the dialog playing and play clip index of dialog list
    /// </summary>
    public void CancelAndPlayDialog(int list, int index)
    {
        CancelAndPlayDialog(dialogSubtitleReferenceData[list].dialogSoundBank.soundToPlay[index]);
    }

    public void CancelAndPlayDialog(AudioClip clip)
    {
        CancelCurrentPlayingDialog();
        dialogAudioSource.clip = clip;
        dialogAudioSource.Play();
    }

    public void CancelCurrentPlayingDialog()
    {
        if (dialogAudioSource.isPlaying)
        {
            dialogAudioSource.Stop();
        }
    }
    #endregion

    #region Data
    //Length of the clip in seconds
    public float SoundDuration(int list, int index)
    {
        return dialogSubtitleReferenceData[list].dialogSoundBank.soundToPlay[index].length;
    }

    //Subtitle file of the dialog list
    public int GetSubtitleIndexFromReference(int list)
    {
        return dialogSubtitleReferenceData[list].subtitleIndex;
    }

    /// <summary>
    /// First subtitle line of clip index: the lines of the file run clip after clip, each clip's last line marked.
    /// Read from the file in use, so a translation may split its lines differently. -1 when there is none
    /// </summary>
    public int GetSubtitleStartIndex(int list, int index)
    {
        NORMELORSubtitleSystem subtitleSystem = NORMELORSubtitleSystem.subSystem;
        int subtitleIndex = GetSubtitleIndexFromReference(list);
        if (subtitleSystem == null || subtitleIndex < 0 || subtitleIndex >= subtitleSystem.subtitlesContentData.Count)
        {
            return -1;
        }

        SubtitlesContent content = subtitleSystem.subtitlesContentData[subtitleIndex];
        if (content == null)
        {
            return -1;
        }

        int dialog = 0;
        for (int i = 0; i < content.subtitles.Count; i++)
        {
            if (dialog == index)
            {
                return i;
            }
            if (content.subtitles[i].endOfDialog)
            {
                dialog++;
            }
        }
        return -1;
    }
    #endregion
}
