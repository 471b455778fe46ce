// The game manager with its data, and the managers the game reaches through their statics: subtitles, dialogs,
// hints, the scripted story, the UI and pause menu, the interaction icon, the director, the sound and particle
// pools, the overtime killers, and the end-game objects (teleport, fire, sister, sounds).
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example.Scenes.Level
{
    public static class ManagersBuilder
    {
        /// <summary>The game manager and what it holds itself; created first, as its Awake sets the statics.</summary>
        public static void BuildGameManager(Level level)
        {
            GameManager gm = SceneKit.Add<GameManager>("Game Manager");
            gm.raycastLayerExceptFlashlight = gm.raycastLayerIncludeLight = LevelKit.WorldMask();
            gm.defaultOnlyLayerMask = 1;
            BraveryEffectData bravery = gm.braveryData;
            bravery.heartBeatSnapShot = LevelKit.Snapshots("Heart Beat", "Level 1", "Level 2", "Level 3", "Level 4");
            bravery.heartBeatMixer = bravery.heartBeatSnapShot[0].audioMixer;
            bravery.mixersSnapshot_Breathing = LevelKit.Snapshots("Bravery Breathing", "Calm", "Nervous", "Scared");
            bravery.mixer_Breathing = bravery.mixersSnapshot_Breathing[0].audioMixer;
            bravery.level3BraveryData.blurRadius = 5f;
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

            NORMELORSubtitleSystem subtitles = SceneKit.Add<NORMELORSubtitleSystem>("Subtitle System", canvas);
            subtitles.subtitleText = SceneKit.Add<Text>("Subtitle", subtitles.transform);
            DialogSystemScript dialogs = SceneKit.Add<DialogSystemScript>("Dialog System");
            dialogs.dialogAudioSource = dialogs.gameObject.AddComponent<AudioSource>();
            // The dialog lists the story plays from (list, clip): 0 the phone call ... 8 the escape
            int[] clips = { 5, 3, 8, 4, 3, 1, 2, 2, 3 };
            for (int i = 0; i < clips.Length; i++)
            {
                dialogs.dialogSubtitleReferenceData.Add(new DialogSystemScript.DialogSubtitleReference { dialogSoundBank = LevelKit.Bank("Dialog " + i, clips[i], 4f), subtitleIndex = i });
            }

            HintSystemScript hints = SceneKit.Add<HintSystemScript>("Hint System", canvas);
            hints.UI_GuideText = SceneKit.Add<Text>("Guide Text", hints.transform);
            hints.UI_GuideIcon = SceneKit.Add<Image>("Guide Icon", hints.transform);
            hints.hintPanel = SceneKit.New("Spirit Book", hints.transform, false);
            hints.spiritImageUI = SceneKit.Add<Image>("Spirit Image", hints.hintPanel.transform);
            LevelKit.Set(hints, "bookDetailsText", SceneKit.Add<TextMeshProUGUI>("Book Details", hints.hintPanel.transform));
            LevelKit.Set(hints, "spiritDetectionLayerMask", (LayerMask)LevelKit.WorldMask());
            hints.bookDetailsStringFile = LevelKit.Strings("Spirit Book", 8);
            hints.guideTextList = LevelKit.Strings("Guide Text", 12);
            hints.controlIconList = new Sprite[9];

            UIScript ui = SceneKit.Add<UIScript>("UI", canvas);
            ui.selectAudioSource = LevelKit.Sound("Select Sound", ui.transform, 0.2f);
            ui.selectedAudioSource = LevelKit.Sound("Selected Sound", ui.transform, 0.2f);
            LevelKit.Set(ui, "eventSystem", SceneKit.Add<EventSystem>("EventSystem"));
            LevelKit.Set(ui, "pushToEscapeText_UI", SceneKit.New("Push To Escape", ui.transform, false));
            LevelKit.Set(ui, "save_Icon", SceneKit.Add<Image>("Save Icon", ui.transform, false));
            ui.inGameMenu = SceneKit.New("In Game Menu", ui.transform, false);
            LevelKit.Set(ui, "Pause_PauseMenu", SceneKit.New("Pause Menu", ui.inGameMenu.transform));
            LevelKit.Set(ui, "Pause_GraphicSetting", SceneKit.New("Graphic Setting", ui.inGameMenu.transform, false));
            GameObject settings = SceneKit.New("Overall Setting", ui.inGameMenu.transform, false);
            LevelKit.Set(ui, "Pause_OverallSetting", settings);
            LevelKit.Widgets(settings.AddComponent<SettingScript>());

            InteractionIconBillboard icon = SceneKit.Add<InteractionIconBillboard>("Interaction Icon");
            icon.gameObject.AddComponent<Animator>();
            SceneKit.Add<SpriteRenderer>("Icon", icon.transform);

            Story();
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
            SceneKit.Add<LocalizationManager>("Localization Manager");
            SceneKit.Add<SteamAchivementScript>("Steam Achievements");

            OverTimeSpiritManager overtime = SceneKit.Add<OverTimeSpiritManager>("Overtime Killer Spirits");
            overtime.awakening.overtimSpirit = OvertimeKiller("Awakening Killer", overtime.transform);
            overtime.PFTSpirit.overtimSpirit = OvertimeKiller("Peeking Following Taunting Killer", overtime.transform);
            overtime.WCSpirit.overtimSpirit = OvertimeKiller("Wandering Chasing Killer", overtime.transform);
            overtime.demon.overtimSpirit = OvertimeKiller("Demon Killer", overtime.transform);
            gm.overtimeKillerSpiritManager = overtime;

            // The end: the teleport to the safe house, the fire, the sister carried out, and the house's sounds
            TeleportScript teleport = SceneKit.Add<TeleportScript>("Teleport", null, false);
            teleport.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            teleport.teleportPoint = SceneKit.New("Safe House").transform;
            teleport.teleportPoint.position = new Vector3(0f, 0f, 40f);
            teleport.TeleportPortalObject = SceneKit.New("Portal", teleport.transform);
            teleport.teleportImageCamera = SceneKit.Add<Camera>("Portal Camera", teleport.transform).gameObject;
            gm.teleport_Gameobject = teleport.gameObject;
            gm.endGameFireObject = SceneKit.New("End Game Fire", null, false);
            gm.sisterSavedObject = SceneKit.New("Sister Saved", gm.transform, false);
            gm.SoundMemoryObject = SceneKit.New("Sound Memory");
            gm.heartBeatSoundObject = Loop("Heart Beat Sound", true);
            gm.ambientSoundObject = Loop("Ambient Sound", true);
            gm.ambientSoundPeaceObject = Loop("Ambient Sound Peace", false);
        }

        /// <summary>The scripted start of a new game: the sister's call, her phone to pick up, the first candle.</summary>
        static void Story()
        {
            MainGameplayScriptedSetting story = SceneKit.Add<MainGameplayScriptedSetting>("Main Gameplay Scripted Setting");
            LevelKit.Set(story, "startGameCutsceneObjects", SceneKit.New("Start Game Cutscene", story.transform));
            LevelKit.Set(story, "sisterNoEmiPhone", SceneKit.New("Sister Phone Without Emi", story.transform));
            LevelKit.Set(story, "firstTimeCandleCutsceneGroup", SceneKit.New("First Candle Cutscene", story.transform, false));
            LevelKit.Set(story, "demon_SpawnAudio", LevelKit.Sound("Demon Spawn Sound", story.transform, 3f));
            story.pickUpPhone_flashlightBanner = SceneKit.New("Flashlight Banner", story.transform);

            // The sister's phone with Emi on it, shown after the call, on the shelf in front of the player's start
            GameObject phone = SceneKit.New("Sister Phone With Emi", story.transform, false);
            phone.transform.position = new Vector3(0f, 1.6f, 1.2f);
            phone.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            phone.AddComponent<AssetTag>().isPickUpObject = true;
            phone.AddComponent<PickUpObjectBase>();
            phone.AddComponent<PickUpPhoneHandler>().eventAfterPickUp.AddPersistentListener(story.PlayerPickUpSisterPhone);
            LevelKit.Set(story, "sisterEmiPickupPhone", phone);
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
            buildUp.eventSnapshots[0].values["Event Happen Sound"] = 0f;
            buildUp.eventSnapshots[1].values["Event Happen Sound"] = 0f;
            buildUp.eventSnapshots[2].values["Event Happen Sound"] = -80f;
            buildUp.percentageOfFalseAlarm = 30f;
            buildUp.chanceToGoBackLastStat = 30f;
            buildUp.timeWaitSoftBuildUp = 10f;
            buildUp.timeWaitHardBuildUp = 15f;
            buildUp.timewaitSoftEncounter = 20f;
            buildUp.timeWaitHardEncounter = 30f;

            director.useTestUI = false;
            director.globalHeatValue = 1f;
            director.softBuildUp = 20f;
            director.hardBuildUp = 40f;
            director.softEncounter = 60f;
            director.hardEncounter = 80f;
            director.agentBehaviourData = LevelKit.Data<AgentBehaviourData>("Agent Behaviour Data");
            AgentBehaviourData.InitialChainChance chain = director.agentBehaviourData.generalAgentData.initialChainChance;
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
                data.spawnChance = 10;
            }
            chart.spawn_ChanceToSpawnSpiritWithAgent = spiritWithAgent;
        }

        /// <summary>The invisible knocker the director sends: saved inactive, so that it wakes once the pool has set it.</summary>
        static GameObject NoiseAgent()
        {
            NoiseAgentScript agent = SceneKit.Add<NoiseAgentScript>("Noise Agent", null, false);
            Rigidbody body = agent.gameObject.AddComponent<Rigidbody>();
            body.useGravity = false;
            agent.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            agent.wallSound = LevelKit.Bank("Wall Knock", 2, 1f);
            agent.floorSound = LevelKit.Bank("Floor Knock", 2, 1f);
            agent.specialSound = LevelKit.Bank("Special Knock", 2, 1f);
            return agent.gameObject;
        }

        /// <summary>The killer that appears behind the player at time-up; its scream is an animation event.</summary>
        static GameObject OvertimeKiller(string name, Transform parent)
        {
            OverTimeKillerSpiritScript killer = SceneKit.Add<OverTimeKillerSpiritScript>(name, parent, false);
            killer.animator = killer.gameObject.AddComponent<Animator>();
            killer.screamAudioSource = LevelKit.Sound(killer.gameObject, name + " Scream", 3f);
            killer.screamSound = killer.screamAudioSource.clip;
            killer.gameObject.AddComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>().enabled = false;
            return killer.gameObject;
        }

        static GameObject Loop(string name, bool active)
        {
            AudioSource source = SceneKit.Add<AudioSource>(name, null, active);
            source.clip = SceneKit.Clip(name, 10f);
            source.loop = true;
            return source.gameObject;
        }
    }
}
