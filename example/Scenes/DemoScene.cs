// "RoomDemo", the prequel's demo level: the game manager in demo mode, the level's player, the managers the demo
// reads, and the demo story manager with the story triggers the player walks into (calls 1 and 3 on entering, the
// fan of trigger 4, the demo's end) and the spirit that catches the player at the end.
// "Prequal End Loading Scene", where the demo's end leads: the demo-end script and the way back to the menu.
using Example.Scenes.Level;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class DemoScene
    {
        public static void Build()
        {
            Level.Level level = new Level.Level();
            ManagersBuilder.BuildGameManager(level);
            GameManager gm = level.gameManager;
            gm.demoGame = true;
            gm.sisterSavedObject = SceneKit.New("Sister Saved", gm.transform, false);
            PlayerBuilder.Build(level);
            level.player.AddComponent<DemoDeadClipEvent>();

            Transform canvas = SceneKit.New("Demo UI").transform;
            NORMELORSubtitleSystem subtitles = SceneKit.Add<NORMELORSubtitleSystem>("Subtitle System", canvas);
            subtitles.subtitleText = SceneKit.Add<Text>("Subtitle", subtitles.transform);
            SpiritChasingSoundEventScript chase = SceneKit.Add<SpiritChasingSoundEventScript>("Spirit Chasing Sound");
            chase.gameObject.AddComponent<AudioSource>().clip = SceneKit.Clip("Chasing Music", 30f);
            chase.spiritChasingMixerSnapshot = LevelKit.Snapshots("Spirit Chasing", "Idle", "Chase");
            chase.spiritChasingAudioMixer = chase.spiritChasingMixerSnapshot[0].audioMixer;

            DemoStoryManager story = SceneKit.Add<DemoStoryManager>("Demo Story Manager");
            story.demoSoundBank = LevelKit.Bank("Demo Call", 17, 6f);
            // The Chinese guide and subtitle files are not here: the English ones stand in for them
            story.stringGuideTextList_EN = story.stringGuideTextList_SC = story.stringGuideTextList_TC = Guide();
            story.subtitleContent_EN = story.subtitleContent_SC = story.subtitleContent_TC = Subtitles();
            story.guideText = SceneKit.Add<Text>("Guide Text", canvas);
            story.call2SubID = 2;
            story.trigger4SubID = 4;
            story.call2ID = 1;

            // Trigger 4 (the call read out, the fan blows the planks down), ahead in the room
            story.fanObject = SceneKit.New("Ceiling Fan");
            story.fanObject.transform.position = new Vector3(0f, 2.8f, 14f);
            story.fanObject.AddComponent<Rigidbody>();
            FanInteractScript fan = story.fanObject.AddComponent<FanInteractScript>();
            fan.GetComponent<HingeJoint>().axis = Vector3.up;
            fan.fanAudioSource = fan.GetComponent<AudioSource>();
            fan.fanAudioSource.clip = SceneKit.Clip("Fan Whirr", 2f);
            fan.fanAudioSource.loop = true;
            fan.fanAudioSource.playOnAwake = false;
            story.planks_Static = SceneKit.New("Planks");
            story.planks_Dynamic = SceneKit.New("Planks Falling", null, false);
            story.planks_Dynamic.AddComponent<Rigidbody>();

            // The demo's end: a ghost's sound, then the spirit appears and catches the player
            story.soundPoint = LevelKit.Sound("Demo End Sound Point", story.transform, 3f);
            story.demoEndSpirit = Spirit("Demo End Spirit");

            // The story triggers on the player's way: 1 around the start, 3, 4 and the end ahead of it
            OnEnterPlayCutsceneSound three = Call("Trigger 3", story, 2, 3, 6f);
            three.gameObject.SetActive(false);
            three.eventWhenTrigger.AddPersistentListener(story.TriggerThree);
            three.eventWhenTrigger.AddPersistentListener(() => story.ChangeGuideText(3));
            OnEnterPlayCutsceneSound one = Call("Trigger 1", story, 0, 0, 0f);
            one.nextTriggerToActive = three.gameObject;
            one.eventWhenTrigger.AddPersistentListener(story.TriggerOne);
            one.eventAfterSoundFinish.AddPersistentListener(() => story.ChangeGuideText(1));
            Zone<TriggerDetectionScript>("Trigger 4", 14f).objectEvent.AddPersistentListener(story.TriggerFour);
            TriggerDetectionScript end = Zone<TriggerDetectionScript>("Demo End Trigger", 22f);
            end.objectEvent.AddPersistentListener(gm.DemoEnd);
            end.objectEvent.AddPersistentListener(story.TriggerDemoEnd);
        }

        public static void BuildPrequalEnd()
        {
            PrequelEndScene.Build();
        }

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
            SubtitlesContent content = LevelKit.Data<SubtitlesContent>("Demo Subtitles EN");
            Line(content, "Hey, it's me. You're at the house? Good.", false);
            Line(content, "Go in. The room at the end of the hall, that's where she did it.", true);
            Line(content, "Hello? Are you inside yet? Don't make me wait out here alone.", true);
            Line(content, "That's the room. The chairs are still in the circle, move them.", true);
            Line(content, "Now you need something to draw with.", false);
            Line(content, "Chalk, charcoal, anything. The circle has to be closed.", true);
            return content;
        }

        static void Line(SubtitlesContent content, string text, bool endOfDialog)
        {
            content.subtitles.Add(new SubtitlesContent.SubtitleLine { text = text, duration = 3f, endOfDialog = endOfDialog });
        }

        // A trigger box across the player's way, z metres ahead of the start
        static T Zone<T>(string name, float z) where T : Component
        {
            T zone = SceneKit.Add<T>(name);
            zone.transform.position = new Vector3(0f, 1f, z);
            BoxCollider box = zone.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4f, 2f, 2f);
            return zone;
        }

        /// <summary>A call on entering: the clip of the demo's sound bank and its subtitles from subtitleID.</summary>
        static OnEnterPlayCutsceneSound Call(string name, DemoStoryManager story, int clip, int subtitleID, float z)
        {
            OnEnterPlayCutsceneSound call = Zone<OnEnterPlayCutsceneSound>(name, z);
            call.soundBank = story.demoSoundBank;
            call.soundNoToChoice = clip;
            call.subtitleStartID = subtitleID;
            return call;
        }

        /// <summary>The spirit of the demo's end, hidden until the end; its catch ends the player.</summary>
        static Unit3SpiritScript Spirit(string name)
        {
            GameObject spirit = SceneKit.New(name, null, false);
            spirit.AddComponent<Animator>();
            spirit.AddComponent<Rigidbody>().isKinematic = true;
            spirit.AddComponent<AISoundHearingObjectScript>();
            spirit.AddComponent<SpiritIKScript>().enabled = false;
            spirit.AddComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>().enabled = false;
            Unit3SpiritScript unit3 = spirit.AddComponent<Unit3SpiritScript>();
            LevelKit.Set(unit3, "faceLight", SceneKit.Add<Light>("Face Light", spirit.transform, false).gameObject);
            LevelKit.Set(unit3, "idleSound", SceneKit.Clip(name + " Idle", 4f));
            LevelKit.Set(unit3, "chasingSoundBank", LevelKit.Bank(name + " Chasing", 2, 4f));
            LevelKit.Set(unit3, "screamSoundBank", LevelKit.Bank(name + " Scream", 2, 2f));
            return unit3;
        }
    }
}
