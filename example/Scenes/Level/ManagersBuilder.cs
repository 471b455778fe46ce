// The game manager with its data, and the managers the game reaches through their statics: subtitles, dialogs,
// hints, the scripted story, the UI with the pause menu and its settings panel, the defeat screen, the Chinese
// localisation, the interaction icon, the director, the sound and particle pools, the overtime killers, and the
// end-game objects (teleport, fire, sister, sounds).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example.Scenes.Level
{
    public static class ManagersBuilder
    {
        // The length of each dialog clip
        const float DialogSeconds = 4f;

        /// <summary>The game manager and what it holds itself; created first, as its Awake sets the statics.</summary>
        public static void BuildGameManager(Level level)
        {
            GameManager gm = SceneKit.Add<GameManager>("Game Manager");
            // Both raycast masks get the same world mask.
            gm.raycastLayerExceptFlashlight = gm.raycastLayerIncludeLight = LevelKit.WorldMask();
            // Bit 0 only, so only layer 0 is included.
            gm.defaultOnlyLayerMask = 1;
            BraveryEffectData bravery = gm.braveryData;
            bravery.heartBeatSnapShot = LevelKit.Snapshots("Heart Beat", "Level 1", "Level 2", "Level 3", "Level 4");
            // Each mixer is taken from the first of its snapshots, so every snapshot in a list
            // must share that mixer.
            bravery.heartBeatMixer = bravery.heartBeatSnapShot[0].audioMixer;
            bravery.mixersSnapshot_Breathing = LevelKit.Snapshots("Bravery Breathing", "Calm", "Nervous", "Scared");
            bravery.mixer_Breathing = bravery.mixersSnapshot_Breathing[0].audioMixer;
            bravery.level3BraveryData.blurRadius = 5f;
            // The speed cut is given in percent: 25 at level 3 and 50 at level 4, with blur radii
            // of 5 and 10.
            bravery.level3BraveryData.percentageOfReduceForSpeed = 25f;
            bravery.level4BraveryData.blurRadius = 10f;
            bravery.level4BraveryData.percentageOfReduceForSpeed = 50f;
            bravery.timeIntervalToSpawnAgent = new[] { 30f, 15f };
            gm.defeatUI = SceneKit.New("Defeat UI", gm.transform, false);
            // The defeat screen's retry button: back to the last checkpoint
            SceneKit.Add<Button>("Retry", gm.defeatUI.transform).onClick.AddPersistentListener(gm.RestartGame);
            gm.defeatCamera = SceneKit.Add<Camera>("Defeat Camera", gm.transform, false).gameObject;
            gm.deadEventSound = LevelKit.Sound("Dead Event Sound", gm.transform, 3f);
            gm.shakingClip = SceneKit.Clip("Shaking", 1f);
            gm.targetItemClip_LargeAreaSound = SceneKit.Clip("Doll Large Area", 4f);
            gm.targetItemClip_SameFloorSound = SceneKit.Clip("Doll Same Floor", 4f);
            gm.targetItemClip_NearObjectSound = SceneKit.Clip("Doll Near", 4f);
            gm.targetItemClip_NotSameFloorSound = SceneKit.Clip("Doll Other Floor", 4f);
            gm.targetItemAudioMixer = new UnityEngine.Audio.AudioMixerGroup { name = "Doll" };
            level.gameManager = gm;
        }

        public static void Build(Level level)
        {
            GameManager gm = level.gameManager;
            Transform canvas = SceneKit.New("Game UI").transform;
            // On a Chinese Steam its Start puts the Chinese texts, banners and files in place of the English ones
            LocalizationManager localizer = SceneKit.Add<LocalizationManager>("Localization Manager");

            // The dialog lists the story plays from (list, clip): 0 the phone call ... 8 the escape; each list's
            // subtitle file has the same index
            int[] clips = { 5, 3, 8, 4, 3, 1, 2, 2, 3 };
            NORMELORSubtitleSystem subtitles = SceneKit.Add<NORMELORSubtitleSystem>("Subtitle System", canvas);
            subtitles.subtitleText = SceneKit.Add<Text>("Subtitle", subtitles.transform);
            subtitles.subtitlesContentData = Subtitles("EN", clips);
            // Subtitles set off in the settings switch the system off
            subtitles.gameObject.AddComponent<SubtitleManager>();
            // The Chinese files come from the same clip counts, so their indices line up with the
            // English ones.
            LevelKit.Set(localizer, "simplifiedChineseSubtitleList", Subtitles("SC", clips));
            LevelKit.Set(localizer, "traditionalChineseSubtitleList", Subtitles("TC", clips));
            DialogSystemScript dialogs = SceneKit.Add<DialogSystemScript>("Dialog System");
            dialogs.dialogAudioSource = dialogs.gameObject.AddComponent<AudioSource>();
            for (int i = 0; i < clips.Length; i++)
            {
                // subtitleIndex = i ties bank i to subtitle file i in every language.
                dialogs.dialogSubtitleReferenceData.Add(new DialogSystemScript.DialogSubtitleReference { dialogSoundBank = LevelKit.Bank("Dialog " + i, clips[i], DialogSeconds), subtitleIndex = i });
            }

            HintSystemScript hints = SceneKit.Add<HintSystemScript>("Hint System", canvas);
            hints.UI_GuideText = SceneKit.Add<Text>("Guide Text", hints.transform);
            hints.UI_GuideIcon = SceneKit.Add<Image>("Guide Icon", hints.transform);
            hints.hintPanel = SceneKit.New("Spirit Book", hints.transform, false);
            hints.spiritImageUI = SceneKit.Add<Image>("Spirit Image", hints.hintPanel.transform);
            LevelKit.Set(hints, "bookDetailsText", SceneKit.Add<TextMeshProUGUI>("Book Details", hints.hintPanel.transform));
            LevelKit.Set(hints, "spiritDetectionLayerMask", (LayerMask)LevelKit.WorldMask());
            // The translations take their sizes from these counts: 8 book entries and 12 guide
            // texts.
            hints.bookDetailsStringFile = LevelKit.Strings("Spirit Book", 8);
            hints.guideTextList = LevelKit.Strings("Guide Text", 12);
            // Nine empty icon slots.
            hints.controlIconList = new Sprite[9];
            localizer.UI_HintText = LevelKit.Label("Hint Label", hints.hintPanel.transform, "Hint");

            UIScript ui = SceneKit.Add<UIScript>("UI", canvas);
            ui.selectAudioSource = LevelKit.Sound("Select Sound", ui.transform, 0.2f);
            ui.selectedAudioSource = LevelKit.Sound("Selected Sound", ui.transform, 0.2f);
            EventSystem eventSystem = SceneKit.Add<EventSystem>("EventSystem");
            eventSystem.gameObject.AddComponent<StandaloneInputModule>();
            LevelKit.Set(ui, "eventSystem", eventSystem);
            // Hidden until a catch shows it.
            localizer.UI_PushText = SceneKit.Add<Text>("Push To Escape", ui.transform, false);
            localizer.UI_PushText.text = "Push to escape";
            LevelKit.Set(ui, "pushToEscapeText_UI", localizer.UI_PushText.gameObject);
            LevelKit.Set(ui, "save_Icon", SceneKit.Add<Image>("Save Icon", ui.transform, false));
            PauseMenu(ui, gm, localizer);
            DefeatScreen(gm, localizer);
            // This needs the player already built and at least two Text components under its
            // examine panel, with true including inactive ones. Their order decides which label is
            // which.
            Text[] examine = level.player.GetComponent<PlayerBehaviorScript>().UI_ExaminePanel.transform.GetComponentsInChildren<Text>(true);
            localizer.UI_MouseToRotate = examine[0];
            localizer.UI_ScrollToZoom = examine[1];

            InteractionIconBillboard icon = SceneKit.Add<InteractionIconBillboard>("Interaction Icon");
            icon.gameObject.AddComponent<Animator>();
            SceneKit.Add<SpriteRenderer>("Icon", icon.transform);

            // The story comes before the director (see Director) and before HouseProps.Build,
            // because it builds the starting door that sets the doors' shared sound.
            Story(localizer);
            Director(level);

            SpiritChasingSoundEventScript chase = SceneKit.Add<SpiritChasingSoundEventScript>("Spirit Chasing Sound");
            LevelKit.Sound(chase.gameObject, "Chasing Music", 30f);
            chase.spiritChasingMixerSnapshot = LevelKit.Snapshots("Spirit Chasing", "Idle", "Chase");
            chase.spiritChasingAudioMixer = chase.spiritChasingMixerSnapshot[0].audioMixer;
            SceneKit.Add<AISoundHearingManager>("AI Sound Hearing Manager").raycastAbleLayer = LevelKit.WorldMask();
            SceneKit.Add<DeadParticlePoolScript>("Dead Particle Pool").deadParticlePrefab = EngineHost.Prefab(() =>
            {
                DeadParticleScript particle = SceneKit.Add<DeadParticleScript>("Dead Particle");
                particle.deadParticleSystem = particle.gameObject.AddComponent<ParticleSystem>();
                LevelKit.Sound(particle.gameObject, "Spirit Dead", 2f);
                return particle.gameObject;
            });
            SceneKit.Add<GameAudioManager>("Game Audio Manager");
            SceneKit.Add<SteamAchivementScript>("Steam Achievements");
            // This runs after DefeatScreen, which sets localizer.deadRoomObject, and after the
            // hint lists are filled, because it reads the sizes of both.
            Translations(localizer, hints, gm.phoneObject);

            OverTimeSpiritManager overtime = SceneKit.Add<OverTimeSpiritManager>("Overtime Killer Spirits");
            overtime.awakening.overtimSpirit = OvertimeKiller("Awakening Killer", overtime.transform);
            overtime.PFTSpirit.overtimSpirit = OvertimeKiller("Peeking Following Taunting Killer", overtime.transform);
            overtime.WCSpirit.overtimSpirit = OvertimeKiller("Wandering Chasing Killer", overtime.transform);
            overtime.demon.overtimSpirit = OvertimeKiller("Demon Killer", overtime.transform);
            gm.overtimeKillerSpiritManager = overtime;

            // The end: the teleport to the safe house, the fire, the sister carried out, and the house's sounds
            TeleportScript teleport = SceneKit.Add<TeleportScript>("Teleport", null, false);
            teleport.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            teleport.gameObject.tag = "Teleport";
            teleport.teleportPoint = SceneKit.New("Safe House").transform;
            // The safe house is 40 m north of the origin.
            teleport.teleportPoint.position = new Vector3(0f, 0f, 40f);
            EndingBuilder.Build(gm, teleport.teleportPoint);
            teleport.TeleportPortalObject = SceneKit.New("Portal", teleport.transform);
            teleport.teleportImageCamera = SceneKit.Add<Camera>("Portal Camera", teleport.transform).gameObject;
            gm.teleport_Gameobject = teleport.gameObject;
            // Inactive. The house's exit is parented under it, so the exit appears with it.
            gm.endGameFireObject = SceneKit.New("End Game Fire", null, false);
            gm.sisterSavedObject = SceneKit.New("Sister Saved", gm.transform, false);
            gm.SoundMemoryObject = SceneKit.New("Sound Memory");
            gm.heartBeatSoundObject = Loop("Heart Beat Sound", true);
            gm.ambientSoundObject = Loop("Ambient Sound", true);
            // Only the peace ambience starts off. The heartbeat and the normal ambience start on.
            gm.ambientSoundPeaceObject = Loop("Ambient Sound Peace", false);
        }

        /// <summary>The scripted start of a new game: the sister's call, her phone to pick up, the first candle, the
        /// starting door it locks; and the tutorial banners shown on the way (interact and controls at the start, the
        /// flashlight's until the gallery mode, the note mode's with the first candle).</summary>
        static void Story(LocalizationManager localizer)
        {
            MainGameplayScriptedSetting story = SceneKit.Add<MainGameplayScriptedSetting>("Main Gameplay Scripted Setting");
            GameObject start = SceneKit.New("Start Game Cutscene", story.transform);
            LevelKit.Set(story, "startGameCutsceneObjects", start);
            LevelKit.Set(story, "sisterNoEmiPhone", SceneKit.New("Sister Phone Without Emi", story.transform));
            GameObject firstCandle = SceneKit.New("First Candle Cutscene", story.transform, false);
            LevelKit.Set(story, "firstTimeCandleCutsceneGroup", firstCandle);
            LevelKit.Set(story, "demon_SpawnAudio", LevelKit.Sound("Demon Spawn Sound", story.transform, 3f));
            story.pickUpPhone_flashlightBanner = SceneKit.New("Flashlight Banner", story.transform);
            localizer.banner_flashlightBanner.bannerRenderer = Banner(story.pickUpPhone_flashlightBanner);
            localizer.banner_interactBanner.bannerRenderer = Banner(SceneKit.New("Interact Banner", start.transform));
            localizer.banner_ControlBanner.bannerRenderer = Banner(SceneKit.New("Control Banner", start.transform));
            localizer.noteBanner1.bannerRenderer = Banner(SceneKit.New("Note Banner 1", firstCandle.transform));
            localizer.noteBanner2 = Banner(SceneKit.New("Note Banner 2", firstCandle.transform));

            // The sister's phone with Emi on it, shown after the call, on the shelf in front of the player's start
            GameObject phone = SceneKit.New("Sister Phone With Emi", story.transform, false);
            phone.transform.position = new Vector3(0f, 1.6f, 1.2f);
            phone.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            phone.AddComponent<AssetTag>().isPickUpObject = true;
            phone.AddComponent<PickUpObjectBase>();
            phone.AddComponent<PickUpPhoneHandler>().eventAfterPickUp.AddPersistentListener(story.PlayerPickUpSisterPhone);
            LevelKit.Set(story, "sisterEmiPickupPhone", phone);
            HouseProps.BuildStartingDoor(story);
        }

        /// <summary>The pause menu: Resume, Setting and Exit (to the main menu) wired as the scene's onClick entries are,
        /// and the settings panel its Setting button opens.</summary>
        static void PauseMenu(UIScript ui, GameManager gm, LocalizationManager localizer)
        {
            // The menu darkens the night behind it with a backdrop the size of the screen
            ui.inGameMenu = SceneKit.Widget("In Game Menu", ui.transform, false);
            ((RectTransform)ui.inGameMenu.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            GameObject pause = SceneKit.New("Pause Menu", ui.inGameMenu.transform);
            LevelKit.Set(ui, "Pause_PauseMenu", pause);
            LevelKit.Set(ui, "Pause_GraphicSetting", SceneKit.New("Graphic Setting", ui.inGameMenu.transform, false));
            GameObject settings = SceneKit.New("Overall Setting", ui.inGameMenu.transform, false);
            LevelKit.Set(ui, "Pause_OverallSetting", settings);
            localizer.UI_Pause = LevelKit.Label("Pause Label", pause.transform, "Pause");
            // Resume hides the menu and gives the night back, as Escape does
            localizer.UI_Resume = LevelKit.Button("Resume", pause.transform, () => ui.inGameMenu.SetActive(false), ui.Resume);
            localizer.UI_Setting = LevelKit.Button("Setting", pause.transform, () => pause.SetActive(false), () => settings.SetActive(true));
            localizer.UI_Exit = LevelKit.Button("Exit", pause.transform, ui.ExitMainMenu);
            SceneKit.Column(pause.transform, 60f);
            // The gamepad's pointer over the menu, raycasting on the game's canvas
            MainMenuScene.Pointer(ui.inGameMenu.transform, ui.transform.parent.gameObject.AddComponent<GraphicRaycaster>());
            // Back returns to the pause panel, and Apply also runs the game manager's graphic
            // settings.
            Settings(settings.AddComponent<SettingScript>(), settings.transform, pause, gm.ApplyGraphicSettings, localizer);
        }

        /// <summary>The settings panel as its inspector sets it: the sliders' ranges, each dropdown's choices (the values
        /// SettingScript stores count from 0), each widget's event calling its script method, a label per setting, and
        /// Apply (the stored graphics, then the scene's own apply: the game's image effects, subtitles and look speed,
        /// or the menu's cameras) and Back (to the menu it came from). The panel shows the widgets; the main menu's has
        /// no localizer (each language has its own menu).</summary>
        public static void Settings(SettingScript settings, Transform panel, GameObject back, UnityAction apply, LocalizationManager localizer)
        {
            LevelKit.Widgets(settings, panel);
            // The sliders keep their default minimum of 0.
            settings.lookSpeedSlider.maxValue = 10f;
            settings.shadowRenderDistanceSlider.maxValue = 150f;
            // Whole metres from 0 to 150.
            settings.shadowRenderDistanceSlider.wholeNumbers = true;
            settings.lookSpeedSlider.onValueChanged.AddPersistentListener(v => settings.UpdateLookSpeed());
            settings.soundVolumeSlider.onValueChanged.AddPersistentListener(v => settings.UpdateVolume());
            settings.shadowRenderDistanceSlider.onValueChanged.AddPersistentListener(v => settings.SetShadowRenderDistance());
            // The resolutions are the screen's, listed by the script's Awake
            Changed(settings.resolutionDropdown, settings.SetScreenResolution);
            Changed(settings.environmentDropdown, settings.UpdateEnvironmentDetail);
            Changed(settings.subtitleDropdown, settings.UpdateSubtitle);
            Changed(settings.VR_Dropdown, settings.UpdateVR);
            Changed(settings.fullscreenDropdown, settings.SetFullscreen);
            Changed(settings.OverallSetting, settings.SetOverall);
            Changed(settings.textureQualityDropdown, settings.SetTextureQuality);
            Changed(settings.FXAADropdown, settings.SetFXAA);
            Changed(settings.shadowQualityDropdown, settings.SetShadowQuality);
            Changed(settings.vsyncDropdown, settings.Set_vsync);
            Changed(settings.SSRDropdown, settings.SetSSR);
            Changed(settings.occlusionDropdown, settings.SetOcclusion);
            Changed(settings.bloomDropdown, settings.SetBloom);
            Changed(settings.motionBlurDropdown, settings.SetMotionBlur);
            Changed(settings.volumetricLightDropdown, settings.SetVolumetricLight);

            // The choices, grouped as the localizer translates them
            Localize(localizer, "UI_OnOffDropdown", Choices(new[] { settings.subtitleDropdown, settings.VR_Dropdown, settings.fullscreenDropdown, settings.FXAADropdown,
                settings.SSRDropdown, settings.bloomDropdown, settings.vsyncDropdown, settings.motionBlurDropdown }, "On", "Off"));
            Localize(localizer, "UI_HMSDropdown", Choices(new[] { settings.environmentDropdown, settings.shadowQualityDropdown }, "High", "Medium", "Low"));
            Localize(localizer, "UI_HMSODropdown", Choices(new[] { settings.volumetricLightDropdown }, "High", "Medium", "Low", "Off"));
            Localize(localizer, "UI_UHMSDropdown", Choices(new[] { settings.OverallSetting, settings.textureQualityDropdown }, "Ultra", "High", "Medium", "Low"));
            Localize(localizer, "UI_UHMSODropdown", Choices(new[] { settings.occlusionDropdown }, "Ultra", "High", "Medium", "Low", "Off"));

            string[,] labels =
            {
                { "UI_GeneralText", "General" }, { "UI_GraphicText", "Graphic" }, { "UI_lookSpeedText", "Look Speed" },
                { "UI_SoundVolumeText", "Sound Volume" }, { "UI_Subtitle", "Subtitle" }, { "UI_EnvironmentText", "Environment Detail" },
                { "UI_ScreenResolutionText", "Screen Resolution" }, { "UI_FullScreenText", "Full Screen" }, { "UI_OverallSettingText", "Overall" },
                { "UI_TextureText", "Texture" }, { "UI_AntiAliasingText", "Anti Aliasing" }, { "UI_ShadowsText", "Shadows" },
                { "UI_ShadowDistanceText", "Shadow Distance" }, { "UI_AmbientOcclusionText", "Ambient Occlusion" }, { "UI_BloomText", "Bloom" },
                { "UI_VsyncText", "Vsync" }, { "UI_MotionBlurText", "Motion Blur" }, { "UI_VolumetricText", "Volumetric Light" }
            };
            // There are 18 rows of localizer field and English text.
            for (int i = 0; i < labels.GetLength(0); i++)
            {
                Localize(localizer, labels[i, 0], LevelKit.Label(labels[i, 1] + " Label", panel, labels[i, 1]));
            }
            // The stored graphics are applied first, then the scene's own apply.
            Localize(localizer, "UI_Apply", LevelKit.Button("Apply", panel, settings.ApplyGraphicSetting, apply));
            Localize(localizer, "UI_Back", LevelKit.Button("Back", panel, () => panel.gameObject.SetActive(false), () => back.SetActive(true)));
            SceneKit.Column(panel, 400f);
        }

        static void Localize(LocalizationManager localizer, string field, object value)
        {
            // The main menu passes null, and its labels are then simply left unset.
            if (localizer != null)
            {
                LevelKit.Set(localizer, field, value);
            }
        }

        static void Changed(Dropdown dropdown, UnityAction call)
        {
            dropdown.onValueChanged.AddPersistentListener(v => call());
        }

        static Dropdown[] Choices(Dropdown[] dropdowns, params string[] choices)
        {
            foreach (Dropdown dropdown in dropdowns)
            {
                foreach (string choice in choices)
                {
                    dropdown.options.Add(new Dropdown.OptionData(choice));
                }
            }
            return dropdowns;
        }

        /// <summary>The defeat screen's labels and its way out to the menu, and the dead room its camera shows: the dead
        /// character and, each time, one of the death tips.</summary>
        static void DefeatScreen(GameManager gm, LocalizationManager localizer)
        {
            // Index 0 is the Retry button added in BuildGameManager. The Main Menu button added
            // just below comes after it.
            Button retry = gm.defeatUI.transform.GetComponentsInChildren<Button>(true)[0];
            localizer.UI_Continue = LevelKit.Label("Label", retry.transform, "Continue");
            localizer.UI_Exit_Deadmenu = LevelKit.Button("Main Menu", gm.defeatUI.transform, gm.ExitMainMenu);
            DeadRoomControlScript room = SceneKit.Add<DeadRoomControlScript>("Dead Room", gm.defeatCamera.transform);
            LevelKit.Sound(room.gameObject, "Dead Room Sound", 3f);
            room.characterAnimator = SceneKit.Add<Animator>("Dead Character", room.transform);
            room.deadGuideTextUI = SceneKit.Add<Text>("Dead Guide", gm.defeatUI.transform);
            room.guideTextScriptableObject = LevelKit.Strings("Dead Room Guide", 4);
            localizer.deadRoomObject = room;
        }

        /// <summary>The Chinese lists of the localizer: the UI texts by their index, and a translation of each English
        /// list (death tips, phone texts, guide texts, the spirit book).</summary>
        static void Translations(LocalizationManager localizer, HintSystemScript hints, PhoneBehaviour phone)
        {
            foreach (string language in new[] { "SC", "TC" })
            {
                // The field names are lower-case: "scUIStringList" and "tcUIStringList", with 38
                // strings each.
                LevelKit.Set(localizer, language.ToLowerInvariant() + "UIStringList", LevelKit.Strings("UI Text " + language, 38));
                LevelKit.Set(localizer, "deadRoomGuideText_" + language, Translation(localizer.deadRoomObject.guideTextScriptableObject, language));
                LevelKit.Set(localizer, "phoneString_" + language, Translation(phone.phoneStringList, language));
                LevelKit.Set(localizer, "guideTextList_" + language, Translation(hints.guideTextList, language));
                LevelKit.Set(localizer, "bookHint_" + language, Translation(hints.bookDetailsStringFile, language));
            }
        }

        static StringListScriptableObject Translation(StringListScriptableObject english, string language)
        {
            // Each translation has the same count as the English list; for example, "Spirit Book"
            // with 8 strings gives "Spirit Book SC" with 8.
            return LevelKit.Strings(english.name + " " + language, english.stringTextList.Count);
        }

        /// <summary>The subtitle file of each dialog list in one language: each clip's line lasts the clip, the odd
        /// clips' lines split in two.</summary>
        static List<SubtitlesContent> Subtitles(string language, int[] clips)
        {
            List<SubtitlesContent> files = new List<SubtitlesContent>();
            for (int list = 0; list < clips.Length; list++)
            {
                SubtitlesContent file = LevelKit.Data<SubtitlesContent>("Subtitles " + language + " " + list);
                for (int clip = 0; clip < clips[list]; clip++)
                {
                    string line = language + " " + list + "." + clip;
                    // An even clip gets one 4-second line, and an odd clip gets an "a" line of 1.5
                    // and a "b" line of 2.5, with only the second ending the dialog. List 0's 5
                    // clips therefore give 3 + 2 × 2 = 7 lines.
                    if (clip % 2 == 0)
                    {
                        file.subtitles.Add(new SubtitlesContent.SubtitleLine { text = line, duration = DialogSeconds, endOfDialog = true });
                    }
                    else
                    {
                        file.subtitles.Add(new SubtitlesContent.SubtitleLine { text = line + " a", duration = 1.5f, endOfDialog = false });
                        file.subtitles.Add(new SubtitlesContent.SubtitleLine { text = line + " b", duration = DialogSeconds - 1.5f, endOfDialog = true });
                    }
                }
                files.Add(file);
            }
            return files;
        }

        // A tutorial banner: a board whose material shows the banner (the Chinese textures are missing art: blank)
        static MeshRenderer Banner(GameObject board)
        {
            MeshRenderer renderer = board.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            return renderer;
        }

        /// <summary>The director: heat thresholds, build-up states with the event mixer, and what it spawns.</summary>
        static void Director(Level level)
        {
            // Made after the story, which switches it off at a new game's start: its Start then waits until it is on
            DirectorSystemScript director = SceneKit.Add<DirectorSystemScript>("Director System");
            BuildUpManagement buildUp = director.gameObject.AddComponent<BuildUpManagement>();
            LevelKit.Sound(director.gameObject, "Event Sound", 10f).loop = true;
            buildUp.eventSnapshots = LevelKit.Snapshots("Event", "Normal", "Loud", "Silent");
            buildUp.eventAudioMixer = buildUp.eventSnapshots[0].audioMixer;
            // The event sound plays at 0 dB in Normal and Loud and at -80 dB, muted, in Silent.
            buildUp.eventSnapshots[0].values["Event Happen Sound"] = 0f;
            buildUp.eventSnapshots[1].values["Event Happen Sound"] = 0f;
            buildUp.eventSnapshots[2].values["Event Happen Sound"] = -80f;
            // Both chances are percentages.
            buildUp.percentageOfFalseAlarm = 30f;
            buildUp.chanceToGoBackLastStat = 30f;
            buildUp.timeWaitSoftBuildUp = 10f;
            buildUp.timeWaitHardBuildUp = 15f;
            buildUp.timewaitSoftEncounter = 20f;
            buildUp.timeWaitHardEncounter = 30f;

            director.useTestUI = false;
            director.globalHeatValue = 1f;
            // The heat thresholds rise in the order of the states: 20, 40, 60, 80.
            director.softBuildUp = 20f;
            director.hardBuildUp = 40f;
            director.softEncounter = 60f;
            director.hardEncounter = 80f;
            director.agentBehaviourData = LevelKit.Data<AgentBehaviourData>("Agent Behaviour Data");
            AgentBehaviourData.InitialChainChance chain = director.agentBehaviourData.generalAgentData.initialChainChance;
            // The chain's upper bounds rise with the state, from 20 to 50.
            chain.softBUMinMaxValue.maxValue = 20;
            chain.hardBUMinMaxValue.maxValue = 30;
            chain.softEMinMaxValue.maxValue = 40;
            chain.hardEMinMaxValue.maxValue = 50;
            AgentPool.Build(level, director);
            Chances(director.softBuildUpChance, 10);
            Chances(director.hardBuildUpChance, 20);
            Chances(director.softEncounterChance, 30);
            Chances(director.hardEncounterChance, 50);

            NoiseAgentPoolScript noise = SceneKit.Add<NoiseAgentPoolScript>("Noise Agent Pool");
            LevelKit.Set(noise, "prefabObject", EngineHost.Prefab(NoiseAgent));
            director.noiseAgentPool = noise;
            level.director = director;
        }

        /// <summary>Each agent and spirit equally likely; a spirit joins the agent this often (percent).</summary>
        static void Chances(PieChart chart, int spiritWithAgent)
        {
            foreach (PieChartData data in new[] { chart.physicAgentData, chart.shakerAgentData, chart.areaShakerAgentData, chart.interactiveAgentData, chart.floaterAgentData, chart.ExplodeAgentData,
                chart.awakeningSpirit, chart.peekingSpirit, chart.followingSpirit, chart.tauntingSpirit, chart.wanderingSpirit, chart.chasingSpirit })
            {
                // There are twelve entries at 10 each, so each has a 1 in 12 share.
                data.spawnChance = 10;
            }
            chart.spawn_ChanceToSpawnSpiritWithAgent = spiritWithAgent;
        }

        /// <summary>The invisible knocker the director sends: saved inactive, so that it wakes once the pool has set it.</summary>
        static GameObject NoiseAgent()
        {
            NoiseAgentScript agent = SceneKit.Add<NoiseAgentScript>("Noise Agent", null, false);
            Rigidbody body = agent.gameObject.AddComponent<Rigidbody>();
            // No gravity, so it floats through the house. Its trigger sphere does not block.
            body.useGravity = false;
            agent.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            agent.moveSpeed = 1f;
            // Each of its three banks holds two 1-second knocks.
            agent.wallSound = LevelKit.Bank("Wall Knock", 2, 1f);
            agent.floorSound = LevelKit.Bank("Floor Knock", 2, 1f);
            agent.specialSound = LevelKit.Bank("Special Knock", 2, 1f);
            return agent.gameObject;
        }

        /// <summary>The killer that appears behind the player at time-up; its scream is its clip's events.</summary>
        static GameObject OvertimeKiller(string name, Transform parent)
        {
            OverTimeKillerSpiritScript killer = SceneKit.Add<OverTimeKillerSpiritScript>(name, parent, false);
            killer.animator = killer.gameObject.AddComponent<Animator>();
            // Its scream clip's events: the scream that catches the player, and its end that kills him
            ClipEvents.Add(killer.animator, "Scream", 3.5f, (0.5f, "StartScream"), (3.5f, "EndScream"));
            killer.screamAudioSource = LevelKit.Sound(killer.gameObject, name + " Scream", 3f);
            // The scream clip is the same one its audio source plays.
            killer.screamSound = killer.screamAudioSource.clip;
            // Added switched off.
            killer.gameObject.AddComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>().enabled = false;
            return killer.gameObject;
        }

        static GameObject Loop(string name, bool active)
        {
            // The clip has the object's name and lasts 10 seconds, looped.
            AudioSource source = SceneKit.Add<AudioSource>(name, null, active);
            source.clip = SceneKit.Clip(name, 10f);
            source.loop = true;
            return source.gameObject;
        }
    }
}
