// The main menu's jobs, through MainMenuScript in the scene the host builds.
using Example.Scenes;
using SaveGameFree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainMenuTests
    {
        /// <summary>
        /// Sets the prequel flag before loading, because the menu reads it when it builds (see the
        /// button-group test below). Returns the scene's menu script.
        /// </summary>
        static MainMenuScript OpenMenu(bool prequalDone = true)
        {
            World.Reset();
            PlayerPrefs.SetInt("PrequalDone", prequalDone ? 1 : 0);
            World.Load(GameScenes.MainMenu);
            return Object.FindObjectOfType<MainMenuScript>();
        }

        [Fact]
        public void ContinueIsGreyedUntilASavedGameExists()
        {
            MainMenuScript menu = OpenMenu();
            Assert.False(menu.continueGameButton.interactable);

            // A save whose oldFile flag is true is what unlocks Continue. The menu is loaded again
            // and looked up afresh, since the old reference belongs to the scene built before the
            // save.
            Saver.Save(new GameSetting { oldFile = true }, "GameSettingFile");
            World.Load(GameScenes.MainMenu);
            menu = Object.FindObjectOfType<MainMenuScript>();
            Assert.True(menu.continueGameButton.interactable);
        }

        [Theory]
        [InlineData("Easy", 120f)]
        public void NewGameStoresDifficultyAndLoadsTheLevelThroughTheCallback(string button, float secondsToMinute)
        {
            MainMenuScript menu = OpenMenu();
            // The loading source and clip are captured before the press, because the menu is
            // destroyed once the level loads.
            AudioSource loadingAudio = menu.loading_AudioSource;
            AudioClip endClip = menu.loading_EndClip;

            // Pressing Easy stores 120 seconds per game minute and the New game mode at once,
            // before any frame runs.
            Assert.True(World.Find<Button>(button).Press());
            Assert.Equal(secondsToMinute, PlayerPrefs.GetFloat("secondsToMinute"));
            Assert.Equal((int)MainMenuScript.GameMode.New, PlayerPrefs.GetInt("GameMode"));

            // The end clip becoming the last one played marks the end of the loading sequence.
            // Only after that does the level replace the menu.
            Assert.True(EngineHost.RunUntil(() => loadingAudio.lastPlayed == endClip, 5f));
            EngineHost.Run(0.1f);
            Assert.Null(Object.FindObjectOfType<MainMenuScript>());
            // The level's house, queued behind the level, loads once the level is active
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("House") != null, 1f));
        }

        [Fact]
        public void ContinueStoresTheContinueMode()
        {
            OpenMenu();
            Saver.Save(new GameSetting { oldFile = true }, "GameSettingFile");
            World.Load(GameScenes.MainMenu);

            Assert.True(World.Find<Button>("Continue").Press());
            Assert.Equal((int)MainMenuScript.GameMode.Continue, PlayerPrefs.GetInt("GameMode"));
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(2, 2)]
        public void DemoSetsItsStateAndLoadsTheDemoAfterTheLoadingClips(int stateBefore, int stateAfter)
        {
            World.Reset();
            PlayerPrefs.SetInt("demoGameState", stateBefore);
            bool demoBuilt = false;
            // Registers a demo-scene builder that only sets a flag, so the test can see when the
            // demo loads without building it.
            EngineHost.RegisterScene(GameScenes.Demo, () => demoBuilt = true);
            World.Load(GameScenes.MainMenu);
            MainMenuScript menu = Object.FindObjectOfType<MainMenuScript>();
            // The demo should load only after both loading clips have played, so their lengths are
            // added up.
            float clips = menu.loading_StartClip.length + menu.loading_EndClip.length;

            Assert.True(World.Find<Button>("Play Prequal").Press());
            // State 0 becomes 1, while state 2 is kept, per the inline data above.
            Assert.Equal(stateAfter, PlayerPrefs.GetInt("demoGameState"));

            // Running to 0.2 seconds before the clips end must leave the demo unbuilt. It must
            // then be built within the next second.
            EngineHost.Run(clips - 0.2f);
            Assert.False(demoBuilt);
            Assert.True(EngineHost.RunUntil(() => demoBuilt, 1f));
        }

        [Fact]
        public void OnlyThePrequelGroupShowsUntilThePrequelIsDone()
        {
            MainMenuScript menu = OpenMenu(prequalDone: false);
            // Without the prequel done, only the prequel group shows. With it done, the groups
            // swap.
            Assert.True(menu.prequalOnlyButtonGroup.activeSelf);
            Assert.False(menu.prequalWithAcutalGameButtonGroup.activeSelf);

            menu = OpenMenu(prequalDone: true);
            Assert.False(menu.prequalOnlyButtonGroup.activeSelf);
            Assert.True(menu.prequalWithAcutalGameButtonGroup.activeSelf);
        }

        [Fact]
        public void QuitEndsTheLoop()
        {
            OpenMenu();
            Assert.True(World.Find<Button>("Quit").Press());
            // Quit only sets the host's quit request. The test checks that flag, not a process
            // exit.
            Assert.True(EngineHost.QuitRequested);
        }

        [Theory]
        [InlineData(1, "After Intro Camera")]
        public void MenuEnvironmentPicksItsCameraFromTheDemoState(int demoState, string camera)
        {
            World.Reset();
            PlayerPrefs.SetInt("demoGameState", demoState);
            World.Load(GameScenes.MainMenu);
            // Demo state 1 makes the menu pick the camera named "After Intro Camera" as the main
            // camera.
            Assert.Equal(camera, Camera.main.name);
        }
    }
}
