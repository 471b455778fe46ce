/*
 * Switches displayed text, menu roots, banner textures, subtitles and hint string sets to
 * Simplified or Traditional Chinese, based on the language code Steam reports, once in Start. The
 * flags set in each scene choose the work. splashScreen, mainMenu and prequelLoadToCutscene each
 * do one small update and stop. Otherwise, tutorial banners are swapped (the prequel or the
 * gameplay set) and, for the two Chinese codes, the in-game UI strings, dead-room guide text,
 * subtitles, phone strings and hint lists are pointed at the matching assets. Any other language,
 * or Steam not yet initialized, leaves the scene's authored content as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a banner renderer with one texture per Chinese variant. The banner update methods pick SC
/// or TC by the Steam language code.
/// </summary>
[System.Serializable]
public class TutorialBannerData
{
    public MeshRenderer bannerRenderer;
    public Texture SC;
    public Texture TC;
}

/// <summary>
/// The same pairing for a UI Text, holding one string per Chinese variant. The chosen string is
/// written straight into ui_Text.
/// </summary>
[System.Serializable]
public class TextBannerData
{
    public Text ui_Text;
    public string SC;
    public string TC;
}

public class LocalizationManager : MonoBehaviour
{
    //-----------------------------------------

    [Header("Splash Screen")]
    public bool splashScreen = false;
    public Text text_headphone;
    public Text text_Saving;
    /// <summary>
    /// Entries 0 and 1 of each icon guide list fill text_headphone and text_Saving, in that order.
    /// </summary>
    [Space(5)]
    public StringListScriptableObject iconGuideString_SC;
    public StringListScriptableObject iconGuideString_TC;


    //-----------------------------------------
    [Header("Main Menu")]
    public bool mainMenu = false;

    /// <summary>
    /// Chinese languages hide the English root and show one Chinese root. Every other language
    /// leaves the scene's default roots alone.
    /// </summary>
    public GameObject enMainMenuUI;
    public GameObject scMainMenuUI;
    public GameObject tcMainMenuUI;

    //-----------------------------------------
    [Header("Prequal Loading To Cutscene")]
    public bool prequelLoadToCutscene = false;
    /// <summary>
    /// Filled from entry 8 of scUIStringList or tcUIStringList.
    /// </summary>
    public Text UI_prequelLoadingText;

    //-----------------------------------------
    [Header("In-Game UI")]
    public StringListScriptableObject scUIStringList;
    public StringListScriptableObject tcUIStringList;
    /// <summary>
    /// Index 37 is the highest read in UpdateLocalizedText, so each UI string list needs at least
    /// 38 entries.
    /// </summary>
    [Space(10)]
    public Text UI_Resume;
    public Text UI_Setting;
    public Text UI_Exit;
    public Text UI_Apply;
    public Text UI_Back;
    public Text UI_Continue;
    public Text UI_Exit_Deadmenu;
    public Text UI_PushText;
    public Text UI_HintText;
    public Text UI_MouseToRotate;
    public Text UI_ScrollToZoom;
    public Text UI_Pause;

    //-----------------------------------------
    [Space(10)]
    public Text UI_GeneralText;
    public Text UI_GraphicText;
    public Text UI_lookSpeedText;
    public Text UI_SoundVolumeText;
    public Text UI_Subtitle;
    public Text UI_EnvironmentText;
    public Text UI_ScreenResolutionText;
    public Text UI_FullScreenText;
    public Text UI_OverallSettingText;
    public Text UI_TextureText;
    public Text UI_AntiAliasingText;
    public Text UI_ShadowsText;
    public Text UI_ShadowDistanceText;
    public Text UI_AmbientOcclusionText;
    public Text UI_BloomText;
    public Text UI_VsyncText;
    public Text UI_MotionBlurText;
    public Text UI_VolumetricText;

    /// <summary>
    /// Option labels are rewritten by position. Each dropdown needs at least 2, 3, 4, 4 and 5
    /// options, for these arrays in order.
    /// </summary>
    [Space(10)]
    public Dropdown[] UI_OnOffDropdown;
    public Dropdown[] UI_HMSDropdown;
    public Dropdown[] UI_HMSODropdown;
    public Dropdown[] UI_UHMSDropdown;
    public Dropdown[] UI_UHMSODropdown;

    //------------------------------------------
    [Header("Dead Room")]
    public DeadRoomControlScript deadRoomObject;
    /// <summary>
    /// Handed to deadRoomObject as its guideTextScriptableObject.
    /// </summary>
    public StringListScriptableObject deadRoomGuideText_SC;
    public StringListScriptableObject deadRoomGuideText_TC;

    //------------------------------------------

    [Header("Prequal")]
    public bool isPrequal = false;
    public TutorialBannerData cameraBanner;
    public TutorialBannerData crouchBanner;
    public TutorialBannerData knockThingBanner;
    public TutorialBannerData listeningBanner;
    public TutorialBannerData doorBanner;
    public TutorialBannerData holdBanner;
    public TutorialBannerData flashlightBanner;
    public TutorialBannerData interactBanner;
    public TextBannerData pickUpPhoneTextBanner;
    //------------------------------------------

    [Header("Gameplay")]
    public TutorialBannerData noteBanner1;
    /// <summary>
    /// A bare renderer rather than TutorialBannerData. It is given noteBanner1's texture.
    /// </summary>
    public MeshRenderer noteBanner2;
    public TutorialBannerData banner_interactBanner;
    public TutorialBannerData banner_flashlightBanner;
    public TutorialBannerData banner_ControlBanner;

    //------------------------------------------
    [Header("Player")]
    public StringListScriptableObject phoneString_SC;
    public StringListScriptableObject phoneString_TC;

    //------------------------------------------
    [Header("Gameplay Guide")]
    [SerializeField] StringListScriptableObject guideTextList_SC;
    /// <summary>
    /// Assigned to HintSystemScript.instance.guideTextList twice, once through UpdateGuideTextList
    /// and once directly.
    /// </summary>
    [SerializeField] StringListScriptableObject guideTextList_TC;

    [Header("Book Hint Guide")]
    [SerializeField] StringListScriptableObject bookHint_SC;
    [SerializeField] StringListScriptableObject bookHint_TC;

    //------------------------------------------
    [Header("Gameplay Subtitile")]
    [SerializeField] List<SubtitlesContent> simplifiedChineseSubtitleList = new List<SubtitlesContent>();
    /// <summary>
    /// Passed as a whole to the subtitle system as its subtitlesContentData.
    /// </summary>
    [SerializeField] List<SubtitlesContent> traditionalChineseSubtitleList = new List<SubtitlesContent>();

    //------------------------------------------
    // Start is called before the first frame update
    void Start()
    {
        // when steam not yet initialize...
        if (!SteamManager.Initialized)
        {
            // Returning here leaves every text, banner and list as authored in the scene.
            return;
        }

        // Only "schinese" and "tchinese" are handled below. Any other code matches no case.
        string currentLanguage = Steamworks.SteamApps.GetCurrentGameLanguage();

        // language being use
        // "schinese" == Chinese Simplified
        // "tchinese" == Chinese Traditional

        //-------------------------------------------------------

        // Splash Screen
        if (splashScreen)
        {
            switch (currentLanguage)
            {
                // Simplified Chinese
                case "schinese":
                    text_headphone.text = iconGuideString_SC.stringTextList[0];
                    text_Saving.text = iconGuideString_SC.stringTextList[1];
                    break;
                // Traditional Chinese
                case "tchinese":
                    text_headphone.text = iconGuideString_TC.stringTextList[0];
                    text_Saving.text = iconGuideString_TC.stringTextList[1];
                    break;
            }

            // The splash scene does nothing else. This return also skips the banner and in-game
            // work below.
            return;
        }

        //-------------------------------------------------------

        // Main Menu
        if (mainMenu)
        {
            switch (currentLanguage)
            {
                // Simplified Chinese
                case "schinese":
                    enMainMenuUI.SetActive(false);
                    scMainMenuUI.SetActive(true);
                    break;
                // Traditional Chinese
                case "tchinese":
                    enMainMenuUI.SetActive(false);
                    tcMainMenuUI.SetActive(true);
                    break;
            }

            // The same early exit for the main menu scene.
            return;
        }

        //-------------------------------------------------------

        // Prequal Loading Screen To Cutscene
        if (prequelLoadToCutscene)
        {
            switch (currentLanguage)
            {
                // Simplified Chinese
                case "schinese":
                    UI_prequelLoadingText.text = scUIStringList.stringTextList[8];
                    break;
                // Traditional Chinese
                case "tchinese":
                    UI_prequelLoadingText.text = tcUIStringList.stringTextList[8];
                    break;
            }

            // The same early exit for the prequel loading scene, which only needs entry 8.
            return;
        }

        //-------------------------------------------------------

        if (isPrequal)
            UpdatePrequalTutorialBanner(currentLanguage);
        else
            UpdateGameplayTutorialBanner(currentLanguage);

        // Banners are updated first for any language, because their own switches do nothing for
        // other codes. The in-game assignments below run only for the two Chinese codes.
        switch (currentLanguage)
        {
            // Simplified Chinese
            case "schinese":

                UpdateLocalizedText(scUIStringList);
                // deadRoomObject, GameManager.playerBehaviourScript and HintSystemScript.instance
                // must all exist by this Start in any scene that reaches this branch.
                deadRoomObject.guideTextScriptableObject = deadRoomGuideText_SC;

                // 1 selects the Simplified Chinese subtitle list in UpdatedSubtitleList.
                UpdatedSubtitleList(1);
                UpdateGuideTextList(guideTextList_SC);

                GameManager.playerBehaviourScript.phoneBehaviour.phoneStringList = phoneString_SC;

                HintSystemScript.instance.guideTextList = guideTextList_SC;
                HintSystemScript.instance.bookDetailsStringFile = bookHint_SC;
                break;

            // Traditional Chinese
            case "tchinese":

                UpdateLocalizedText(tcUIStringList);
                deadRoomObject.guideTextScriptableObject = deadRoomGuideText_TC;

                // 2 selects the Traditional Chinese subtitle list.
                UpdatedSubtitleList(2);
                UpdateGuideTextList(guideTextList_TC);

                GameManager.playerBehaviourScript.phoneBehaviour.phoneStringList = phoneString_TC;

                HintSystemScript.instance.guideTextList = guideTextList_TC;
                HintSystemScript.instance.bookDetailsStringFile = bookHint_TC;
                break;
        }
    }

    /// <summary>
    /// The Exit button and the dead-menu Exit share index 1. The settings labels read indices 10 to
    /// 30, and the pause label reads 37.
    /// </summary>
    void UpdateLocalizedText(StringListScriptableObject uiStringLIst)
    {
        //-------------------------------------
        // Resume
        UI_Resume.text = uiStringLIst.stringTextList[0];

        // Exit
        UI_Exit.text = uiStringLIst.stringTextList[1];

        // Continue
        UI_Continue.text = uiStringLIst.stringTextList[2];

        // Exit
        UI_Exit_Deadmenu.text = uiStringLIst.stringTextList[1];

        // PUSHED
        UI_PushText.text = uiStringLIst.stringTextList[4];

        // Hint
        UI_HintText.text = uiStringLIst.stringTextList[5];

        // Mouse To Rotate
        UI_MouseToRotate.text = uiStringLIst.stringTextList[6];

        // Scroll To Zoom
        UI_ScrollToZoom.text = uiStringLIst.stringTextList[7];

        // Settings
        UI_Setting.text = uiStringLIst.stringTextList[10];
        UI_Apply.text = uiStringLIst.stringTextList[11];
        UI_Back.text = uiStringLIst.stringTextList[12];
        UI_Pause.text = uiStringLIst.stringTextList[37];

        UI_GeneralText.text = uiStringLIst.stringTextList[13];
        UI_GraphicText.text = uiStringLIst.stringTextList[14];
        UI_lookSpeedText.text = uiStringLIst.stringTextList[15];
        UI_SoundVolumeText.text = uiStringLIst.stringTextList[16];
        UI_Subtitle.text = uiStringLIst.stringTextList[17];
        UI_EnvironmentText.text = uiStringLIst.stringTextList[18];
        UI_ScreenResolutionText.text = uiStringLIst.stringTextList[19];
        UI_FullScreenText.text = uiStringLIst.stringTextList[20];

        UI_OverallSettingText.text = uiStringLIst.stringTextList[21];
        UI_TextureText.text = uiStringLIst.stringTextList[22];
        UI_AntiAliasingText.text = uiStringLIst.stringTextList[23];
        UI_ShadowsText.text = uiStringLIst.stringTextList[24];
        UI_ShadowDistanceText.text = uiStringLIst.stringTextList[25];
        UI_AmbientOcclusionText.text = uiStringLIst.stringTextList[26];
        UI_BloomText.text = uiStringLIst.stringTextList[27];
        UI_VsyncText.text = uiStringLIst.stringTextList[28];
        UI_MotionBlurText.text = uiStringLIst.stringTextList[29];
        UI_VolumetricText.text = uiStringLIst.stringTextList[30];

        //----------------------------
        // OnOffDropdownList
        foreach (Dropdown dropdown in UI_OnOffDropdown)
        {
            // On/Off dropdowns read 31 and 32, in that order.
            dropdown.options[0].text = uiStringLIst.stringTextList[31];
            dropdown.options[1].text = uiStringLIst.stringTextList[32];
        }
        //----------------------------
        // HMSDrodownList
        foreach (Dropdown dropdown in UI_HMSDropdown)
        {
            // Three-option dropdowns read 34, 35 and 36.
            dropdown.options[0].text = uiStringLIst.stringTextList[34];
            dropdown.options[1].text = uiStringLIst.stringTextList[35];
            dropdown.options[2].text = uiStringLIst.stringTextList[36];
        }
        //----------------------------
        // HMSODrodownList
        foreach (Dropdown dropdown in UI_HMSODropdown)
        {
            dropdown.options[0].text = uiStringLIst.stringTextList[34];
            dropdown.options[1].text = uiStringLIst.stringTextList[35];
            dropdown.options[2].text = uiStringLIst.stringTextList[36];
            // The fourth option reuses index 32, the same string as the second On/Off label.
            dropdown.options[3].text = uiStringLIst.stringTextList[32];
        }

        //----------------------------
        // UHMSDrodownList
        foreach (Dropdown dropdown in UI_UHMSDropdown)
        {
            // These dropdowns put index 33 first, ahead of the 34–36 run.
            dropdown.options[0].text = uiStringLIst.stringTextList[33];
            dropdown.options[1].text = uiStringLIst.stringTextList[34];
            dropdown.options[2].text = uiStringLIst.stringTextList[35];
            dropdown.options[3].text = uiStringLIst.stringTextList[36];
        }

        //----------------------------
        // UHMSODrodownList
        foreach (Dropdown dropdown in UI_UHMSODropdown)
        {
            dropdown.options[0].text = uiStringLIst.stringTextList[33];
            dropdown.options[1].text = uiStringLIst.stringTextList[34];
            dropdown.options[2].text = uiStringLIst.stringTextList[35];
            dropdown.options[3].text = uiStringLIst.stringTextList[36];
            // Index 32 again labels the last option.
            dropdown.options[4].text = uiStringLIst.stringTextList[32];
        }

    }

    /// <summary>
    /// Only 1 and 2 are mapped. Any other value leaves the subtitle system's data unchanged.
    /// </summary>
    void UpdatedSubtitleList(int language)
    {
        if (language == 1)
            NORMELORSubtitleSystem.subSystem.subtitlesContentData = simplifiedChineseSubtitleList;

        if (language == 2)
            NORMELORSubtitleSystem.subSystem.subtitlesContentData = traditionalChineseSubtitleList;
    }

    void UpdateGuideTextList(StringListScriptableObject guideList)
    {
        // Null-checked here, unlike the direct assignments in Start.
        if (HintSystemScript.instance != null)
            HintSystemScript.instance.guideTextList = guideList;
    }

    void UpdatePrequalTutorialBanner(string language)
    {
        switch (language)
        {
            // Simplified Chinese
            case "schinese":
                // Unlike the texture banners, the text banner gets its string directly.
                pickUpPhoneTextBanner.ui_Text.text = pickUpPhoneTextBanner.SC;

                UpdateBanner(cameraBanner.bannerRenderer, cameraBanner.SC);
                UpdateBanner(crouchBanner.bannerRenderer, crouchBanner.SC);
                UpdateBanner(knockThingBanner.bannerRenderer, knockThingBanner.SC);
                UpdateBanner(listeningBanner.bannerRenderer, listeningBanner.SC);
                UpdateBanner(doorBanner.bannerRenderer, doorBanner.SC);
                UpdateBanner(holdBanner.bannerRenderer, holdBanner.SC);
                UpdateBanner(flashlightBanner.bannerRenderer, flashlightBanner.SC);
                UpdateBanner(interactBanner.bannerRenderer, interactBanner.SC);
                break;

            // Traditional Chinese
            case "tchinese":
                pickUpPhoneTextBanner.ui_Text.text = pickUpPhoneTextBanner.TC;

                UpdateBanner(cameraBanner.bannerRenderer, cameraBanner.TC);
                UpdateBanner(crouchBanner.bannerRenderer, crouchBanner.TC);
                UpdateBanner(knockThingBanner.bannerRenderer, knockThingBanner.TC);
                UpdateBanner(listeningBanner.bannerRenderer, listeningBanner.TC);
                UpdateBanner(doorBanner.bannerRenderer, doorBanner.TC);
                UpdateBanner(holdBanner.bannerRenderer, holdBanner.TC);
                UpdateBanner(flashlightBanner.bannerRenderer, flashlightBanner.TC);
                UpdateBanner(interactBanner.bannerRenderer, interactBanner.TC);
                break;
        }
    }

    void UpdateGameplayTutorialBanner(string language)
    {
        switch (language)
        {
            // Simplified Chinese
            case "schinese":
                UpdateBanner(noteBanner1.bannerRenderer, noteBanner1.SC);
                // noteBanner2 receives noteBanner1's texture, so both renderers show the same
                // image.
                UpdateBanner(noteBanner2, noteBanner1.SC);

                UpdateBanner(banner_interactBanner.bannerRenderer, banner_interactBanner.SC);
                UpdateBanner(banner_flashlightBanner.bannerRenderer, banner_flashlightBanner.SC);
                UpdateBanner(banner_ControlBanner.bannerRenderer, banner_ControlBanner.SC);
                break;
            // Traditional Chinese
            case "tchinese":
                UpdateBanner(noteBanner1.bannerRenderer, noteBanner1.TC);
                // Same sharing in Traditional Chinese: noteBanner2 takes noteBanner1.TC.
                UpdateBanner(noteBanner2, noteBanner1.TC);

                UpdateBanner(banner_interactBanner.bannerRenderer, banner_interactBanner.TC);
                UpdateBanner(banner_flashlightBanner.bannerRenderer, banner_flashlightBanner.TC);
                UpdateBanner(banner_ControlBanner.bannerRenderer, banner_ControlBanner.TC);
                break;
        }
    }

    /// <summary>
    /// Reading Renderer.material gives this renderer its own material instance. The texture swap
    /// therefore does not reach other renderers that share the original material.
    /// </summary>
    void UpdateBanner(Renderer rend, Texture bannerTex)
    {
        rend.material.mainTexture = bannerTex;
    }
}
