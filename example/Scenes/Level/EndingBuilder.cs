// The level's ending after the escape: walking into the safe house starts the end's Timeline, which shows the six
// story texts one after another, then the credits (on a Chinese Steam, EndGameLocalizer puts in the Chinese files),
// then goes back to the main menu.
using TMPro;
using UnityEngine;

namespace Example.Scenes.Level
{
    public static class EndingBuilder
    {
        // How long each story text shows, and the credits
        public const float StorySeconds = 2f;
        public const float CreditSeconds = 6f;

        public static void Build(GameManager gm, Transform safeHouse)
        {
            GameObject ending = SceneKit.New("End Game", null, false);
            EndGameLocalizer localizer = ending.AddComponent<EndGameLocalizer>();
            TextMeshProUGUI[] story = new TextMeshProUGUI[6];
            for (int i = 0; i < story.Length; i++)
            {
                story[i] = Text("Story Text " + (i + 1), ending.transform, "Story " + i);
                LevelKit.Set(localizer, "story_Text" + (i + 1), story[i]);
            }
            localizer.credit_text = Text("Credits", ending.transform, "Credits");
            localizer.data_simplifiedChineseFile = LevelKit.Strings("Story SC", 6);
            localizer.data_traditionalChineseFile = LevelKit.Strings("Story TC", 6);
            localizer.data_CreditSCFile = Credits("SC");
            localizer.data_CreditTCFile = Credits("TC");

            // The Timeline's signals: each story text in turn, the credits, then the way back to the menu
            TimelineClip clip = ending.AddComponent<TimelineClip>();
            for (int i = 0; i < story.Length; i++)
            {
                GameObject shown = story[i].gameObject;
                GameObject before = i > 0 ? story[i - 1].gameObject : shown;
                clip.At(i * StorySeconds, () => before.SetActive(false), () => shown.SetActive(true));
            }
            clip.At(story.Length * StorySeconds, () => story[story.Length - 1].gameObject.SetActive(false), () => localizer.credit_text.gameObject.SetActive(true));
            clip.At(story.Length * StorySeconds + CreditSeconds, gm.ExitMainMenu);

            // The safe house, where the portal leaves the player, starts it
            TriggerDetectionScript trigger = SceneKit.Add<TriggerDetectionScript>("Safe House Trigger", safeHouse);
            BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(4f, 2f, 4f);
            trigger.targetToActive.Add(ending);
        }

        // A hidden text of the ending, as the inspector wrote it in English
        static TextMeshProUGUI Text(string name, Transform parent, string text)
        {
            TextMeshProUGUI label = SceneKit.Add<TextMeshProUGUI>(name, parent, false);
            label.text = text;
            return label;
        }

        // The credits in one language: one entry, its line breaks written as \n
        static StringListScriptableObject Credits(string language)
        {
            StringListScriptableObject credits = LevelKit.Strings("Credits " + language, 0);
            credits.stringTextList.Add("Credits " + language + @"\nThanks " + language);
            return credits;
        }
    }
}
