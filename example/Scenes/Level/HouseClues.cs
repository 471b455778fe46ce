// The house's clues, haunted props, sound spots, scripted scares and triggers. "Main Gameplay" holds what a manager
// or the player's rig reads (the clues the game manager stops, the sound spots of the phone's listening mode, the roof
// dust that follows the player, the fake room of the target item's copy); "Main Gameplay Environment" holds the rest.
// Layout, away from the player's start and walk (+z from the origin), the spirits' paths between the house's corners,
// the dolls' floor points and the props of HouseProps: the study along the east wall north of the hall door (the
// clues, the painting and the rocking horse, seen through the phone camera), the nursery next to it (roof dust) and
// the hanging doll, the west (music box, mirror) and south-west (toy box), the bookshelf in the far north-east, and a
// row of walk-in triggers along the south wall (z -8.7), each reached straight from z -6.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace Example.Scenes.Level
{
    public static class HouseClues
    {
        // The x of each walk-in trigger of the south row
        public const float ScareX = -7.5f, HallwayDialogX = -5f, CreakX = -1f, KitchenDialogX = 1f, KitchenX = 4f, ColdSpotX = 9f;
        public const float SouthRowZ = -8.7f;
        // Where the study's things are looked at from: facing east from here, the house's corners, where the spirits
        // come out, are out of the phone camera's view
        public const float StudyViewX = 9.5f;
        // The layer of the trigger volumes, which the player's and the phone's rays pass through
        const int IgnoreRaycast = 2;

        #region Main Gameplay
        public static void Build(Level level)
        {
            Transform clues = SceneKit.New("House Clues").transform;
            Clue("Diary", clues, new Vector3(12f, 1.35f, 4f), 6f);
            Clue("Photograph", clues, new Vector3(12f, 1.35f, 5.5f), 5f);

            // The sound spots: the phone's listening mode shows their group, every other mode hides it
            GameObject spots = SceneKit.New("Sound Memory Objects", level.gameManager.SoundMemoryObject.transform, false);
            level.player.GetComponent<PlayerBehaviorScript>().group_Sound_Memory_Object = spots;
            GameObject memory = SceneKit.New("Music Box Memory", clues, false);
            memory.transform.position = new Vector3(-9.5f, 1f, 6.5f);
            GameObject spot = SceneKit.New("Music Box", spots.transform, false);
            spot.transform.position = new Vector3(-9.5f, 0.5f, 6f);
            // Woken again with the listening mode, the source plays on (its clip back to the noise)
            LevelKit.Sound(spot, "Music Box Noise", 2f).playOnAwake = true;
            spot.AddComponent<SphereCollider>();
            SoundMemoryScript music = spot.AddComponent<SoundMemoryScript>();
            music.soundTrack = SceneKit.Clip("Music Box Track", 6f);
            music.noiseSound = spot.GetComponent<AudioSource>().clip;
            music.trackingAOE_Radius = 3f;
            music.recordAOE_Radius = 1.2f;
            music.removeOnCapture = true;
            music.onCapture_SetActive.Add(memory);
            spot.SetActive(true);

            // The nursery: inside it, dust falls from the ceiling above the player now and then
            Transform pool = SceneKit.New("Roof Dust Pool").transform;
            pool.position = new Vector3(9.5f, 3f, 7f);
            RoofDustParticleScript dust = SceneKit.Add<RoofDustParticleScript>("Roof Dust", pool);
            dust.gameObject.AddComponent<ParticleSystem>();
            dust.playerObject = level.player;
            dust.timeToCheckingDecision = 1f;
            dust.percantangeToSpawn = 60;
            IndoorDetection indoor = Trigger<IndoorDetection>("Nursery", null, new Vector3(9.5f, 1.5f, 7f), new Vector3(3f, 3f, 4f));
            indoor.roofDustParticle = dust.gameObject;

            // The fake room: a camera on the target item's copy, seen only in the phone's gallery
            FakeRoomScript fakeRoom = SceneKit.Add<FakeRoomScript>("Fake Room");
            GameObject view = SceneKit.New("Fake Room Camera", fakeRoom.transform, false);
            view.transform.position = new Vector3(0f, 0.8f, -27.5f);
            view.transform.rotation = Quaternion.Euler(18f, 180f, 0f);
            view.AddComponent<Camera>();
            fakeRoom.fakeRoomCamera = view;
        }

        /// <summary>A clue seen through the phone camera: its floating text (tagged for the game manager, which
        /// stops the other clues' narration) waits hidden on an upright pivot above it.</summary>
        static void Clue(string name, Transform parent, Vector3 position, float narrationSeconds)
        {
            GameObject clue = SceneKit.New(name, parent);
            clue.transform.position = position;
            clue.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
            ObservingInterface observing = clue.AddComponent<ObservingInterface>();
            observing.observationType = ObservationType.Camera_Only;
            observing.gaugeValue = 1f;
            observing.isClueNarrativeObject = true;
            Transform pivot = SceneKit.New("Floating Text Pivot", clue.transform).transform;
            pivot.localPosition = new Vector3(0f, 0.6f, 0f);
            GameObject text = SceneKit.New(name + " Floating Text", pivot, false);
            text.tag = "Clue Object Core";
            text.AddComponent<Animator>();
            text.AddComponent<AudioSource>().playOnAwake = false;
            text.AddComponent<FloatingTextScript>().narrativeAudio = SceneKit.Clip(name + " Narration", narrationSeconds);
            ClueItemScript item = clue.AddComponent<ClueItemScript>();
            item.floatingTextPrefab = text;
            item.time_Wait_After_Not_Observing = 3f;
        }
        #endregion

        #region Main Gameplay Environment
        public static void BuildEnvironment()
        {
            Transform house = SceneKit.New("House Props").transform;
            Study(house);
            Nursery(house);
            West(house);
            SouthRow(house);

            // The bookshelf: once both books are off it, the note behind them shows
            Block("Bookshelf", house, new Vector3(14f, 0.5f, 11f), new Vector3(0.5f, 1f, 1.2f));
            GameObject note = SceneKit.New("Note Behind The Books", house, false);
            note.transform.position = new Vector3(14.2f, 1.2f, 11f);
            ItemClearChecker clear = Trigger<ItemClearChecker>("Bookshelf Books", house, new Vector3(14f, 1.25f, 11f), new Vector3(0.6f, 0.5f, 1.2f));
            clear.targetObject.Add(Holdable("Red Book", house, new Vector3(14f, 1.15f, 10.7f), new Vector3(0.25f, 0.3f, 0.2f), 0.5f));
            clear.targetObject.Add(Holdable("Blue Book", house, new Vector3(14f, 1.15f, 11.3f), new Vector3(0.25f, 0.3f, 0.2f), 0.5f));
            clear.functionToCallWhenClear.AddPersistentListener(() => note.SetActive(true));

            // Outside the east wall: a doll that falls out there comes back beside the player
            Trigger<ItemDropoutRespawnDetectorScript>("Dropout Zone", house, new Vector3(20.5f, 1f, 5f), new Vector3(10f, 2f, 30f));
        }

        /// <summary>The study: a painting that, stared at through the phone camera, shows the writing on the wall and
        /// the dummy spirit that wrote it; held in the camera, the spirit vanishes and takes the writing with it.</summary>
        static void Study(Transform house)
        {
            GameObject writing = SceneKit.New("Bloody Writing", house, false);
            writing.transform.position = new Vector3(12.2f, 1.9f, 7.7f);
            writing.AddComponent<MeshRenderer>();

            MGDummyPhoneCameraViewObject dummy = SceneKit.Add<MGDummyPhoneCameraViewObject>("Dummy Spirit", house, false);
            dummy.transform.position = new Vector3(13.5f, 0f, 8.3f);
            SkinnedMeshRenderer body = SceneKit.Add<SkinnedMeshRenderer>("Dummy Body", dummy.transform);
            body.transform.localPosition = new Vector3(0f, 1.2f, 0f);
            body.transform.localScale = new Vector3(0.6f, 1.6f, 0.4f);
            LevelKit.Set(dummy, "meshRenderer", body);
            UnityEvent vanished = new UnityEvent();
            vanished.AddPersistentListener(() => writing.SetActive(false));
            LevelKit.Set(dummy, "afterViewEvent", vanished);

            BoxCollider painting = Block("Painting", house, new Vector3(12f, 1.35f, 7f), new Vector3(0.1f, 0.8f, 0.8f));
            ObserveEnableScript reveal = painting.gameObject.AddComponent<ObserveEnableScript>();
            reveal.objectToActive = new[] { writing, dummy.gameObject };
            Observed(painting.gameObject, reveal);
        }

        /// <summary>The nursery: the rocking horse that starts rocking when stared at through the phone camera, and the
        /// hanging doll that drains the bravery of whoever stands near it.</summary>
        static void Nursery(Transform house)
        {
            GameObject horse = SceneKit.New("Wooden Horse", house);
            horse.transform.position = new Vector3(12f, 0f, 8.5f);
            BoxCollider box = horse.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.8f, 0f);
            box.size = new Vector3(0.5f, 1.6f, 1.2f);
            WoodenHorseAnimationScript rocking = horse.AddComponent<WoodenHorseAnimationScript>();
            rocking.woodenHorseAnimator = horse.AddComponent<Animator>();
            rocking.audioSource = LevelKit.Sound(horse, "Wooden Horse Rocking", 3f);
            rocking.audioClip = rocking.audioSource.clip;
            Observed(horse, rocking);

            GameObject doll = SceneKit.New("Hanging Doll", house);
            doll.transform.position = new Vector3(6.5f, 0.3f, 5.5f);
            doll.AddComponent<MeshRenderer>();
            doll.AddComponent<BraveryReduceOverDistance>();
        }

        /// <summary>The west: the mirror whose probe re-renders while the player is before it, and the toy box: the
        /// toy car put back in it sends the child spirit walking to it.</summary>
        static void West(Transform house)
        {
            GameObject mirror = SceneKit.New("Mirror", house);
            mirror.layer = IgnoreRaycast;
            mirror.transform.position = new Vector3(-14.8f, 1.5f, 4f);
            mirror.AddComponent<ReflectionProbe>();
            BoxCollider front = mirror.AddComponent<BoxCollider>();
            front.isTrigger = true;
            front.center = new Vector3(1.2f, -0.5f, 0f);
            front.size = new Vector3(2.4f, 2f, 2f);
            mirror.AddComponent<MirrorScripting>();

            NavMeshHelper child = SceneKit.Add<NavMeshHelper>("Child Spirit", house);
            child.transform.position = new Vector3(-13f, 0f, -2f);
            child.gameObject.AddComponent<NavMeshAgent>().speed = 1f;
            SceneKit.Add<MeshRenderer>("Child Body", child.transform);
            Transform posts = SceneKit.New("Child Spirit Posts", house).transform;
            child.pathPoints.Add(SceneKit.New("Post 0", posts).transform);
            child.pathPoints[0].position = child.transform.position;
            child.pathPoints.Add(SceneKit.New("Post 1", posts).transform);
            child.pathPoints[1].position = new Vector3(-12f, 0f, -5.5f);

            GameObject car = Holdable("Toy Car", house, new Vector3(-9f, 0.1f, -4.5f), new Vector3(0.3f, 0.2f, 0.2f), 1f);
            SpecificTargetDetectTriggerEvent toyBox = Trigger<SpecificTargetDetectTriggerEvent>("Toy Box", house, new Vector3(-11f, 0.3f, -5.5f), new Vector3(0.8f, 0.6f, 0.8f));
            toyBox.target = car;
            toyBox.objectEvent.AddPersistentListener(() => child.SetMovingPost(1));
        }

        /// <summary>The row of walk-in triggers along the south wall, with the hall lamp, the kitchen's cupboard and
        /// chair, the scripted spirits that fly at them, and a bucket on the way.</summary>
        static void SouthRow(Transform house)
        {
            LampLightInteractionScript hallLamp = Lamp("Hall Lamp", house, new Vector3(-6.25f, 0.75f, -9.6f));

            // The scare: entering shows the ghost (a forced look and a scream); leaving makes the hall lamp flicker
            JumpScareForceLookGhost ghost = SceneKit.Add<JumpScareForceLookGhost>("Scare Ghost", house, false);
            ghost.transform.position = new Vector3(-10.5f, 1.4f, -9.4f);
            ghost.gameObject.AddComponent<MeshRenderer>();
            SceneKit.Add<ParticleSystem>("Ghost Mist", ghost.transform);
            ghost.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            ghost.screamClip = SceneKit.Clip("Ghost Scream", 2f);
            ghost.forceRotatingSpeed = 5f;
            ghost.braveryMinusValue = 10f;
            TriggerDetectionEnterExit scare = SouthTrigger<TriggerDetectionEnterExit>("Scare Trigger", house, ScareX);
            scare.trigger_EnterEvent.AddPersistentListener(() => ghost.gameObject.SetActive(true));
            FlickingLightEffect flicker = hallLamp.GetComponent<FlickingLightEffect>();
            scare.trigger_ExitEvent.AddPersistentListener(() => flicker.StartFlicking(1.5f));

            SouthTrigger<OnEnterPlayDialogScript>("Hallway Dialog", house, HallwayDialogX).dialogListIndex = 2;
            OnEnterPlayDialogScript kitchenDialog = SouthTrigger<OnEnterPlayDialogScript>("Kitchen Dialog", house, KitchenDialogX);
            kitchenDialog.dialogListIndex = 2;
            kitchenDialog.dialogIndex = 1;

            // The creaking floor: footsteps upstairs, once
            OnTriggerPlaysound creak = SouthTrigger<OnTriggerPlaysound>("Creaking Floor", house, CreakX);
            creak.soundPlayPoint = LevelKit.Sound("Footsteps Above", house, 2f);
            creak.soundPlayPoint.transform.position = new Vector3(0f, 3f, -6f);
            creak.soundClip = creak.soundPlayPoint.clip;

            SouthTrigger<HeatZoneScript>("Cold Spot", house, ColdSpotX);

            // The kitchen: entering wakes two spirits that fly at the cupboard (shaken) and the chair (blasted)
            GameObject cupboard = Prop("Cupboard", house, new Vector3(5.5f, 0.9f, -9.55f), new Vector3(1f, 1.8f, 0.5f), 20f);
            cupboard.GetComponent<AssetTag>().isShakeAble = true;
            GameObject chair = Prop("Kitchen Chair", house, new Vector3(7.6f, 0.45f, -9.2f), new Vector3(0.5f, 0.9f, 0.5f), 15f);
            AssetTag chairTag = chair.GetComponent<AssetTag>();
            chairTag.isPhysicAble = chairTag.isShakeAble = chairTag.isExplodeAble = true;
            Knocking(chair, "Chair Knock");
            chair.AddComponent<KnockingDamageCalculationScript>();
            TriggerDetectionEnterExit kitchen = SouthTrigger<TriggerDetectionEnterExit>("Kitchen Trigger", house, KitchenX);
            foreach (ScriptedAgent agent in new[] { Agent("Scripted Shaker", house, new Vector3(5.5f, 1.5f, -6.5f), cupboard, AgentType.Shaker), Agent("Scripted Exploder", house, new Vector3(7.6f, 1f, -6.5f), chair, AgentType.Exploder) })
            {
                kitchen.trigger_EnterEvent.AddPersistentListener(() => agent.gameObject.SetActive(true));
            }

            // A bucket on the floor on the way to the south row: bumped, it knocks, and the spirits hear it
            GameObject bucket = Prop("Bucket", house, new Vector3(-3.5f, 0.2f, -3.5f), new Vector3(0.3f, 0.4f, 0.3f), 2f);
            bucket.GetComponent<AssetTag>().isPhysicAble = true;
            Knocking(bucket, "Bucket Knock");
        }
        #endregion

        #region Parts
        /// <summary>Stared at through the phone camera for a second, the object sends "Observing" to its receiver.</summary>
        static void Observed(GameObject target, Component receiver)
        {
            ObservingInterface observing = target.AddComponent<ObservingInterface>();
            observing.observationType = ObservationType.Camera_Only;
            observing.gaugeValue = 1f;
            observing.requireToActive = receiver;
        }

        static T Trigger<T>(string name, Transform parent, Vector3 position, Vector3 size) where T : Component
        {
            T trigger = SceneKit.Add<T>(name, parent);
            trigger.gameObject.layer = IgnoreRaycast;
            trigger.transform.position = position;
            BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return trigger;
        }

        static T SouthTrigger<T>(string name, Transform parent, float x) where T : Component
        {
            return Trigger<T>(name, parent, new Vector3(x, 1f, SouthRowZ), new Vector3(1.8f, 2f, 1.6f));
        }

        static BoxCollider Block(string name, Transform parent, Vector3 position, Vector3 size)
        {
            BoxCollider block = SceneKit.Add<BoxCollider>(name, parent);
            block.transform.position = position;
            block.size = size;
            return block;
        }

        /// <summary>A loose prop resting on the floor, that the director's agents may act on.</summary>
        static GameObject Prop(string name, Transform parent, Vector3 position, Vector3 size, float mass)
        {
            GameObject prop = Block(name, parent, position, size).gameObject;
            prop.AddComponent<Rigidbody>().mass = mass;
            prop.AddComponent<AssetTag>();
            return prop;
        }

        /// <summary>A small thing the player holds with the left button and lets go of.</summary>
        static GameObject Holdable(string name, Transform parent, Vector3 position, Vector3 size, float mass)
        {
            GameObject item = Prop(name, parent, position, size, mass);
            AssetTag tag = item.GetComponent<AssetTag>();
            tag.isHoldAble = tag.isPhysicAble = true;
            return item;
        }

        /// <summary>The knock a prop makes when something hits it; the player's bumps are heard by the spirits.</summary>
        static void Knocking(GameObject prop, string clipName)
        {
            KnockingSoundControl knock = prop.AddComponent<KnockingSoundControl>();
            knock.knockSound = SceneKit.Clip(clipName, 0.5f);
            knock.audioSource = prop.GetComponent<AudioSource>();
            prop.AddComponent<ObjectHearingCheckingScript>();
        }

        /// <summary>A spirit the kitchen trigger wakes: a trigger sphere flown by its kinematic rigidbody.</summary>
        static ScriptedAgent Agent(string name, Transform parent, Vector3 position, GameObject target, AgentType type)
        {
            GameObject go = SceneKit.New(name, parent, false);
            go.transform.position = position;
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.GetComponent<SphereCollider>().radius = 0.3f;
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
            ScriptedAgent agent = go.AddComponent<ScriptedAgent>();
            agent.targetKnockObject = target;
            agent.agentType = type;
            agent.shakingSound = SceneKit.Clip(name + " Shaking", 1f);
            return agent;
        }

        /// <summary>A house lamp as the director's: clicked by the player or passed by a spirit it switches, now and
        /// then flickering instead (its light, sound and sparks); built off, then woken, as its Awake reads them.</summary>
        public static LampLightInteractionScript Lamp(string name, Transform parent, Vector3 position, bool lit = true)
        {
            GameObject lamp = SceneKit.New(name, parent, false);
            lamp.transform.position = position;
            lamp.AddComponent<BoxCollider>().size = new Vector3(0.3f, 1.5f, 0.3f);
            lamp.AddComponent<MeshRenderer>();
            AssetTag tag = lamp.AddComponent<AssetTag>();
            tag.isInteractive = tag.isInteractObject = true;
            InteractObjectInterface click = lamp.AddComponent<InteractObjectInterface>();
            click.CallInteractFunctionWhenInteract = click.useDelegateOnly = true;
            click.needHold = false;
            LampLightInteractionScript switcher = lamp.AddComponent<LampLightInteractionScript>();
            Light bulb = SceneKit.Add<Light>("Bulb", lamp.transform);
            bulb.transform.localPosition = new Vector3(0f, 0.6f, 0f);
            bulb.enabled = lit;
            switcher.lightComponent.Add(bulb);
            switcher.lightSound = LevelKit.Bank(name + " Switch", 2, 0.5f);
            Flicker(lamp, bulb);
            lamp.SetActive(true);
            return switcher;
        }

        /// <summary>The flicker a lamp's switch looks up: its light, buzz and sparks.</summary>
        public static void Flicker(GameObject lamp, Light bulb)
        {
            FlickingLightEffect flicker = lamp.AddComponent<FlickingLightEffect>();
            flicker.light = bulb;
            flicker.flickingSound = SceneKit.Clip(lamp.name + " Flicker", 1f);
            flicker.lightParticle.Add(SceneKit.Add<ParticleSystem>("Sparks", lamp.transform));
        }
        #endregion
    }
}
