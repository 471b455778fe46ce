/*
 * Replaces the first subtitle content slot of the shared subtitle system with a Chinese version
 * when the Steam game language is simplified or traditional Chinese; any other language leaves
 * that slot unchanged.
 */
using UnityEngine;
using Steamworks;

public class CutsceneLocalizer : MonoBehaviour {

    [Header("Cutscene Subtitle File")]
    public SubtitlesContent SC_Subtitle;
    public SubtitlesContent TC_Subtitle;

    void Start()
    {
        string language = SteamApps.GetCurrentGameLanguage();

        switch (language)
        {
            case "schinese":
                NORMELORSubtitleSystem.subSystem.subtitlesContentData[0] = SC_Subtitle;
                break;
            case "tchinese":
                NORMELORSubtitleSystem.subSystem.subtitlesContentData[0] = TC_Subtitle;
                break;
        }
    }
}
