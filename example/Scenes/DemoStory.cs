// The prequel's story in "RoomDemo", as the player meets it along +z from the start at the origin: the triggers
// that call each story method of DemoStoryManager, and the objects its fields name.
//   z 0    trigger 1: call 1 ("get inside"), then the first unit's door cutscene and "the room at the end of the hall"
//   z 6    trigger 3: call 3 (the reminder, call 2, rings 15 s after call 1 if the player has not come this far)
//   z 11   the drawing on the floor with two chairs on it; both pushed off: trigger 4 (call 4, the fan, the planks)
//   x 1.5  the cupboard whose planks the fan blows down: the chalk; dropped on the drawing it closes the chalk
//          circle (ItemDropInUnlock), whose OnActiveTriggerScript opens the secret wall: trigger 5 (call 5, the lamp)
//   x -3   behind the secret wall: the lamp, the tainted music box, a hairbrush and the vase; the music box dropped in
//          the circle burns (trigger 9: the vase shakes, call 9), then the vase is thrown (AddExplode) and call 13
//          rings; a wrong item dropped in is blown away
//   z 18.5 trigger 14 (respawn point 1 at z 17): calls 14, 15, 16B; by the door at z 25 the player is made to look
//          at it; then the door opens and the Unit3 ghost behind it chases. Going back into the room first (z 15)
//          is 16A instead.
//   z 7    trigger 18 on the way out, then the demo's end at z -1.5
// A catch by the ghost shows the defeat screen, whose Retry respawns the player at the last point with the props
// put back and the story from trigger 14 set again.
using Example.Scenes.Level;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class DemoStory
    {
        public static void Build(DemoStoryManager story, GameManager gm)
        {
            story.trigger5SubID = 6;
            story.trigger9SubID = 8;
            story.clip14SubID = 9;
            story.clip15SubID = 10;
            story.clip16ASubID = 11;
            story.clip16BSubID = 12;
            story.durationAfterCallPlayer_9 = 1f;
            story.secondsWaitToCall15 = 7f;
            story.secondsWaitToCall16 = 7f;
            story.delayBeforePlayGhostSound = 1f;

            #region Start, triggers 1 and 3
            story.respawnPoints = new[] { RespawnPoint("Respawn Point 0", 0f), RespawnPoint("Respawn Point 1", 17f) };
            story.firstUnit_cutscene_Object = SceneKit.Add<Camera>("First Unit Cutscene Camera", null, false).gameObject;
            story.firstUnit_cutscene_Object.transform.position = new Vector3(2f, 2f, 4f);
            OnEnterPlayCutsceneSound three = Call("Trigger 3", story, 2, 3, 6f);
            three.gameObject.SetActive(false);
            three.eventWhenTrigger.AddPersistentListener(story.TriggerThree);
            three.eventWhenTrigger.AddPersistentListener(() => story.ChangeGuideText(2));
            three.eventAfterSoundFinish.AddPersistentListener(() => story.ChangeGuideText(3));
            OnEnterPlayCutsceneSound one = Call("Trigger 1", story, 0, 0, 0f);
            one.nextTriggerToActive = three.gameObject;
            one.eventWhenTrigger.AddPersistentListener(() => story.UpdateCurrentRespawnPoint(0));
            one.eventWhenTrigger.AddPersistentListener(() => story.ChangeGuideText(0));
            one.eventWhenTrigger.AddPersistentListener(story.TriggerOne);
            one.eventAfterSoundFinish.AddPersistentListener(story.StartFirstUnitDoorOpenCutscene);
            one.eventAfterSoundFinish.AddPersistentListener(() => story.ChangeGuideText(1));
            #endregion

            #region Trigger 4: the chairs off the drawing, the fan, the planks
            GameObject drawing = SceneKit.New("Drawing", null, false);
            Trigger(drawing, new Vector3(0f, 0f, 11f), new Vector3(2f, 0.2f, 2f));
            ItemClearChecker clear = drawing.AddComponent<ItemClearChecker>();
            clear.targetObject.Add(Chair("Chair Left", -0.6f));
            clear.targetObject.Add(Chair("Chair Right", 0.6f));
            clear.functionToCallWhenClear.AddPersistentListener(() => story.ChangeGuideText(4));
            clear.functionToCallWhenClear.AddPersistentListener(story.TriggerFour);

            story.fanObject = SceneKit.New("Ceiling Fan");
            story.fanObject.transform.position = new Vector3(0f, 2.8f, 12f);
            story.fanObject.AddComponent<Rigidbody>();
            FanInteractScript fan = story.fanObject.AddComponent<FanInteractScript>();
            fan.GetComponent<HingeJoint>().axis = Vector3.up;
            fan.fanAudioSource = fan.GetComponent<AudioSource>();
            fan.fanAudioSource.clip = SceneKit.Clip("Fan Whirr", 2f);
            fan.fanAudioSource.loop = true;
            fan.fanAudioSource.playOnAwake = false;
            // The planks nailed over the cupboard on the right, and the chalk behind them
            story.planks_Static = SceneKit.New("Planks");
            Solid(story.planks_Static, new Vector3(1.2f, 1.6f, 13.5f), new Vector3(0.1f, 0.8f, 1.2f));
            story.planks_Dynamic = SceneKit.New("Planks Falling", null, false);
            Solid(story.planks_Dynamic, new Vector3(1.2f, 1.6f, 13.5f), new Vector3(0.1f, 0.8f, 1.2f));
            story.planks_Dynamic.AddComponent<Rigidbody>().mass = 5f;
            Solid(SceneKit.New("Cupboard Shelf"), new Vector3(1.5f, 1.45f, 13.5f), new Vector3(0.4f, 0.1f, 0.8f));
            GameObject chalk = Item("Chalk", new Vector3(1.5f, 1.6f, 13.5f));
            #endregion

            #region Trigger 5: the chalk closes the circle, the secret wall opens, the lamp lights
            GameObject wall = SceneKit.New("Secret Wall", null, false);
            wall.transform.position = new Vector3(-2.5f, 1.5f, 11f);
            wall.AddComponent<Animator>();
            wall.AddComponent<SecretDoorAnimationControl>();
            wall.SetActive(true);

            GameObject circleObject = SceneKit.New("Chalk Circle", null, false);
            Trigger(circleObject, new Vector3(0f, 0f, 11f), new Vector3(2f, 0.2f, 2f));
            ChalkCircleScript circle = circleObject.AddComponent<ChalkCircleScript>();
            circle.fireDuration = 6.5f;
            circle.fireParticle = SceneKit.Add<ParticleSystem>("Fire", circleObject.transform);
            circle.fireLight = SceneKit.Add<Light>("Fire Light", circleObject.transform, false).gameObject;
            circle.wrongItemAudioSource = LevelKit.Sound(circleObject, "Wrong Item", 1f);
            circleObject.AddComponent<OnActiveTriggerScript>().listOfObject.Add(wall);

            ItemDropInUnlock drawWith = drawing.AddComponent<ItemDropInUnlock>();
            drawWith.targetDropInObject = chalk;
            drawWith.objectToDeactive = new[] { chalk };
            drawWith.objectToActive = new[] { circleObject };
            drawWith._Event.AddPersistentListener(story.TriggerFive);
            drawing.SetActive(true);

            // The lamp of trigger 5, off until the story lights it; the player may switch it too
            story.LightToLightUp = HouseClues.Lamp("Alcove Lamp", null, new Vector3(-3.2f, 0.75f, 11.8f), false).gameObject;
            #endregion

            #region Trigger 9 and call 13: the tainted object burns in the circle
            Solid(SceneKit.New("Alcove Shelf"), new Vector3(-3.3f, 1.45f, 10.5f), new Vector3(0.4f, 0.1f, 1.2f));
            circle.targetDropIn = Item("Music Box", new Vector3(-3.2f, 1.6f, 10.2f));
            Item("Hairbrush", new Vector3(-3.2f, 1.6f, 10.8f));
            story.shakeObject = SceneKit.New("Vase");
            story.shakeObject.transform.position = new Vector3(-3f, 0.15f, 12.5f);
            story.shakeObject.AddComponent<SphereCollider>().radius = 0.15f;
            story.shakeObject.AddComponent<Rigidbody>().mass = 2f;
            circle._event.AddPersistentListener(story.TriggerNine);
            circle._AfterBurnEvent.AddPersistentListener(() => story.AddExplode(story.shakeObject));
            circle._AfterBurnEvent.AddPersistentListener(story.TriggerCallThirdteen);
            #endregion

            #region Triggers 14 to 18: the door, the Unit3 ghost, 16A's heat zone, the way out
            story.doorToUnlock = Door(new Vector3(0.6f, 1f, 25f));
            GameObject ghostStart = SceneKit.New("Unit3 Ghost Start");
            ghostStart.transform.position = new Vector3(0f, 0f, 28f);
            ghostStart.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Unit3SpiritScript ghost = Spirit("Unit3 Ghost", ghostStart.transform);
            ghost.respawnPos = ghostStart;
            BoxCollider reach = ghost.gameObject.AddComponent<BoxCollider>();
            reach.isTrigger = true;
            reach.center = new Vector3(0f, 0.9f, 0f);
            reach.size = new Vector3(0.6f, 1.8f, 0.6f);
            story.unit3GhostObject = ghost.gameObject;

            // Looking at the door is forced on the player who walks up to it (and off when the door opens)
            GameObject lookPoint = SceneKit.New("Force Look Point");
            lookPoint.transform.position = new Vector3(0f, 1.5f, 25f);
            story.forceLookingPoint = lookPoint.AddComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>();
            story.forceLookingPoint.enabled = false;
            story.tutorialText = SceneKit.Add<Text>("Tutorial Text", story.guideText.transform.parent);

            story.heatZoneFor16A = SceneKit.New("Heat Zone 16A", null, false);
            Trigger(story.heatZoneFor16A, new Vector3(0f, 1f, 12f), new Vector3(8f, 2f, 8f));
            story.heatZoneFor16A.AddComponent<HeatZoneScript>();

            TriggerDetectionScript end = Zone<TriggerDetectionScript>("Demo End Trigger", -1.5f);
            end.gameObject.SetActive(false);
            end.objectEvent.AddPersistentListener(gm.DemoEnd);
            end.objectEvent.AddPersistentListener(story.TriggerDemoEnd);
            end.targetToDeactive.Add(ghost.gameObject);
            TriggerDetectionScript eighteen = Zone<TriggerDetectionScript>("Trigger 18", 7f);
            eighteen.gameObject.SetActive(false);
            eighteen.objectEvent.AddPersistentListener(story.TriggerForEightteen);
            eighteen.targetToActive.Add(end.gameObject);
            TriggerDetectionScript look = Zone<TriggerDetectionScript>("Force Look Trigger", 22.5f);
            look.gameObject.SetActive(false);
            look.objectEvent.AddPersistentListener(() => story.forceLookingPoint.enabled = true);
            TriggerDetectionScript sixteenA = Zone<TriggerDetectionScript>("Trigger 16A", 15f);
            sixteenA.gameObject.SetActive(false);
            sixteenA.objectEvent.AddPersistentListener(story.TriggerForSixteenA);
            sixteenA.targetToDeactive.Add(look.gameObject);
            look.targetToDeactive.Add(sixteenA.gameObject);
            TriggerDetectionScript fourteen = Zone<TriggerDetectionScript>("Trigger 14", 18.5f);
            fourteen.gameObject.SetActive(false);
            fourteen.objectEvent.AddPersistentListener(() => story.UpdateCurrentRespawnPoint(1));
            fourteen.objectEvent.AddPersistentListener(story.TriggerForthteen);
            fourteen.targetToActive.AddRange(new[] { look.gameObject, sixteenA.gameObject, eighteen.gameObject });
            circle._AfterBurnEvent.AddPersistentListener(() => fourteen.gameObject.SetActive(true));

            // Respawned at point 1: the ghost back behind the locked door, trigger 14's part of the story set again
            RespawnBehaviourScript respawn = story.respawnPoints[1].GetComponent<RespawnBehaviourScript>();
            respawn.respawnEvent.AddPersistentListener(ghost.Restart);
            respawn.respawnEvent.AddPersistentListener(() => ghost.gameObject.SetActive(false));
            respawn.respawnEvent.AddPersistentListener(story.doorToUnlock.Lock);
            respawn.respawnEvent.AddPersistentListener(() => story.heatZoneFor16A.SetActive(false));
            respawn.respawnEvent.AddPersistentListener(() => end.gameObject.SetActive(false));
            respawn.respawnEvent.AddPersistentListener(() => fourteen.gameObject.SetActive(true));
            // The defeat screen's Retry of the demo respawns the player there
            Button retry = gm.defeatUI.GetComponentInChildren<Button>(true);
            retry.onClick = new Button.ButtonClickedEvent();
            retry.onClick.AddPersistentListener(story.RespawnPlayer);
            #endregion

            // The demo's end: a ghost's sound, then the spirit appears and catches the player
            story.soundPoint = LevelKit.Sound("Demo End Sound Point", story.transform, 3f);
            story.demoEndSpirit = Spirit("Demo End Spirit", null);
        }

        static GameObject RespawnPoint(string name, float z)
        {
            GameObject point = SceneKit.New(name);
            point.transform.position = new Vector3(0f, 0f, z);
            point.AddComponent<RespawnBehaviourScript>();
            return point;
        }

        // A trigger box that the player's raycasts pass through
        static void Trigger(GameObject owner, Vector3 position, Vector3 size)
        {
            owner.transform.position = position;
            owner.layer = LayerMask.NameToLayer("Ignore Raycast");
            BoxCollider box = owner.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
        }

        static void Solid(GameObject owner, Vector3 position, Vector3 size)
        {
            owner.transform.position = position;
            owner.AddComponent<BoxCollider>().size = size;
        }

        /// <summary>A chair standing on the drawing, pushed by the player who holds Fire1 on it; put back on a respawn.</summary>
        static GameObject Chair(string name, float x)
        {
            GameObject chair = SceneKit.New(name);
            Solid(chair, new Vector3(x, 0.45f, 11.6f), new Vector3(0.5f, 0.9f, 0.5f));
            chair.AddComponent<Rigidbody>().mass = 20f;
            chair.AddComponent<AssetTag>().isPushAble = true;
            InteractObjectInterface push = chair.AddComponent<InteractObjectInterface>();
            push.CallInteractFunctionWhenInteract = push.useDelegateOnly = true;
            PushAbleObjectScript pushable = chair.AddComponent<PushAbleObjectScript>();
            pushable.pushAudioSource = LevelKit.Sound(chair, name + " Scrape", 1f);
            pushable.pushAudioSource.loop = true;
            pushable.pushAudioSource.enabled = false;
            chair.AddComponent<AssetPositionAndRotData>();
            return chair;
        }

        /// <summary>A small item the player holds with Fire1 and lets drop.</summary>
        static GameObject Item(string name, Vector3 position)
        {
            GameObject item = SceneKit.New(name, null, false);
            Solid(item, position, new Vector3(0.2f, 0.2f, 0.2f));
            item.AddComponent<Rigidbody>().mass = 0.5f;
            item.AddComponent<AssetTag>().isHoldAble = true;
            item.SetActive(true);
            return item;
        }

        /// <summary>The door at the back hall's end, locked until the story opens it; put back on a respawn.</summary>
        static DoorInteractionPhysicsScript Door(Vector3 hinge)
        {
            GameObject door = SceneKit.New("Back Door", null, false);
            door.transform.position = hinge;
            BoxCollider box = door.AddComponent<BoxCollider>();
            box.center = new Vector3(-0.6f, 0f, 0f);
            box.size = new Vector3(1.2f, 2f, 0.1f);
            door.AddComponent<Rigidbody>().isKinematic = true;
            door.AddComponent<AssetTag>().isInteractObject = true;
            DoorInteractionPhysicsScript physics = door.AddComponent<DoorInteractionPhysicsScript>();
            HingeJoint joint = door.GetComponent<HingeJoint>();
            joint.axis = Vector3.up;
            joint.useLimits = true;
            joint.limits = new JointLimits { min = 0f, max = 90f };
            physics._lock = true;
            physics.doorSound = LevelKit.Data<ScriptableDoorSound>("Door Sound");
            physics.doorSound.doorOpenSound = SceneKit.Clip("Door Creak", 2f);
            physics.doorSound.doorLockSound = SceneKit.Clip("Door Locked", 0.5f);
            physics.doorSound.doorUnlockSound = SceneKit.Clip("Door Unlock", 0.5f);
            physics.doorSound.doorSlamCloseSound = SceneKit.Clip("Door Slam", 1f);
            door.AddComponent<AssetPositionAndRotData>();
            // The handle at the free edge: where it stands tells how far the door is open
            SceneKit.New("Back Door Handle", door.transform).transform.localPosition = new Vector3(-1.1f, 0f, 0f);
            door.SetActive(true);
            return physics;
        }

        // A trigger box across the player's way, z metres ahead of the start
        static T Zone<T>(string name, float z) where T : Component
        {
            T zone = SceneKit.Add<T>(name);
            Trigger(zone.gameObject, new Vector3(0f, 1f, z), new Vector3(4f, 2f, 2f));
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

        /// <summary>A Unit3 spirit, hidden until the story shows it; its catch ends the player.</summary>
        static Unit3SpiritScript Spirit(string name, Transform at)
        {
            GameObject spirit = SceneKit.New(name, null, false);
            if (at != null)
            {
                spirit.transform.position = at.position;
                spirit.transform.rotation = at.rotation;
            }
            spirit.AddComponent<Animator>();
            spirit.AddComponent<Rigidbody>().isKinematic = true;
            spirit.AddComponent<AISoundHearingObjectScript>();
            spirit.AddComponent<SpiritIKScript>().enabled = false;
            spirit.AddComponent<LayerChanger>();
            Transform face = SceneKit.New("Face", spirit.transform).transform;
            face.localPosition = new Vector3(0f, 1.6f, 0f);
            SpiritSpecialBehaviour.ForcePlayerToLookScript look = spirit.AddComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>();
            look.cameraLookingPoint = face;
            look.enabled = false;
            Unit3SpiritScript unit3 = spirit.AddComponent<Unit3SpiritScript>();
            LevelKit.Set(unit3, "faceLight", SceneKit.Add<Light>("Face Light", spirit.transform, false).gameObject);
            LevelKit.Set(unit3, "idleSound", SceneKit.Clip(name + " Idle", 4f));
            LevelKit.Set(unit3, "chasingSoundBank", LevelKit.Bank(name + " Chasing", 2, 4f));
            LevelKit.Set(unit3, "screamSoundBank", LevelKit.Bank(name + " Scream", 2, 2f));
            return unit3;
        }
    }
}
