using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One subtitle file: its lines in play order. A dialog's subtitles run from its first line to the line marked as its last
/// </summary>
[CreateAssetMenu(fileName = "Subtitles Content", menuName = "NORMELOR/Subtitles Content", order = 2)]
public class SubtitlesContent : ScriptableObject
{
    [Serializable]
    public class SubtitleLine
    {
        public string text;
        [Tooltip("Seconds this line stays on screen")]
        public float duration = 3f;
        [Tooltip("Last line of its dialog: the display stops after it")]
        public bool endOfDialog = true;
    }

    [Header("Subtitles")]
    public List<SubtitleLine> subtitles = new List<SubtitleLine>();
}
