/*
 * Keeps the options menu, the saved PlayerPrefs and the engine settings in step, using the names
 * of the two enums as PlayerPrefs keys. Awake builds the resolution list from the screen's
 * supported modes. Start first pushes saved values, or freshly written defaults, into the engine
 * when no GameManager instance exists, then sets every control from the stored values. Each UI
 * handler writes its value back and usually applies it. Most graphic handlers save at once, and
 * OnDisable flushes the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Members are turned into keys with ToString, so renaming a member changes its key and the old
/// saved value is no longer read.
/// </summary>
public enum GeneralKeyName
{
    MouseSpeed,
    Sound_Volume,
    LODLevel,
    Subtitle,
    VR
}

public enum QualityKeyName
{
    fullscreen,
    Overall,
    Texture_Quality,
    AntiAliasing,
    FXAA,
    SSR,
    Occlusion,
    Bloom,
    ShadowResolution,
    shadowRenderDistance,
    vsync,
    MotionBlur,
    VolumetricLight
}

public class SettingScript : MonoBehaviour
{
    [Header("General Setting")]
    public Slider lookSpeedSlider;
    public Slider soundVolumeSlider;
    public Dropdown environmentDropdown;
    public Dropdown subtitleDropdown;
    public Dropdown VR_Dropdown;

    [Header("Graphic Setting")]
    public Dropdown resolutionDropdown;
    public Dropdown fullscreenDropdown;
    public Dropdown OverallSetting;
    public Dropdown textureQualityDropdown;
    public Dropdown FXAADropdown;
    public Dropdown shadowQualityDropdown;
    public Slider shadowRenderDistanceSlider;
    public Text shadowRenderDistanceText;
    public Dropdown vsyncDropdown;
    public Dropdown SSRDropdown;
    public Dropdown occlusionDropdown;
    public Dropdown bloomDropdown;
    public Dropdown motionBlurDropdown;
    public Dropdown volumetricLightDropdown;

    /// <summary>
    /// Dropdown indexes map directly onto this array, which SetScreenResolution and
    /// UpdateResolutionSetting rely on.
    /// </summary>
    Resolution[] resolution;

    void Awake()
    {
        // Awake runs before Start, so the array is filled before UpdateResolutionSetting reads it.
        resolutionDropdown.ClearOptions();
        resolutionDropdown.AddOptions(CreateOptionDataForResolutionDropdownList());
    }

    void Start()
    {
        // When a GameManager instance exists, the engine settings are not reapplied here, but the
        // controls are still filled from PlayerPrefs.
        if (GameManager.GMSelf == null)
        {
            ApplyGeneralSetting();
            ApplyGraphicSetting();
        }
        UpdateSettingSelectionStatus();
        UpdateGaneralSelectionStatus();
    }

    /// <summary>
    /// Writes defaults for missing general keys and applies the stored ones. MouseSpeed and
    /// Subtitle only get a default and a control value here and push nothing to the engine.
    /// </summary>
    void ApplyGeneralSetting()
    {
        //Mouse Speed
        if (PlayerPrefs.HasKey(GeneralKeyName.MouseSpeed.ToString()) == false)
        {
            PlayerPrefs.SetFloat(GeneralKeyName.MouseSpeed.ToString(), 2f);
            lookSpeedSlider.value = 2f;
        }

        //Sounc Volume Setting
        if (PlayerPrefs.HasKey(GeneralKeyName.Sound_Volume.ToString()) == false)
        {
            PlayerPrefs.SetFloat(GeneralKeyName.Sound_Volume.ToString(), 1f);
            soundVolumeSlider.value = 1f;
        }
        else
        {
            AudioListener.volume = PlayerPrefs.GetFloat(GeneralKeyName.Sound_Volume.ToString());
        }

        //Envirment Detail LOD
        if (PlayerPrefs.HasKey(GeneralKeyName.LODLevel.ToString()) == false)
        {
            PlayerPrefs.SetInt(GeneralKeyName.LODLevel.ToString(), 0);          //0 = Max
            environmentDropdown.value = 0;

            QualitySettings.lodBias = 2f;               //Unity Default
        }
        else
        {
            // Level 0, 1 and 2 give lodBias 2, 1 and 0.5. A smaller bias switches to lower LODs at
            // shorter distances. Other stored values leave lodBias unchanged.
            switch (PlayerPrefs.GetInt(GeneralKeyName.LODLevel.ToString()))
            {

                case 0:
                    QualitySettings.lodBias = 2f;
                    break;
                case 1:
                    QualitySettings.lodBias = 1f;
                    break;
                case 2:
                    QualitySettings.lodBias = 0.5f;
                    break;
            }
        }

        //Subtitle
        if (PlayerPrefs.HasKey(GeneralKeyName.Subtitle.ToString()) == false)
        {
            PlayerPrefs.SetInt(GeneralKeyName.Subtitle.ToString(), 0);          //0 = On
            subtitleDropdown.value = 0;
        }

        //VR
        if (VR_Dropdown != null)
        {
            // VR is touched only when the scene has a VR dropdown. A stored 0 enables VR and 1
            // disables it.
            if (PlayerPrefs.HasKey(GeneralKeyName.VR.ToString()) == false)
            {
                PlayerPrefs.SetInt(GeneralKeyName.VR.ToString(), 1);          //1 = disable
                VRSettings.enabled = false;
                VR_Dropdown.value = 1;
            }
            else
            {
                VRSettings.enabled = PlayerPrefs.GetInt(GeneralKeyName.VR.ToString()) == 0 ? true : false;
            }
        }
    }

    public void UpdateLookSpeed()
    {
        // Only stores the speed without saving; OnDisable flushes it.
        PlayerPrefs.SetFloat(GeneralKeyName.MouseSpeed.ToString(), lookSpeedSlider.value);
    }

    public void UpdateVolume()
    {
        PlayerPrefs.SetFloat(GeneralKeyName.Sound_Volume.ToString(), soundVolumeSlider.value);
        // The volume is applied at once. GameAudioManager, when present, is told to refresh its
        // own base volume.
        AudioListener.volume = soundVolumeSlider.value;

        if (GameAudioManager.instance != null)
        {
            GameAudioManager.instance.UpdateOriginalVolume();
        }
    }

    public void UpdateEnvironmentDetail()
    {
        // Uses the same level-to-lodBias mapping as ApplyGeneralSetting, so the two switches must
        // stay in step.
        PlayerPrefs.SetInt(GeneralKeyName.LODLevel.ToString(), environmentDropdown.value);

        switch (environmentDropdown.value)
        {
            case 0:
                QualitySettings.lodBias = 2f;               //Unity Default
                break;
            case 1:
                QualitySettings.lodBias = 1f;
                break;
            case 2:
                QualitySettings.lodBias = 0.5f;
                break;
        }
    }

    public void UpdateSubtitle()
    {
        // 0 means on, and CutsceneScript reads this key to decide whether subtitles show.
        PlayerPrefs.SetInt(GeneralKeyName.Subtitle.ToString(), subtitleDropdown.value);
    }

    public void UpdateVR()
    {
        // Dropdown index 0 is VR on and 1 is off, which matches the stored value.
        bool targetValue = VR_Dropdown.value == 0 ? true : false;

        PlayerPrefs.SetInt(GeneralKeyName.VR.ToString(), VR_Dropdown.value);
        VRSettings.enabled = targetValue;
    }

    #region Graphic Setting

    //Create a list of option data for resolution dropdown list
    List<Dropdown.OptionData> CreateOptionDataForResolutionDropdownList()
    {
        // Stores the supported modes in the field as a side effect. For example, a 1920 by 1080
        // mode becomes the label "1920 x 1080".
        resolution = Screen.resolutions;
        Dropdown.OptionData[] tempArray = new Dropdown.OptionData[resolution.Length];

        for (int i = 0; i < resolution.Length; i++)
        {
            tempArray[i] = new Dropdown.OptionData(resolution[i].width.ToString() + " x " + resolution[i].height.ToString());
        }

        return tempArray.ToList();
    }

    /// <summary>
    /// Sets each graphic control from PlayerPrefs without applying anything to the engine. Missing
    /// keys read as 0.
    /// </summary>
    void UpdateSettingSelectionStatus()
    {
        //Resolution
        UpdateResolutionSetting();

        ValueSetting(fullscreenDropdown, QualityKeyName.fullscreen);
        ValueSetting(OverallSetting, QualityKeyName.Overall);
        ValueSetting(textureQualityDropdown, QualityKeyName.Texture_Quality);
        ValueSetting(shadowQualityDropdown, QualityKeyName.ShadowResolution);
        VSYNCSetting();

        ValueSetting(FXAADropdown, QualityKeyName.FXAA);
        ValueSetting(SSRDropdown, QualityKeyName.SSR);

        ValueSetting(occlusionDropdown, QualityKeyName.Occlusion);
        ValueSetting(bloomDropdown, QualityKeyName.Bloom);

        ValueSetting(motionBlurDropdown, QualityKeyName.MotionBlur);
        ValueSetting(volumetricLightDropdown, QualityKeyName.VolumetricLight);

        // Shadow distance is stored as an int, so the slider and label show whole numbers.
        int temp = PlayerPrefs.GetInt(QualityKeyName.shadowRenderDistance.ToString());
        shadowRenderDistanceSlider.value = temp;
        shadowRenderDistanceText.text = temp.ToString();
    }

    /// <summary>
    /// RefreshShownValue updates each dropdown's caption text after its value is assigned.
    /// </summary>
    void UpdateGaneralSelectionStatus()
    {
        lookSpeedSlider.value = PlayerPrefs.GetFloat(GeneralKeyName.MouseSpeed.ToString());

        soundVolumeSlider.value = PlayerPrefs.GetFloat(GeneralKeyName.Sound_Volume.ToString());

        environmentDropdown.value = PlayerPrefs.GetInt(GeneralKeyName.LODLevel.ToString());
        environmentDropdown.RefreshShownValue();

        subtitleDropdown.value = PlayerPrefs.GetInt(GeneralKeyName.Subtitle.ToString());
        subtitleDropdown.RefreshShownValue();

        if (VR_Dropdown != null)
        {
            VR_Dropdown.value = PlayerPrefs.GetInt(GeneralKeyName.VR.ToString());
            VR_Dropdown.RefreshShownValue();
        }
    }

    /// <summary>
    /// Null dropdowns are skipped, so a menu may leave out any of the controls passed here.
    /// </summary>
    void ValueSetting(Dropdown dropDown, QualityKeyName keyName)
    {
        if (dropDown != null)
        {
            dropDown.value = PlayerPrefs.GetInt(keyName.ToString());
            dropDown.RefreshShownValue();
        }
    }

    /// <summary>
    /// Shows the stored vsync choice and sets the frame rate target to -1, the platform default.
    /// </summary>
    void VSYNCSetting()
    {
        int targetValue = PlayerPrefs.GetInt(QualityKeyName.vsync.ToString());
        vsyncDropdown.value = targetValue;
        Application.targetFrameRate = -1;
    }

    //Update the selection status in the resolution dropdown list
    public void UpdateResolutionSetting()
    {
        // Selects the mode that matches the current window size. If none matches, the dropdown
        // keeps its current value.
        int resolutionWidh = Screen.width;
        int resolutionHeight = Screen.height;

        for (int i = 0; i < resolution.Length; i++)
        {
            if (resolution[i].width == resolutionWidh && resolution[i].height == resolutionHeight)
            {
                resolutionDropdown.value = i;
                return;
            }
        }
    }

    /// <summary>
    /// Applies each stored graphic value to QualitySettings, or writes a default when the key is
    /// missing. Overall comes first because switching the quality level replaces the per-level
    /// values, and the texture, shadow and vsync steps then override them. AntiAliasing through
    /// VolumetricLight only get defaults stored here; nothing in this method applies them.
    /// </summary>
    public void ApplyGraphicSetting()
    {
        //Overall
        if (PlayerPrefs.HasKey(QualityKeyName.Overall.ToString()) == true)
        {
            // The menu index runs opposite to Unity's quality levels: 0 picks level 3 and 3 picks
            // level 0. The true argument applies costly changes such as anti-aliasing at once.
            switch (PlayerPrefs.GetInt(QualityKeyName.Overall.ToString()))
            {
                case 0:
                    QualitySettings.SetQualityLevel(3, true);
                    break;
                case 1:
                    QualitySettings.SetQualityLevel(2, true);
                    break;
                case 2:
                    QualitySettings.SetQualityLevel(1, true);
                    break;
                case 3:
                    QualitySettings.SetQualityLevel(0, true);
                    break;
            }
        }
        else
        {
            // On first run 0 is stored and the current quality level stays as it is.
            PlayerPrefs.SetInt(QualityKeyName.Overall.ToString(), 0);
        }

        //Texture
        if (PlayerPrefs.HasKey(QualityKeyName.Texture_Quality.ToString()) == true)
        {
            QualitySettings.masterTextureLimit = PlayerPrefs.GetInt(QualityKeyName.Texture_Quality.ToString());
        }
        else
        {
            // Seeds the key from the engine's current value so the menu matches what is in use.
            PlayerPrefs.SetInt(QualityKeyName.Texture_Quality.ToString(), QualitySettings.masterTextureLimit);
        }

        //Shadow Resolution
        if (PlayerPrefs.HasKey(QualityKeyName.ShadowResolution.ToString()) == true)
        {
            // Stored values 0, 1 and 2 map to High, Medium and Low; other values leave the
            // resolution unchanged.
            switch (PlayerPrefs.GetInt(QualityKeyName.ShadowResolution.ToString()))
            {
                case 0:
                    QualitySettings.shadowResolution = ShadowResolution.High;
                    break;
                case 1:
                    QualitySettings.shadowResolution = ShadowResolution.Medium;
                    break;
                case 2:
                    QualitySettings.shadowResolution = ShadowResolution.Low;
                    break;
            }
        }
        else
        {
            PlayerPrefs.SetInt(QualityKeyName.ShadowResolution.ToString(), 0);
        }

        //Shadow Render Distance
        if (PlayerPrefs.HasKey(QualityKeyName.shadowRenderDistance.ToString()) == true)
        {
            QualitySettings.shadowDistance = PlayerPrefs.GetInt(QualityKeyName.shadowRenderDistance.ToString());
        }
        else
        {
            // The cast truncates, so a distance of 150.7 is stored as 150.
            PlayerPrefs.SetInt(QualityKeyName.shadowRenderDistance.ToString(), (int)QualitySettings.shadowDistance);
        }

        //vync
        if (PlayerPrefs.HasKey(QualityKeyName.vsync.ToString()))
        {
            int temp = PlayerPrefs.GetInt(QualityKeyName.vsync.ToString());

            // The stored value is inverted into vSyncCount: menu 0 gives 1, syncing every frame,
            // and menu 1 gives 0, which turns sync off.
            temp = temp == 1 ? 0 : 1;

            QualitySettings.vSyncCount = temp;
        }
        else
        {
            PlayerPrefs.SetInt(QualityKeyName.vsync.ToString(), 0);
        }

        //Anti Aliasing
        if (PlayerPrefs.HasKey(QualityKeyName.AntiAliasing.ToString()) == false)
        {
            PlayerPrefs.SetInt(QualityKeyName.AntiAliasing.ToString(), 0);
        }

        //FXAA
        if (PlayerPrefs.HasKey(QualityKeyName.FXAA.ToString()) == false)
        {
            PlayerPrefs.SetInt(QualityKeyName.FXAA.ToString(), 0);
        }

        //SSR
        if (PlayerPrefs.HasKey(QualityKeyName.SSR.ToString()) == false)
        {
            PlayerPrefs.SetInt(QualityKeyName.SSR.ToString(), 0);
        }

        //Occlusion
        if (PlayerPrefs.HasKey(QualityKeyName.Occlusion.ToString()) == false)
        {
            PlayerPrefs.SetInt(QualityKeyName.Occlusion.ToString(), 0);
        }

        //Bloom
        if (PlayerPrefs.HasKey(QualityKeyName.Bloom.ToString()) == false)
        {
            PlayerPrefs.SetInt(QualityKeyName.Bloom.ToString(), 0);
        }

        //MotionBlur
        if (PlayerPrefs.HasKey(QualityKeyName.MotionBlur.ToString()) == false)
        {
            PlayerPrefs.SetInt(QualityKeyName.MotionBlur.ToString(), 0);
        }

        //VolumetricLight
        if (PlayerPrefs.HasKey(QualityKeyName.VolumetricLight.ToString()) == false)
        {
            // VolumetricLight defaults to 2, while the other keys in this block default to 0.
            PlayerPrefs.SetInt(QualityKeyName.VolumetricLight.ToString(), 2);
        }
    }

    //Setting - Overall Setting
    public void SetOverall()
    {
        // Stores the choice, then reruns the whole ApplyGraphicSetting, so the saved texture,
        // shadow and vsync values are reapplied over the newly chosen quality level.
        PlayerPrefs.SetInt(QualityKeyName.Overall.ToString(), OverallSetting.value);

        ApplyGraphicSetting();

        PlayerPrefs.Save();
    }

    //Resolution
    public void SetScreenResolution()
    {
        // The index lines up with the resolution array built in Awake, and the current fullscreen
        // state is kept. The resolution is not written to PlayerPrefs here.
        Screen.SetResolution(resolution[resolutionDropdown.value].width, resolution[resolutionDropdown.value].height, Screen.fullScreen);
    }

    //Fullscreen
    public void SetFullscreen()
    {
        // Index 0 means fullscreen, and the current width and height are kept.
        bool fullScreen = fullscreenDropdown.value == 0 ? true : false;

        Screen.SetResolution(Screen.width, Screen.height, fullScreen);
    }

    //Texture Quality Setting
    public void SetTextureQuality()
    {
        PlayerPrefs.SetInt(QualityKeyName.Texture_Quality.ToString(), textureQualityDropdown.value);

        // masterTextureLimit 0 uses full-size textures and each step halves them, so 2 gives
        // quarter-size textures.
        QualitySettings.masterTextureLimit = PlayerPrefs.GetInt(QualityKeyName.Texture_Quality.ToString());

        PlayerPrefs.Save();
    }

    public void SetAntiAliasing()
    {
    }

    public void SetFXAA()
    {
        // This handler and the Occlusion, Bloom, SSR, MotionBlur and VolumetricLight handlers only
        // store and save the choice; nothing here applies it to rendering.
        PlayerPrefs.SetInt(QualityKeyName.FXAA.ToString(), FXAADropdown.value);
        PlayerPrefs.Save();
    }

    public void SetOcclusion()
    {
        PlayerPrefs.SetInt(QualityKeyName.Occlusion.ToString(), occlusionDropdown.value);
        PlayerPrefs.Save();
    }

    public void SetBloom()
    {
        PlayerPrefs.SetInt(QualityKeyName.Bloom.ToString(), bloomDropdown.value);
        PlayerPrefs.Save();
    }

    public void SetSSR()
    {
        PlayerPrefs.SetInt(QualityKeyName.SSR.ToString(), SSRDropdown.value);
        PlayerPrefs.Save();
    }

    public void SetShadowQuality()
    {
        PlayerPrefs.SetInt(QualityKeyName.ShadowResolution.ToString(), shadowQualityDropdown.value);

        // Uses the same 0, 1, 2 to High, Medium, Low mapping as ApplyGraphicSetting.
        switch (shadowQualityDropdown.value)
        {
            case 0:
                QualitySettings.shadowResolution = ShadowResolution.High;
                break;
            case 1:
                QualitySettings.shadowResolution = ShadowResolution.Medium;
                break;
            case 2:
                QualitySettings.shadowResolution = ShadowResolution.Low;
                break;
        }

        PlayerPrefs.Save();
    }

    public void SetShadowRenderDistance()
    {
        PlayerPrefs.SetInt(QualityKeyName.shadowRenderDistance.ToString(), (int)shadowRenderDistanceSlider.value);
        shadowRenderDistanceText.text = shadowRenderDistanceSlider.value.ToString("0");
        // Fractional slider values are truncated to whole units, both here and in the stored
        // value.
        QualitySettings.shadowDistance = (int)shadowRenderDistanceSlider.value;

        PlayerPrefs.Save();
    }

    public void Set_vsync()
    {
        // Uses the same inversion as ApplyGraphicSetting: index 1 turns vsync off and any other
        // index turns it on.
        QualitySettings.vSyncCount = vsyncDropdown.value == 1 ? 0 : 1;

        PlayerPrefs.SetInt(QualityKeyName.vsync.ToString(), vsyncDropdown.value);

        PlayerPrefs.Save();
    }

    public void SetMotionBlur()
    {
        PlayerPrefs.SetInt(QualityKeyName.MotionBlur.ToString(), motionBlurDropdown.value);
        PlayerPrefs.Save();
    }

    public void SetVolumetricLight()
    {
        PlayerPrefs.SetInt(QualityKeyName.VolumetricLight.ToString(), volumetricLightDropdown.value);
        PlayerPrefs.Save();
    }
    #endregion

    private void OnDisable(){
        // Flushes the handlers that don't save on their own, such as look speed, volume, LOD,
        // subtitle and VR.
        PlayerPrefs.Save();
    }
}
