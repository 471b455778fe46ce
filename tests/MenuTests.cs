// The menus and the rest, through the scenes the host builds: the main menu's settings, graphics, version label,
// analytics and the gamepad's pointer; the prequel's cutscene; the level's ending; subtitles off; the phone's note
// buttons; the cheat mode.
using System;
using System.Linq;
using Example.Scenes;
using Example.Scenes.Level;
using InControl;
using SaveGameFree;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        #region Main Menu
        [Fact]
        public void FirstRunSettingsAreStoredByTheMenuAndWhatThePlayerChangesThereIsReadByTheNight()
        {
            // OpenMenu resets the world, so the PlayerPrefs below are what a first run writes.
            OpenMenu();
            // A first run: the menu's settings store their defaults
            Assert.Equal(2f, PlayerPrefs.GetFloat(GeneralKeyName.MouseSpeed.ToString()));
            Assert.Equal(1f, PlayerPrefs.GetFloat(GeneralKeyName.Sound_Volume.ToString()));
            Assert.Equal(1, PlayerPrefs.GetInt(GeneralKeyName.VR.ToString()));
            Assert.Equal(2, PlayerPrefs.GetInt(QualityKeyName.VolumetricLight.ToString()));

            SettingScript settings = OpenSettings();
            // Setting the slider value directly stands in for dragging it. Apply stores the value,
            // and Back then Normal start a new night.
            settings.lookSpeedSlider.value = 6f;
            Assert.True(Active("Apply").Press());
            Assert.True(Active("Back").Press());
            Assert.True(Active("Normal").Press());

            Assert.True(EngineHost.RunUntil(() => GameManager.GMSelf != null, 10f));
            // One frame after GameManager appears lets the night read the stored mouse speed into
            // the look controller. The 6 set in the menu must arrive as the X sensitivity.
            EngineHost.Frame();
            Assert.Equal(6f, GameManager.fpsController.mouseLook.XSensitivity);
        }

        [Fact]
        public void StoredEnvironmentDetailSetsTheLodBiasTheSettingsGiveIt()
        {
            World.Reset();
            PlayerPrefs.SetInt("PrequalDone", 1);
            // A later run, the detail level stored at its highest (the first run's default): Unity's default bias
            PlayerPrefs.SetInt(GeneralKeyName.LODLevel.ToString(), 0);
            World.Load(GameScenes.MainMenu);
            Assert.Equal(2f, QualitySettings.lodBias);
        }

        [Fact]
        public void MenuCamerasTakeTheStoredGraphicsAtStartAndWhenApplied()
        {
            OpenMenu();
            GameGraphicConfigScript graphics = UnityEngine.Object.FindObjectOfType<GameGraphicConfigScript>();
            // On a first run, every camera listed by the graphics config gets FXAA.
            Assert.All(graphics.allCamerasInScene, c => Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, c.GetComponent<PostProcessLayer>().antialiasingMode));

            SettingScript settings = OpenSettings();
            // Dropdown index 1 is expected to turn antialiasing off, and overall setting 3 to
            // select Beautify's BestPerformance quality. Both apply to every camera on Apply,
            // without a reload.
            settings.FXAADropdown.value = 1;
            settings.OverallSetting.value = 3;
            Assert.True(Active("Apply").Press());

            Assert.All(graphics.allCamerasInScene, c => Assert.Equal(PostProcessLayer.Antialiasing.None, c.GetComponent<PostProcessLayer>().antialiasingMode));
            Assert.All(graphics.allCamerasInScene, c => Assert.Equal(BeautifyEffect.BEAUTIFY_QUALITY.BestPerformance, c.GetComponent<BeautifyEffect.Beautify>().quality));
        }

        [Fact]
        public void VersionLabelShowsTheVersionAloneUnlessADevelopmentPackageIsOwned()
        {
            OpenMenu();
            Assert.Equal("Version 1.0", World.Find<Text>("Version").text);

            // Owning that DLC adds the suffix line to the label. The menu is reloaded because the
            // label is built when the menu loads.
            Steamworks.SteamApps.GiveDLC(970590);
            World.Load(GameScenes.MainMenu);
            Assert.Equal("Version 1.0\n Review/Free/Development", World.Find<Text>("Version").text);
        }

        [Fact]
        public void AnalyticsRecordsTheGraphicsTierAtStartAndThePlayTimeOnQuit()
        {
            OpenMenu();
            // Single both fetches the event and fails if more than one "Graphics Tier" event was
            // recorded on the first load.
            Assert.Equal("Tier3", Analytics.Recorded.Single(e => e.Key == "Graphics Tier").Value["Tier"]);
            // Back at the menu, the first one stays the only one
            World.Load(GameScenes.MainMenu);
            Assert.Single(Analytics.Recorded, e => e.Key == "Graphics Tier");

            // Three seconds of play make the duration non-zero. On Quit it is recorded as
            // Time.time rounded to whole seconds, and compared here with the same rounding.
            EngineHost.Run(3f);
            Assert.True(Active("Quit").Press());
            Assert.Equal(Mathf.RoundToInt(Time.time), Analytics.Recorded.Single(e => e.Key == "Player play duration before quit").Value["Duration"]);
        }

        [Fact]
        public void GamepadPointerClicksTheButtonUnderItAndDragsTheSlider()
        {
            OpenMenu();
            Transform pointer = UnityEngine.Object.FindObjectOfType<PointerScript>().transform;

            // Down to the Setting button, and Action1
            Steer(pointer, InputControlType.LeftStickDown, () => pointer.position.y <= Active("Setting").transform.position.y);
            Press(InputControlType.Action1);
            SettingScript settings = World.Find<SettingScript>("Settings");
            Assert.True(settings.lookSpeedSlider.IsActive());

            // Up to the look speed's slider, then held and pushed right for a second
            Steer(pointer, InputControlType.LeftStickUp, () => pointer.position.y >= settings.lookSpeedSlider.transform.position.y);
            // Holding Action1 while pushing right drags the slider. Over a second the value goes
            // from the first run's 2 to 3, checked to one decimal place.
            Gamepad.Set(InputControlType.Action1, 1f);
            Gamepad.Set(InputControlType.LeftStickRight, 1f);
            EngineHost.Run(1f);
            Gamepad.Set(InputControlType.LeftStickRight, 0f);
            Gamepad.Set(InputControlType.Action1, 0f);
            EngineHost.Frame();

            Assert.Equal(3f, settings.lookSpeedSlider.value, 1);
            // The dragged value is stored to PlayerPrefs with no Apply press.
            Assert.Equal(settings.lookSpeedSlider.value, PlayerPrefs.GetFloat(GeneralKeyName.MouseSpeed.ToString()));

            // Let go off the slider, over nothing: held and pushed right again there, it stays
            float dragged = settings.lookSpeedSlider.value;
            Gamepad.Set(InputControlType.Action1, 1f);
            Gamepad.Set(InputControlType.LeftStickRight, 1f);
            EngineHost.Run(0.5f);
            Gamepad.Set(InputControlType.LeftStickRight, 0f);
            Gamepad.Set(InputControlType.Action1, 0f);
            Assert.Equal(dragged, settings.lookSpeedSlider.value);
        }

        [Fact]
        public void GamepadPointerOnTheGreyedContinueLoadsTheLevelWithNoSave()
        {
            OpenMenu();
            Transform pointer = UnityEngine.Object.FindObjectOfType<PointerScript>().transform;
            // Active matches by name among active buttons, so it finds Continue even while
            // Continue is not interactable.
            Button greyed = Active("Continue");
            Assert.False(greyed.interactable);

            // Action1 clicks the button under the pointer, greyed or not: the level spreads all its dolls and loads
            Steer(pointer, InputControlType.LeftStickDown, () => pointer.position.y <= greyed.transform.position.y);
            Press(InputControlType.Action1);
            // The level gets up to 15 seconds to load here, since it has no save to start from.
            Assert.True(EngineHost.RunUntil(() => MainGameplayScriptedSetting.instance != null, 15f));
        }
        #endregion

        #region The Night
        [Fact]
        public void GamepadStartPausesTheNightAndThePointerClicksResume()
        {
            SystemTests.LoadLevel();
            UIScript ui = UIScript.instance;
            Press(InputControlType.Start);
            Assert.True(ui.inGameMenu.activeSelf);
            // Start opens the in-game menu and pauses by setting the time scale to 0.
            Assert.Equal(0f, Time.timeScale);

            // The time scale is 0: the pointer still moves, up to Resume
            Transform pointer = ui.inGameMenu.GetComponentInChildren<PointerScript>().transform;
            // The pointer is looked up under the in-game menu and still moves while the time scale
            // is 0.
            Steer(pointer, InputControlType.LeftStickUp, () => pointer.position.y >= Active("Resume").transform.position.y);
            Press(InputControlType.Action1);

            Assert.False(ui.inGameMenu.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void GamepadPointerDragsTheLookSpeedSliderInThePauseMenu()
        {
            SystemTests.LoadLevel();
            Press(InputControlType.Start);
            Transform pointer = UIScript.instance.inGameMenu.GetComponentInChildren<PointerScript>().transform;
            Steer(pointer, InputControlType.LeftStickUp, () => pointer.position.y >= Active("Setting").transform.position.y);
            Press(InputControlType.Action1);
            // In the pause menu the settings object is named "Overall Setting", not "Settings" as
            // in the main menu.
            Slider slider = World.Find<SettingScript>("Overall Setting").lookSpeedSlider;
            float before = slider.value;

            // The time scale is 0: held and pushed right for a second, the slider still moves
            Steer(pointer, InputControlType.LeftStickUp, () => pointer.position.y >= slider.transform.position.y);
            Gamepad.Set(InputControlType.Action1, 1f);
            Gamepad.Set(InputControlType.LeftStickRight, 1f);
            EngineHost.Run(1f);
            Gamepad.Set(InputControlType.LeftStickRight, 0f);
            Gamepad.Set(InputControlType.Action1, 0f);

            Assert.Equal(0f, Time.timeScale);
            // Even with time paused, one second of drag adds 1 to the slider, checked to one
            // decimal place. The time scale stays 0 throughout.
            Assert.Equal(before + 1f, slider.value, 1);

            // Let go off the slider, over the menu's backdrop: held and pushed right again there, it stays
            EngineHost.Frame();
            float dragged = slider.value;
            Gamepad.Set(InputControlType.Action1, 1f);
            Gamepad.Set(InputControlType.LeftStickRight, 1f);
            EngineHost.Run(0.5f);
            Gamepad.Set(InputControlType.LeftStickRight, 0f);
            Gamepad.Set(InputControlType.Action1, 0f);
            Assert.Equal(dragged, slider.value);
        }

        [Fact]
        public void SubtitlesSetOffInTheMenuLeaveTheNightsSubtitleSystemDisabled()
        {
            OpenMenu();
            // Dropdown index 1 turns subtitles off. The change carries into the level without
            // pressing Apply.
            OpenSettings().subtitleDropdown.value = 1;
            World.Load(GameScenes.Level[0]);

            Assert.False(NORMELORSubtitleSystem.subSystem.enabled);
        }

        [Fact]
        public void SubtitlesSetOffInTheMenuAreTurnedBackOnFromThePauseMenu()
        {
            OpenMenu();
            OpenSettings().subtitleDropdown.value = 1;
            World.Load(GameScenes.Level[0]);

            // The pause menu's settings: subtitles on, Apply, and back to the night, whose opening call shows its lines
            World.Press(KeyCode.Escape);
            Assert.True(Active("Setting").Press());
            EngineHost.Frame();
            // Index 0 turns subtitles back on, and Apply stores it. The second Escape closes the
            // pause menu.
            World.Find<SettingScript>("Overall Setting").subtitleDropdown.value = 0;
            Assert.True(Active("Apply").Press());
            World.Press(KeyCode.Escape);

            Assert.True(NORMELORSubtitleSystem.subSystem.enabled);
            // The opening call's subtitle must become non-empty within 5 seconds.
            Assert.True(EngineHost.RunUntil(() => NORMELORSubtitleSystem.subSystem.subtitleText.text != "", 5f));
        }

        [Fact]
        public void PhoneNoteButtonLosesItsUnlockMarkWhenPlayed()
        {
            // Memory mode opens once the night's opening is over; a jade picked up records its note
            World.Reset();
            World.StartNight("Nightmare");
            GameObject jade = JadeManager.jadeManager.GetComponentInChildren<JadePickUp>().gameObject;
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            jade.transform.position = eyes.position + eyes.forward;
            // One frame lets the moved jade take its new position before the click.
            EngineHost.Frame();
            World.Press(KeyCode.Mouse0);
            PhoneMemoryButtonData note = World.Find<PhoneMemoryButtonData>("jade Note");
            Assert.True(EngineHost.RunUntil(() => note.gameObject.activeSelf, 10f));
            World.Press(KeyCode.Alpha3);
            Text label = note.playButton.GetComponentInChildren<Text>();
            // An unplayed note's label ends in "(Unlock)". Playing it leaves only the name and its
            // trailing space.
            Assert.Equal("jade (Unlock)", label.text);

            Assert.True(note.playButton.GetComponent<Button>().Press());
            Assert.Equal("jade ", label.text);
        }

        [Fact]
        public void CheatModeF11FliesAFreeCameraWithTimePausedAndTheKeypadSpawnsSpirits()
        {
            SystemTests.LoadLevel();
            CheatModeBehaviour cheat = UnityEngine.Object.FindObjectOfType<CheatModeBehaviour>();
            Vector3 eyes = Camera.main.transform.position;

            World.Press(KeyCode.F11);
            Assert.True(cheat.cheatModeCamera.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            // The free camera starts exactly at the player's eyes, and time is paused while it is
            // up.
            Assert.Equal(eyes, cheat.cheatModeCamera.transform.position);
            Input.SetKey(KeyCode.Keypad8, true);
            EngineHost.Run(1f);
            Input.SetKey(KeyCode.Keypad8, false);
            // Holding keypad 8 for a second must move the camera more than one unit along +z, even
            // with the time scale at 0.
            Assert.True(cheat.cheatModeCamera.transform.position.z > eyes.z + 1f);

            World.Press(KeyCode.F11);
            Assert.False(cheat.cheatModeCamera.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            World.Press(KeyCode.Keypad1);
            // Keypad 1 activates the awakening pool with at least one active spirit. Keypad 7
            // activates the demon pool.
            Assert.True(cheat.awakeningPool.gameObject.activeSelf);
            Assert.Contains(cheat.awakeningPool.GetComponentsInChildren<AwakeningSpiritBehaviour>(), s => s.gameObject.activeInHierarchy);
            World.Press(KeyCode.Keypad7);
            Assert.True(cheat.demonPool.gameObject.activeSelf);
        }

        [Fact]
        public void EscapeIntoTheSafeHouseShowsTheStoryAndCreditsInTheSteamLanguageThenTheMenu()
        {
            WithLanguage("schinese", () =>
            {
                World.Reset();
                // The hour-8 spirits placed as in the night's escape test, where none catches the player first
                UnityEngine.Random.InitState(9);
                World.ContinueAtTheLastHour();
                GameManager gm = GameManager.GMSelf;
                // The sister saved: the portal opens; the player walks into it, and the game ends won, with no
                // checkpoint left to continue
                World.SaveTheSister();
                Assert.True(EngineHost.RunUntil(() => gm.sisterSavedObject.activeSelf, 10f));
                // A checkpoint exists before the portal (oldFile true). Entering the portal clears
                // it, so Continue has nothing to load afterwards.
                Assert.True(Saver.Load<GameSetting>("GameSettingFile").oldFile);
                GameManager.playerObject.transform.position = gm.teleport_Gameobject.transform.position;
                EndGameLocalizer ending = null;
                Assert.True(EngineHost.RunUntil(() => (ending = UnityEngine.Object.FindObjectOfType<EndGameLocalizer>()) != null, 1f));
                Assert.False(Saver.Load<GameSetting>("GameSettingFile").oldFile);
                // GetAchievement returns whether the lookup succeeded and reports the
                // achievement's state through the out argument. Both must be true.
                Assert.True(Steamworks.SteamUserStats.GetAchievement(SteamAchivementScript.Achievement.Game_Win.ToString(), out bool won) && won);

                Assert.Equal("Story SC 0", ending.story_Text1.text);
                Assert.True(ending.story_Text1.IsActive());
                // The texts advance one per StorySeconds. After five intervals plus 0.1 seconds
                // the sixth text (index 5) shows, and the fifth is hidden.
                EngineHost.Run(EndingBuilder.StorySeconds * 5f + 0.1f);
                Assert.Equal("Story SC 5", ending.story_Text6.text);
                Assert.True(ending.story_Text6.IsActive());
                Assert.False(ending.story_Text5.IsActive());
                // One more interval replaces the story with the credits text.
                EngineHost.Run(EndingBuilder.StorySeconds);
                Assert.Equal("Credits SC\nThanks SC", ending.credit_text.text);
                Assert.True(ending.credit_text.IsActive());

                // The menu must return within the credit time plus 0.1 seconds.
                Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuScript>() != null, EndingBuilder.CreditSeconds + 0.1f));
            });
        }
        #endregion

        #region Prequel End
        [Fact]
        public void PrequelEndPlaysTheCutsceneInTheSteamLanguageThenOffersTheWayBackToTheMenu()
        {
            WithLanguage("schinese", () =>
            {
                OpenMenu();
                World.Load(GameScenes.PrequalEnd);
                CutsceneScript cutscene = UnityEngine.Object.FindObjectOfType<CutsceneScript>();
                // The loading text and the cutscene follow the STEAM_LANGUAGE set by WithLanguage.
                // All candles start unlit.
                Assert.Equal("UI Text SC 8", World.Find<Text>("Loading Text").text);
                Assert.DoesNotContain(cutscene.candleBehaviours, c => c.IsFireOn());

                // After 7 seconds, the second chalk clip, the pouring and match sounds, lit
                // candles and the first dialog with its subtitle are expected. The Main Menu
                // button is not up yet.
                EngineHost.Run(7f);
                Assert.Equal(cutscene.chalkDrawing_2, cutscene.drawingAudioSource.lastPlayed);
                Assert.NotNull(cutscene.pouringLiquidAudioSource.lastPlayed);
                Assert.NotNull(cutscene.matcheAudioSource.lastPlayed);
                Assert.All(cutscene.candleBehaviours, c => Assert.True(c.IsFireOn()));
                Assert.True(cutscene.dialog1AudioSource.isPlaying);
                Assert.Equal("SC cutscene 0", NORMELORSubtitleSystem.subSystem.subtitleText.text);
                Assert.Null(Active("Main Menu"));

                // The remaining wait is the scene length minus the 7 seconds already run, plus 0.1
                // seconds. Once the button appears, fog end distance must be 10.
                Assert.True(EngineHost.RunUntil(() => Active("Main Menu") != null, PrequelEndScene.Length - 7f + 0.1f));
                Assert.Equal(10f, RenderSettings.fogEndDistance);
                Assert.True(Active("Main Menu").Press());
                EngineHost.Frame();
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenuScript>());
            });
        }
        #endregion

        #region Helpers
        // The menu of a player who has finished the prequel, on a first run
        static void OpenMenu()
        {
            World.Reset();
            PlayerPrefs.SetInt("PrequalDone", 1);
            World.Load(GameScenes.MainMenu);
        }

        /// <summary>Opens the menu's settings panel with its Setting button.</summary>
        static SettingScript OpenSettings()
        {
            // One frame after pressing Setting lets the panel activate. The look-speed slider
            // being active is taken as proof that it opened.
            Assert.True(Active("Setting").Press());
            EngineHost.Frame();
            SettingScript settings = World.Find<SettingScript>("Settings");
            Assert.True(settings.lookSpeedSlider.IsActive());
            return settings;
        }

        // The button of that name on screen, if any
        static Button Active(string name)
        {
            // FindObjectsOfType returns only active objects, so a hidden button yields null. The
            // Main Menu check in the prequel test relies on that.
            return UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        }

        // Holds the stick that way until the pointer is there
        static void Steer(Transform pointer, InputControlType direction, Func<bool> there)
        {
            // RunUntil fails the test if the pointer is not there within 5 seconds. On success the
            // stick is released, so later steps start from rest.
            Gamepad.Set(direction, 1f);
            Assert.True(EngineHost.RunUntil(there, 5f));
            Gamepad.Set(direction, 0f);
        }

        // Presses and releases a gamepad button, a frame each
        static void Press(InputControlType button)
        {
            // The button is held for one frame and released on the next, so each frame sees one
            // state.
            Gamepad.Set(button, 1f);
            EngineHost.Frame();
            Gamepad.Set(button, 0f);
            EngineHost.Frame();
        }

        static void WithLanguage(string steamLanguage, Action test)
        {
            // The old value may be null. Restoring null in the finally block removes the variable
            // again, even when the test throws.
            string before = Environment.GetEnvironmentVariable("STEAM_LANGUAGE");
            try
            {
                Environment.SetEnvironmentVariable("STEAM_LANGUAGE", steamLanguage);
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("STEAM_LANGUAGE", before);
            }
        }
        #endregion
    }
}
