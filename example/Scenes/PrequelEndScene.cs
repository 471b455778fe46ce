// "Prequal End Loading Scene", where the demo's end leads: the loading text (its Chinese set by the localizer), the
// prequel's cutscene played by its Timeline (the circle drawn in chalk, the liquid poured, the match struck, the nine
// candles lit, the sister's first dialog with its subtitles, the fog closing in), then the thanks and the way back to
// the menu.
using Example.Scenes.Level;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class PrequelEndScene
    {
        // The cutscene's length: the way back to the menu shows at its end
        public const float Length = 10f;

        /// <summary>
        /// Every signal time below is in seconds from the clip's start.
        /// </summary>
        public static void Build()
        {
            SceneKit.Add<DemoEndGameScript>("Demo End");
            // The button back loads the menu through IconGuideScript; its object is off, so that its Start does not
            // hide again the cursor the demo-end script shows
            IconGuideScript guide = SceneKit.Add<IconGuideScript>("Back To Menu", null, false);
            Transform canvas = SceneKit.New("Canvas").transform;
            SceneKit.Add<UnityEngine.EventSystems.EventSystem>("EventSystem").gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            LocalizationManager localizer = SceneKit.Add<LocalizationManager>("Localization Manager");
            localizer.prequelLoadToCutscene = true;
            localizer.UI_prequelLoadingText = LevelKit.Label("Loading Text", canvas, "Loading...");
            localizer.scUIStringList = LevelKit.Strings("UI Text SC", 38);
            localizer.tcUIStringList = LevelKit.Strings("UI Text TC", 38);
            NORMELORSubtitleSystem subtitles = SceneKit.Add<NORMELORSubtitleSystem>("Subtitle System", canvas);
            subtitles.subtitleText = SceneKit.Add<Text>("Subtitle", subtitles.transform);
            // Entry 0 here is the English dialog that the signal at 6.5 s displays; the SC and TC
            // sets go to the cutscene's localizer below.
            subtitles.subtitlesContentData.Add(Dialog("EN"));

            // The cutscene: its sounds, the circle's candles, and the Chinese subtitles of the dialog
            CutsceneScript cutscene = SceneKit.Add<CutsceneScript>("Cutscene");
            cutscene.drawingAudioSource = SceneKit.Add<AudioSource>("Chalk Sound", cutscene.transform);
            cutscene.chalkDrawing_1 = SceneKit.Clip("Chalk Drawing 1", 1.5f);
            cutscene.chalkDrawing_2 = SceneKit.Clip("Chalk Drawing 2", 1.5f);
            cutscene.pouringLiquidAudioSource = LevelKit.Sound("Pouring Liquid", cutscene.transform, 1.5f);
            cutscene.matcheAudioSource = LevelKit.Sound("Match Strike", cutscene.transform, 0.5f);
            cutscene.dialog1AudioSource = LevelKit.Sound("Dialog 1", cutscene.transform, 3f);
            CandleDataScriptableObject candleData = LevelKit.Data<CandleDataScriptableObject>("Candle Data");
            // Nine candles spaced 40 degrees apart close the circle: 9 × 40 = 360.
            cutscene.candleBehaviours = new CandlesBehaviour[9];
            for (int i = 0; i < 9; i++)
            {
                cutscene.candleBehaviours[i] = RitualBuilder.Candle("Cutscene Candle " + i, cutscene.transform, candleData, CandlesBehaviour.CandleOnStartStatus.Off);
                // Rotating (0, 0, 1.5) about Y puts candle i on a circle of radius 1.5: candle 0
                // at 0°, candle 3 at 120°, candle 8 at 320°.
                cutscene.candleBehaviours[i].transform.localPosition = Quaternion.Euler(0f, i * 40f, 0f) * new Vector3(0f, 0f, 1.5f);
            }
            CutsceneLocalizer cutsceneLocalizer = cutscene.gameObject.AddComponent<CutsceneLocalizer>();
            cutsceneLocalizer.SC_Subtitle = Dialog("SC");
            cutsceneLocalizer.TC_Subtitle = Dialog("TC");

            GameObject end = SceneKit.New("End", canvas, false);
            LevelKit.Label("Thanks", end.transform, "Thank you for playing the prequel of Your Pursuer.");
            // The guide's object is inactive, but the button can still call its method.
            SceneKit.Add<Button>("Main Menu", end.transform).onClick.AddPersistentListener(guide.LoadMainMenu);

            // The Timeline's signals, in the clip's order
            TimelineClip clip = cutscene.gameObject.AddComponent<TimelineClip>();
            clip.At(1f, () => localizer.UI_prequelLoadingText.gameObject.SetActive(false), cutscene.PlayDrawingSound1);
            clip.At(2.5f, cutscene.PlayDrawingSound2);
            clip.At(4f, cutscene.PlayPouringLiquidSound);
            clip.At(5.5f, cutscene.PlayMatcheSound);
            clip.At(6f, cutscene.StartCandleFire);
            // The 3 s dialog clip and its two 1.5 s subtitle lines both end at 9.5 s, when the fog
            // starts.
            clip.At(6.5f, cutscene.PlayDialog1, () => subtitles.CancelCurrentAndDisplayNewSubtitle(0, 0));
            clip.At(9.5f, () => cutscene.SetGLobalFog(10f));
            // Length must stay above the last signal (9.5 s), or the end panel appears before the
            // fog.
            clip.At(Length, () => end.SetActive(true));
        }

        // The subtitles of dialog 1 in one language: two lines over its clip
        static SubtitlesContent Dialog(string language)
        {
            // Two lines of 1.5 s give 3 s, the length of the Dialog 1 clip; only the last line is
            // marked as the dialog's end.
            SubtitlesContent content = LevelKit.Data<SubtitlesContent>("Cutscene Subtitles " + language);
            content.subtitles.Add(new SubtitlesContent.SubtitleLine { text = language + " cutscene 0", duration = 1.5f, endOfDialog = false });
            content.subtitles.Add(new SubtitlesContent.SubtitleLine { text = language + " cutscene 1", duration = 1.5f, endOfDialog = true });
            return content;
        }
    }
}
