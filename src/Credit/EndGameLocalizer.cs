/*
 * Localizes the ending scene. On Start, once Steam is initialized, it reads the client's game
 * language. For simplified or traditional Chinese, it fills six story labels and one credit label
 * from the matching string lists. Any other language leaves the text as authored in the scene.
 */
using TMPro;
using UnityEngine;

public class EndGameLocalizer : MonoBehaviour
{
    #region Parameter
    [Header("Story Language File")]
    public StringListScriptableObject data_simplifiedChineseFile;
    public StringListScriptableObject data_traditionalChineseFile;
    [Header("Credit Language File")]
    public StringListScriptableObject data_CreditSCFile;
    public StringListScriptableObject data_CreditTCFile;

    [Header("UI Link")]
    public TextMeshProUGUI story_Text1;
    public TextMeshProUGUI story_Text2;
    public TextMeshProUGUI story_Text3;
    public TextMeshProUGUI story_Text4;
    public TextMeshProUGUI story_Text5;
    public TextMeshProUGUI story_Text6;

    public TextMeshProUGUI credit_text;
    #endregion

    #region Default Function
    void Start()
    {
        // Steam must be running before its language can be queried, so without it the scene keeps
        // its default text.
        if (!SteamManager.Initialized) { return; }

        // Get Steam Current Client Language
        string steamLanguage = Steamworks.SteamApps.GetCurrentGameLanguage();
        // Only the Steam codes "schinese" and "tchinese" are handled. Every other language falls
        // through with no change.
        switch (steamLanguage)
        {
            case "schinese":
                UpdateText(data_simplifiedChineseFile, data_CreditSCFile);
                break;
            case "tchinese":
                UpdateText(data_traditionalChineseFile, data_CreditTCFile);
                break;
        }
    }
    #endregion

    #region Core Script
    void UpdateText(StringListScriptableObject storyFile, StringListScriptableObject creditFile)
    {
        // The story list needs at least six entries; entry i goes to story_Text(i+1).
        story_Text1.text = storyFile.stringTextList[0];
        story_Text2.text = storyFile.stringTextList[1];
        story_Text3.text = storyFile.stringTextList[2];
        story_Text4.text = storyFile.stringTextList[3];
        story_Text5.text = storyFile.stringTextList[4];
        story_Text6.text = storyFile.stringTextList[5];

        // Credit text stores line breaks as literal backslash-n pairs. Replace turns each pair
        // into a real newline, so "A\nB" shows on two lines.
        credit_text.text = creditFile.stringTextList[0].Replace(@"\n", "\n");
    }

    #endregion
}
