// "RoomDemo", the prequel's demo level: the game manager in demo mode, the level's player, the managers the demo
// reads, and the demo story manager with its guide texts and call subtitles; the story's triggers and objects are
// in DemoStory.cs.
// "Prequal End Loading Scene", where the demo's end leads: the demo-end script and the way back to the menu.
using Example.Scenes.Level;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>
    /// Build fills in "RoomDemo" in dependency order and then hands the story manager and game
    /// manager to DemoStory.Build; BuildPrequalEnd only forwards to PrequelEndScene.
    /// </summary>
    public static class DemoScene
    {
        /// <summary>
        /// DemoStory.Build runs last because it reads story.demoSoundBank for its calls and
        /// story.guideText's parent for the tutorial text, and both are set below.
        /// </summary>
        public static void Build()
        {
            Level.Level level = new Level.Level();
            ManagersBuilder.BuildGameManager(level);
            GameManager gm = level.gameManager;
            gm.demoGame = true;
            gm.sisterSavedObject = SceneKit.New("Sister Saved", gm.transform, false);
            PlayerBuilder.Build(level);

            Transform canvas = SceneKit.New("Demo UI").transform;
            NORMELORSubtitleSystem subtitles = SceneKit.Add<NORMELORSubtitleSystem>("Subtitle System", canvas);
            subtitles.subtitleText = SceneKit.Add<Text>("Subtitle", subtitles.transform);
            // The UI the player's catch and release show the push-to-escape guide through, and its pause menu
            UIScript ui = SceneKit.Add<UIScript>("UI", canvas, false);
            ui.selectAudioSource = LevelKit.Sound("Select Sound", ui.transform, 0.2f);
            ui.selectedAudioSource = LevelKit.Sound("Selected Sound", ui.transform, 0.2f);
            UnityEngine.EventSystems.EventSystem eventSystem = SceneKit.Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
            // The event system needs an input module before it can pass pointer and key input on
            // to the UI's selectables.
            eventSystem.gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            // The field is named by a string here, so renaming that UIScript field means changing
            // this string as well.
            LevelKit.Set(ui, "eventSystem", eventSystem);
            GameObject pushToEscape = LevelKit.Label("Push To Escape", ui.transform, "Push to escape").gameObject;
            pushToEscape.SetActive(false);
            LevelKit.Set(ui, "pushToEscapeText_UI", pushToEscape);
            // The in-game menu starts inactive, and only the pause page of its three pages is
            // active within it.
            ui.inGameMenu = SceneKit.New("In Game Menu", ui.transform, false);
            LevelKit.Set(ui, "Pause_PauseMenu", SceneKit.New("Pause Menu", ui.inGameMenu.transform));
            LevelKit.Set(ui, "Pause_GraphicSetting", SceneKit.New("Graphic Setting", ui.inGameMenu.transform, false));
            LevelKit.Set(ui, "Pause_OverallSetting", SceneKit.New("Overall Setting", ui.inGameMenu.transform, false));
            // The UI is activated only after every field above is set, so its Unity startup
            // callbacks find them filled.
            ui.gameObject.SetActive(true);
            SpiritChasingSoundEventScript chase = SceneKit.Add<SpiritChasingSoundEventScript>("Spirit Chasing Sound");
            chase.gameObject.AddComponent<AudioSource>().clip = SceneKit.Clip("Chasing Music", 30f);
            chase.spiritChasingMixerSnapshot = LevelKit.Snapshots("Spirit Chasing", "Idle", "Chase");
            // The mixer is read from the first snapshot returned, so that list must not be empty.
            chase.spiritChasingAudioMixer = chase.spiritChasingMixerSnapshot[0].audioMixer;

            DemoStoryManager story = SceneKit.Add<DemoStoryManager>("Demo Story Manager");
            // The bank holds 17 clips of 6 seconds each, and DemoStory's calls pick from them by
            // index (0 for trigger 1, 2 for trigger 3).
            story.demoSoundBank = LevelKit.Bank("Demo Call", 17, 6f);
            // The Chinese guide and subtitle files are not here: the English ones stand in for them
            story.stringGuideTextList_EN = story.stringGuideTextList_SC = story.stringGuideTextList_TC = Guide();
            story.subtitleContent_EN = story.subtitleContent_SC = story.subtitleContent_TC = Subtitles();
            story.guideText = SceneKit.Add<Text>("Guide Text", canvas);
            // These ids index the list built by Subtitles(): 2 is "Hello? Are you inside yet?" and
            // 4 is "Now you need something to draw with."
            story.call2SubID = 2;
            story.trigger4SubID = 4;
            story.call2ID = 1;

            DemoStory.Build(story, gm);
        }

        public static void BuildPrequalEnd()
        {
            PrequelEndScene.Build();
        }

        /// <summary>
        /// ChangeGuideText picks these lines by position from 0 to 7; DemoStory uses 0 to 4, so
        /// index 4 ("Listen to her.") appears once the chairs are clear.
        /// </summary>
        static StringListScriptableObject Guide()
        {
            StringListScriptableObject guide = LevelKit.Data<StringListScriptableObject>("Demo Guide Text EN");
            guide.stringTextList.AddRange(new[]
            {
                "Get inside the house.",
                "Go to the room at the end of the hall.",
                "Answer the phone.",
                "Move the chairs away from the drawing on the floor.",
                "Listen to her.",
                "The chairs are off. Now to look for something to draw with.",
                "I have to find this 'tainted object'. What could it be?",
                "Get out. Now."
            });
            return guide;
        }

        // The lines of the calls, from the id each call starts at to the end of its dialog
        static SubtitlesContent Subtitles()
        {
            // As an example, trigger5SubID 6 starts at "Good, the circle is closed", which is not
            // an end, and runs through index 7, which is one.
            SubtitlesContent content = LevelKit.Data<SubtitlesContent>("Demo Subtitles EN");
            Line(content, "Hey, it's me. You're at the house? Good.", false);
            Line(content, "Go in. The room at the end of the hall, that's where she did it.", true);
            Line(content, "Hello? Are you inside yet? Don't make me wait out here alone.", true);
            Line(content, "That's the room. The chairs are still in the circle, move them.", true);
            Line(content, "Now you need something to draw with.", false);
            Line(content, "Chalk, charcoal, anything. The circle has to be closed.", true);
            Line(content, "Good, the circle is closed. Now the tainted object, the thing that keeps her here.", false);
            Line(content, "Put it in the circle. It has to burn.", true);
            Line(content, "Did you hear that? She knows what you're doing. Don't stop.", true);
            Line(content, "It's done. Go out the back, the door at the end of the hall.", true);
            Line(content, "Wait. Something's wrong with that door. Stay where you are.", true);
            Line(content, "Why did you go back in there? She's coming. Get out, now!", true);
            Line(content, "She's behind the door. Run. Get out now!", true);
            return content;
        }

        static void Line(SubtitlesContent content, string text, bool endOfDialog)
        {
            // Each line lasts 3 seconds, and the 13 lines take ids 0 to 12, which is the range the
            // story's SubIDs index (clip16BSubID is 12).
            content.subtitles.Add(new SubtitlesContent.SubtitleLine { text = text, duration = 3f, endOfDialog = endOfDialog });
        }
    }
}
