using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows subtitle lines in its Text, each for its duration, one dialog at a time
/// </summary>
public class NORMELORSubtitleSystem : MonoBehaviour
{
    public static NORMELORSubtitleSystem subSystem;

    [Header("UI")]
    public Text subtitleText;

    [Header("Subtitle Files")]
    [Tooltip("Files by reference index (the dialog lists of the Dialog System)")]
    public List<SubtitlesContent> subtitlesContentData = new List<SubtitlesContent>();
    [Tooltip("File for subtitles called by id alone; the first of the list when empty")]
    public SubtitlesContent subtitleContentData;

    Coroutine displayCoroutine;

    #region Unity Method
    void Awake()
    {
        subSystem = this;
        if (subtitleText == null)
        {
            subtitleText = GetComponentInChildren<Text>();
        }
        ClearText();
    }

    void OnEnable()
    {
        subSystem = this;
    }

    void OnDisable()
    {
        //Switched off (setting or object hidden): nothing left on screen
        CancelCurrentSubtitle();
    }
    #endregion

    #region Public Method
    /// <summary>
    /// Subtitles of the single file, from line id to the end of its dialog
    /// </summary>
    public void CancelCurrentAndDisplayNewSubtitle(int id)
    {
        CancelCurrentSubtitle();

        SubtitlesContent content = subtitleContentData;
        if (content == null && subtitlesContentData.Count > 0)
        {
            content = subtitlesContentData[0];
        }
        Display(content, id);
    }

    /// <summary>
    /// Subtitles of file referenceIndex, from line startIndex to the end of its dialog
    /// </summary>
    public void CancelCurrentAndDisplayNewSubtitle(int referenceIndex, int startIndex)
    {
        CancelCurrentSubtitle();

        if (referenceIndex < 0 || referenceIndex >= subtitlesContentData.Count)
        {
            return;
        }
        Display(subtitlesContentData[referenceIndex], startIndex);
    }

    public void CancelCurrentSubtitle()
    {
        if (displayCoroutine != null)
        {
            StopCoroutine(displayCoroutine);
            displayCoroutine = null;
        }
        ClearText();
    }
    #endregion

    #region Display
    void Display(SubtitlesContent content, int startIndex)
    {
        //Disabled component (subtitles off) or nothing to show
        if (!enabled || !gameObject.activeInHierarchy || content == null)
        {
            return;
        }
        if (startIndex < 0 || startIndex >= content.subtitles.Count)
        {
            return;
        }
        displayCoroutine = StartCoroutine(DisplayCoroutine(content, startIndex));
    }

    IEnumerator DisplayCoroutine(SubtitlesContent content, int startIndex)
    {
        for (int i = startIndex; i < content.subtitles.Count; i++)
        {
            SubtitlesContent.SubtitleLine line = content.subtitles[i];
            if (subtitleText != null)
            {
                subtitleText.text = line.text;
            }
            yield return new WaitForSeconds(line.duration);

            if (line.endOfDialog)
            {
                break;
            }
        }

        ClearText();
        displayCoroutine = null;
    }

    void ClearText()
    {
        if (subtitleText != null)
        {
            subtitleText.text = "";
        }
    }
    #endregion
}
