// The systems around the night: settings, the pause menu, dialogue with subtitles, the spirit book's hints, Chinese
// localisation, Steam achievements and analytics.
using System;
using System.Collections.Generic;
using System.Linq;
using Example.Scenes;
using SaveGameFree;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test here begins from World.Reset, either directly or through LoadLevel, then drives
    /// the game only through World presses, EngineHost frames and the game's own public fields, and
    /// checks the outcome on PlayerPrefs, engine settings, UI objects, Steam achievements or
    /// recorded analytics.
    /// </summary>
    public class SystemTests
    {
        #region Settings
        [Fact]
        public void SettingsLookSpeedAndSubtitlesOffAreAppliedToTheNight()
        {
            LoadLevel();
            // Escape opens the pause menu; OpenSettings needs it open, because the Setting button
            // lives on that menu.
            World.Press(KeyCode.Escape);

            // The pause menu's settings panel, opened by its Setting button; Apply applies the choices
            SettingScript settings = OpenSettings();
            // Look speed 5 and subtitle choice 1 are written straight to the controls; none of
            // them reaches the game until Apply is pressed.
            settings.lookSpeedSlider.value = 5f;
            settings.subtitleDropdown.value = 1;
            Assert.True(World.Find<Button>("Apply").Press());
            // Escape again leaves the menu, and, as the pause test shows, sets the time scale back
            // to 1, so the dialog below can play.
            World.Press(KeyCode.Escape);

            // The PlayerPrefs keys are the enum members' names through ToString, so renaming a
            // member changes the key the setting is stored under.
            Assert.Equal(5f, PlayerPrefs.GetFloat(GeneralKeyName.MouseSpeed.ToString()));
            Assert.Equal(1, PlayerPrefs.GetInt(GeneralKeyName.Subtitle.ToString()));
            Assert.Equal(5f, GameManager.fpsController.mouseLook.XSensitivity);
            Assert.Equal(5f, GameManager.fpsController.mouseLook.YSensitivity);
            // Subtitle choice 1 shows up as the whole subtitle system component turned off, not
            // just as hidden text.
            Assert.False(NORMELORSubtitleSystem.subSystem.enabled);

            // A dialog is heard, its lines are not shown
            DialogTrigger(2, 0);
            Assert.True(EngineHost.RunUntil(() => DialogSystemScript.instance.dialogAudioSource.isPlaying, 1f));
            // The clip plays while the text stays empty, which is what proves the choice took
            // effect.
            Assert.Equal("", NORMELORSubtitleSystem.subSystem.subtitleText.text);
        }

        [Theory]
        [InlineData(2, 1)]
        public void OverallSettingPicksTheQualityLevelFromBestToLowest(int choice, int qualityLevel)
        {
            LoadLevel();
            // The stored value is first seeded with a different one, so the check after the change
            // proves the dropdown wrote it: for choice 2 it starts at (2 + 1) % 4 = 3.
            PlayerPrefs.SetInt(QualityKeyName.Overall.ToString(), (choice + 1) % 4);
            World.Press(KeyCode.Escape);
            SettingScript settings = OpenSettings();

            // No Apply press and no frame come between this change and the checks, so the
            // dropdown's change handler must store the value and set the quality level at once.
            settings.OverallSetting.value = choice;

            Assert.Equal(choice, PlayerPrefs.GetInt(QualityKeyName.Overall.ToString()));
            // Choice 2 lands on quality level 1 in this project's list.
            Assert.Equal(qualityLevel, QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void MotionBlurAndVolumetricLightTurnedOffAndOnAgainComeBackOnApply()
        {
            LoadLevel();
            World.Press(KeyCode.Escape);
            SettingScript settings = OpenSettings();
            // The first camera in the list is taken as the view that carries the motion blur and
            // volumetric image effects.
            GameObject view = GameManager.GMSelf.allCameraList[0];
            AmplifyMotionObject phone = UnityEngine.Object.FindObjectOfType<AmplifyMotionObject>();

            // Off and applied: the camera's motion blur, the phone's and the volumetrics' opaque pass are off
            settings.motionBlurDropdown.value = 1;
            // Motion blur index 1 and volumetric index 3 mean off; below, indices 0 and 1 mean on.
            settings.volumetricLightDropdown.value = 3;
            // Press returns whether the button was found and pressed, so each Apply is checked
            // before its effects are.
            Assert.True(World.Find<Button>("Apply").Press());
            Assert.False(view.GetComponent<AmplifyMotionEffect>().enabled);
            Assert.False(phone.enabled);
            Assert.False(view.GetComponent<HxVolumetricImageEffectOpaque>().enabled);

            // On again and applied: each is back
            settings.motionBlurDropdown.value = 0;
            settings.volumetricLightDropdown.value = 1;
            Assert.True(World.Find<Button>("Apply").Press());
            Assert.True(view.GetComponent<AmplifyMotionEffect>().enabled);
            Assert.True(phone.enabled);
            Assert.True(view.GetComponent<HxVolumetricImageEffectOpaque>().enabled);
        }
        #endregion

        #region Pause Menu
        [Fact]
        public void EscapePausesTheNightEscapeResumesItAndExitLeavesForTheMenu()
        {
            World.Reset();
            World.StartNight("Nightmare");
            UIScript ui = UIScript.instance;
            GameSetting setting = GameManager.GMSelf.gameSetting;

            World.Press(KeyCode.Escape);
            float pausedAt = setting.GetTotalDuration();
            // Two in-game minutes of real time run while paused; the total duration must not move
            // at all.
            EngineHost.Run(2f * setting.secondsToMinute);

            Assert.True(ui.inGameMenu.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            // Pausing sets four things together: the menu, a time scale of 0, a paused audio
            // listener and the GameManager flag.
            Assert.True(GameManager.PauseGame);
            Assert.Equal(pausedAt, setting.GetTotalDuration());

            World.Press(KeyCode.Escape);
            EngineHost.Run(2f * setting.secondsToMinute);

            Assert.False(ui.inGameMenu.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
            // After resuming, the same two minutes must advance the clock by at least one minute.
            Assert.True(setting.GetTotalDuration() >= pausedAt + 1f);

            // Paused again, the Resume button resumes it as Escape does
            World.Press(KeyCode.Escape);
            Assert.True(World.Find<Button>("Resume").Press());
            // Resume's result is checked after one frame, whereas Escape's is checked at once.
            EngineHost.Frame();
            Assert.False(ui.inGameMenu.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameManager.PauseGame);

            // Paused again with a false alarm's noise agent out, Exit leaves for the main menu unpaused, the pool
            // returning its agent as the level closes
            DirectorSystemScript.directorSystem.noiseAgentPool.Spawn(true);
            World.Press(KeyCode.Escape);
            Assert.True(ui.inGameMenu.activeSelf);
            Assert.True(World.Find<Button>("Exit").Press());
            EngineHost.Frame();

            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenuScript>());
            // GMSelf being null after the exit shows the level's GameManager is gone, while the
            // main menu's script exists; no errors may be logged while the pool gets its agent
            // back.
            Assert.Null(GameManager.GMSelf);
            Assert.Equal(0, EngineHost.ErrorCount);
        }
        #endregion

        #region Dialogue and Subtitles
        [Fact]
        public void DialogTriggerPlaysItsClipAndShowsItsLinesForTheirDurationsThenClears()
        {
            LoadLevel();
            DialogSystemScript dialogs = DialogSystemScript.instance;
            const int list = 2;
            // The subtitle content for a dialog list is found through
            // GetSubtitleIndexFromReference, not at the list's own index.
            SubtitlesContent content = NORMELORSubtitleSystem.subSystem.subtitlesContentData[dialogs.GetSubtitleIndexFromReference(list)];
            // After the sister's first call of the night's opening (2 s in), which would cut the dialog short
            Assert.True(EngineHost.RunUntil(() => dialogs.dialogAudioSource.isPlaying, 3f));
            // Waiting for the opening call to start, within 3 s, and then to end, within 5 s,
            // keeps it from cutting the triggered dialog short.
            Assert.True(EngineHost.RunUntil(() => !dialogs.dialogAudioSource.isPlaying, 5f));
            OnEnterPlayDialogScript trigger = DialogTrigger(list, 1);
            Text subtitle = NORMELORSubtitleSystem.subSystem.subtitleText;

            Assert.True(EngineHost.RunUntil(() => dialogs.dialogAudioSource.isPlaying, 1f));
            // The dialog index picks the clip from the list's sound bank: dialog 1 plays
            // soundToPlay[1].
            Assert.Same(dialogs.dialogSubtitleReferenceData[list].dialogSoundBank.soundToPlay[1], dialogs.dialogAudioSource.clip);
            // In list 2, dialog 0 has one line (index 0) and dialog 1 has two (indices 1 and 2),
            // so dialog 1 opens on subtitles[1].
            Assert.Equal(content.subtitles[1].text, subtitle.text);

            // The extra 0.1 s carries the run past the first line's end, so the second line is the
            // one showing.
            EngineHost.Run(content.subtitles[1].duration + 0.1f);
            Assert.Equal(content.subtitles[2].text, subtitle.text);

            EngineHost.Run(content.subtitles[2].duration);
            Assert.Equal("", subtitle.text);
            // After the last line the text clears and the trigger turns itself off, so walking
            // through it again plays nothing.
            Assert.False(trigger.gameObject.activeSelf);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        // The level's file of dialog list 2: a line for each even dialog, two for each odd one, 8 dialogs
        [Theory]
        [InlineData(2, 3)]
        [InlineData(8, -1)]
        public void DialogSubtitlesStartAfterTheLinesMarkedAsTheEndOfEarlierDialogs(int dialog, int firstLine)
        {
            LoadLevel();

            // Dialogs 0 and 1 use one line and two lines, so dialog 2 starts at 1 + 2 = 3; dialog
            // 8 lies past the list's 8 dialogs (0 to 7), and the method returns -1.
            Assert.Equal(firstLine, DialogSystemScript.instance.GetSubtitleStartIndex(2, dialog));
        }
        #endregion

        #region Hints
        [Fact]
        public void SpiritFirstSeenOpensItsPageOfTheSpiritBookUntilFire1AndOnlyOnce()
        {
            LoadLevel();
            HintSystemScript hints = HintSystemScript.instance;
            Transform view = GameManager.playerBehaviourScript.mainCameraObject.transform;
            // The phone camera is raised, as the spirit has to be seen through it.
            GameManager.playerBehaviourScript.phoneCamera.SetActive(true);

            // An awakening spirit, which its pool has the hints watch for, standing screaming in front of the player (out of the glow of a candle lit at random)
            AwakeningSpiritPoolScript pool = GameManager.GMSelf.pool_awakening.GetComponent<AwakeningSpiritPoolScript>();
            pool.gameObject.SetActive(true);
            pool.Spawn(false);
            Transform spirit = pool.GetComponentInChildren<AwakeningSpiritBehaviour>().transform;
            // The spirit stands 3 units along the view, lowered by the camera's height, which puts
            // it at floor level when the view is level.
            spirit.position = view.position + view.forward * 3f - Vector3.up * view.position.y;

            Assert.True(EngineHost.RunUntil(() => hints.hintPanel.activeSelf, 5f));
            // The awakening spirit's page is entry 3 of the book details list.
            Assert.Equal(hints.bookDetailsStringFile.stringTextList[3], World.Find<TMPro.TextMeshProUGUI>("Book Details").text);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(GameManager.PauseGame);
            Assert.True(Achieved("Spirit_Awakening"));
            EngineHost.Run(1f);
            // A second later the book is still open: it stays until the Mouse0 press below, not
            // for a set time.
            Assert.True(hints.hintPanel.activeSelf);

            World.Press(KeyCode.Mouse0);
            Assert.False(hints.hintPanel.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameManager.PauseGame);

            // Another one seen: the book stays closed
            pool.Spawn(false);
            foreach (AwakeningSpiritBehaviour other in pool.GetComponentsInChildren<AwakeningSpiritBehaviour>())
            {
                other.transform.position = spirit.position;
            }
            EngineHost.Run(4f);
            Assert.False(hints.hintPanel.activeSelf);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void SpiritStillWatchedForAfterOtherWatchesEndOpensItsPage()
        {
            LoadLevel();
            HintSystemScript hints = HintSystemScript.instance;
            Transform view = GameManager.playerBehaviourScript.mainCameraObject.transform;
            AwakeningSpiritPoolScript awakenings = GameManager.GMSelf.pool_awakening.GetComponent<AwakeningSpiritPoolScript>();
            PeekabooPoolScript peekers = GameManager.GMSelf.pool_peekaboo.GetComponent<PeekabooPoolScript>();
            awakenings.gameObject.SetActive(true);
            peekers.gameObject.SetActive(true);

            // With the phone camera away, the hints watch for a peeking spirit, then an awakening one; the peeking one's
            // task ends, another comes and its task ends too
            peekers.Spawn(false);
            awakenings.Spawn(false);
            // Pass 0 ends the first peeker's task; pass 1 spawns a second peeker and ends its
            // task, with a tenth of a second after each step so the hints can react.
            for (int peeker = 0; peeker < 2; peeker++)
            {
                if (peeker > 0)
                {
                    peekers.Spawn(false);
                    EngineHost.Run(0.1f);
                }
                peekers.GetComponentInChildren<PeekingSpiritBehaviour>().EndOfTask();
                EngineHost.Run(0.1f);
            }

            // The awakening one, standing in front of the player seen through the camera, still opens its page
            GameManager.playerBehaviourScript.phoneCamera.SetActive(true);
            Transform spirit = awakenings.GetComponentInChildren<AwakeningSpiritBehaviour>().transform;
            spirit.position = view.position + view.forward * 3f - Vector3.up * view.position.y;
            Assert.True(EngineHost.RunUntil(() => hints.hintPanel.activeSelf, 5f));
        }

        [Fact]
        public void JadeGuideShownSinceTheLastSaveShowsAgainAfterADeath()
        {
            LoadLevel();
            Text guide = HintSystemScript.instance.UI_GuideText;
            // The jade's guide is entry 9 of the guide list.
            string jadeGuide = HintSystemScript.instance.guideTextList.stringTextList[9];
            GameObject jade = JadeManager.jadeManager.GetComponentInChildren<JadePickUp>().gameObject;
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            // The jade is placed one unit in front of the eyes, where the Mouse0 press picks it
            // up.
            jade.transform.position = eyes.position + eyes.forward;
            World.Press(KeyCode.Mouse0);
            Assert.False(jade.activeSelf);
            Assert.Equal(jadeGuide, guide.text);

            // Dead and retried before any save: the jade back in its place, picked up again, shows its guide again
            GameManager.GMSelf.ActivePlayerPhoneAlarm();
            Assert.True(EngineHost.RunUntil(() => GameManager.GMSelf.defeatUI.activeSelf, 20f));
            Assert.True(World.Find<Button>("Retry").Press());
            EngineHost.Frame();
            Assert.True(jade.activeSelf);
            // After Retry the jade is back and its guide text is gone, so picking it up again must
            // show that guide a second time.
            Assert.NotEqual(jadeGuide, guide.text);
            jade.transform.position = eyes.position + eyes.forward;
            World.Press(KeyCode.Mouse0);
            Assert.False(jade.activeSelf);
            Assert.Equal(jadeGuide, guide.text);
        }
        #endregion

        #region Localisation
        // The level's placeholder texts: the Chinese ones are the English list's name and the language ("Guide Text SC")
        [Theory]
        [InlineData("schinese", "SC")]
        [InlineData("tchinese", "TC")]
        [InlineData("english", "EN")]
        public void SteamLanguagePicksTheMenuTextsGuidesAndSubtitles(string steamLanguage, string language)
        {
            // The previous STEAM_LANGUAGE is saved and restored in finally, so later tests keep
            // their language even if an assert here fails.
            string before = Environment.GetEnvironmentVariable("STEAM_LANGUAGE");
            try
            {
                Environment.SetEnvironmentVariable("STEAM_LANGUAGE", steamLanguage);
                // The variable is set before LoadLevel, whose main menu load starts Steam.
                LoadLevel();
                LocalizationManager localizer = World.Find<LocalizationManager>("Localization Manager");

                DialogTrigger(2, 0);
                Assert.True(EngineHost.RunUntil(() => NORMELORSubtitleSystem.subSystem.subtitleText.text != "", 1f));

                // All three languages, English included, give a subtitle of the language code
                // followed by " 2.0".
                Assert.Equal(language + " 2.0", NORMELORSubtitleSystem.subSystem.subtitleText.text);
                // Only English shows the real "Resume"; the Chinese languages show the placeholder
                // "UI Text SC 0" or "UI Text TC 0".
                Assert.Equal(language == "EN" ? "Resume" : "UI Text " + language + " 0", localizer.UI_Resume.text);
                Assert.Equal(language == "EN" ? "Guide Text" : "Guide Text " + language, HintSystemScript.instance.guideTextList.name);
                Assert.Equal(0, EngineHost.ErrorCount);
            }
            finally
            {
                Environment.SetEnvironmentVariable("STEAM_LANGUAGE", before);
            }
        }
        #endregion

        #region Achievements and Analytics
        [Fact]
        public void FirstDollDroppedUnlocksTheFirstHourAchievement()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // The achievement is checked as locked first, so the unlock below comes from the drop.
            Assert.False(Achieved("Hour_0"));

            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];
            NineSideGramBehaviour circle = UnityEngine.Object.FindObjectOfType<NineSideGramBehaviour>();
            // The first doll is dropped onto the first candle's collider, as the spirit pool test
            // does.
            doll.transform.position = circle.Candle[0].candleCollider.transform.position;

            Assert.True(EngineHost.RunUntil(() => Achieved("Hour_0"), 10f));
            // Only the first hour's achievement is unlocked, not the next one.
            Assert.False(Achieved("Hour_1"));
        }

        [Fact]
        public void DeathByTheOvertimeKillerRecordsTheHourAndTheKillerAndUnlocksGameLose()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // The hour is read before death, and the recorded "Hour Player Dead" must match it.
            float hour = GameManager.GMSelf.gameSetting.GetCurrentHour();

            // The hour is up: the phone's alarm, then the killer behind the player screams and kills (its clip's events)
            GameManager.GMSelf.ActivePlayerPhoneAlarm();
            Assert.True(EngineHost.RunUntil(() => GameManager.playerSS.playerDead, 20f));

            // Event values are stored as object, hence Convert.ToSingle before comparing with the
            // float hour.
            Assert.Equal(hour, Convert.ToSingle(Event("Dead Time")["Hour Player Dead"]));
            Assert.Equal("Over Time", Event("Spirit Kill")["Spirit kill player"]);
            Assert.True(Achieved("Game_Lose"));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void NewGameRecordsTheHourOfTheSavedGameItReplaces(bool savedGame)
        {
            World.Reset();
            // The same flag LoadLevel sets before it loads the menu.
            PlayerPrefs.SetInt("PrequalDone", 1);
            GameSetting saved = new GameSetting { oldFile = savedGame };
            saved.UpdateCurrentTime(4f, 30f);
            // The save is written before the menu loads, with its oldFile flag set per case and a
            // time of 4 and 30 given to UpdateCurrentTime.
            Saver.Save(saved, "GameSettingFile");
            World.Load(GameScenes.MainMenu);

            Assert.True(World.Find<Button>("Hard").Press());

            List<KeyValuePair<string, IDictionary<string, object>>> events = Analytics.Recorded.Where(e => e.Key == "Player Start New Game").ToList();
            // The new game is recorded only when the replaced save was marked as an old file; with
            // no such save, nothing is recorded.
            Assert.Equal(savedGame ? 1 : 0, events.Count);
            if (savedGame)
            {
                Assert.Equal(saved.GetCurrentHour(), Convert.ToSingle(events[0].Value["Hour that player restart"]));
            }
        }
        #endregion

        #region Helpers
        /// <summary>The level's two scenes loaded straight after the menu (which starts Steam), without the night's opening.</summary>
        internal static void LoadLevel()
        {
            World.Reset();
            PlayerPrefs.SetInt("PrequalDone", 1);
            World.Load(GameScenes.MainMenu);
            World.Load(GameScenes.Level[0]);
            // The second level scene is loaded additively; Unity finishes such a load on the next
            // frame, which the Frame call below gives it.
            SceneManager.LoadScene(GameScenes.Level[1], LoadSceneMode.Additive);
            EngineHost.Frame();
            // The achievement checks in the tests rely on a live Steam session from the menu.
            Assert.True(SteamManager.Initialized);
        }

        /// <summary>Opens the pause menu's settings panel with its Setting button, and lets its Start run.</summary>
        static SettingScript OpenSettings()
        {
            Assert.True(World.Find<Button>("Setting").Press());
            // One frame lets the panel's Start run before its controls are touched.
            EngineHost.Frame();
            // The panel is found by its object name "Overall Setting".
            SettingScript settings = World.Find<SettingScript>("Overall Setting");
            Assert.True(settings.gameObject.activeInHierarchy);
            return settings;
        }

        static bool Achieved(string name)
        {
            // The achieved flag is read through the out parameter; the call's return value is
            // ignored.
            Steamworks.SteamUserStats.GetAchievement(name, out bool achieved);
            return achieved;
        }

        static IDictionary<string, object> Event(string name)
        {
            // Last picks the latest recording of the name, and throws if none was recorded, which
            // fails the test.
            return Analytics.Recorded.Last(e => e.Key == name).Value;
        }

        /// <summary>Walks the player into the house's dialog trigger of this dialog.</summary>
        static OnEnterPlayDialogScript DialogTrigger(int list, int dialog)
        {
            // Single throws when no trigger, or more than one, matches the list and dialog, so
            // each pair must be unique in the loaded scenes.
            OnEnterPlayDialogScript trigger = EngineHost.AllComponents<OnEnterPlayDialogScript>().Single(t => t.dialogListIndex == list && t.dialogIndex == dialog);
            // The player walks along the south row to the trigger's x position.
            House.WalkIntoSouthRow(trigger.transform.position.x);
            return trigger;
        }
        #endregion
    }
}
