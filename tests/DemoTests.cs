// The demo's story ("RoomDemo"), played from the menu with the player's keys and mouse: the reminder call, the chalk
// circle, the door and the Unit3 ghost with the respawn after a catch, and call 16A when the player goes back.
using Example.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DemoTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReminderCallRingsOnlyIfThePlayerHasNotGoneAhead(bool goneAhead)
        {
            StartDemo();
            if (goneAhead)
            {
                Walk(KeyCode.W, () => At.z >= 6f);
            }
            // The reminder is due 15 s after call 1 rang
            EngineHost.Run(6f);

            // A player who went ahead has set off call 3 (index 2) instead, so the reminder never
            // reached the phone.
            Assert.Same(Call(goneAhead ? 2 : 1), PhoneAudio.lastPlayed);
            if (!goneAhead)
            {
                Assert.Equal(Story.subtitleContent_EN.subtitles[Story.call2SubID].text, NORMELORSubtitleSystem.subSystem.subtitleText.text);
            }
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void ChalkCircleBurnsTheTaintedObjectAndBlowsAWrongItemAway()
        {
            StartDemo();
            CloseTheCircle();
            ChalkCircleScript circle = Object.FindObjectOfType<ChalkCircleScript>();
            Assert.True(GameObject.Find("Secret Wall").GetComponent<Animator>().GetBool("Wall Open"));
            Assert.True(EngineHost.RunUntil(() => Story.guideText.text == Guide(6), 6f));
            Assert.True(Story.LightToLightUp.GetComponentInChildren<Light>().enabled);

            GameObject hairbrush = GameObject.Find("Hairbrush");
            CarryIntoTheCircle(hairbrush);
            Assert.True(EngineHost.RunUntil(() => hairbrush.GetComponent<Rigidbody>().velocity.magnitude > 5f, 1f));
            Assert.NotNull(hairbrush.GetComponent<ExplodeScript>());
            Assert.Same(circle.wrongItemAudioSource.clip, circle.wrongItemAudioSource.lastPlayed);
            Assert.False(circle.fireLight.activeSelf);

            // The tainted object: it burns, the vase shakes and call 9 rings; burnt, it is gone, the vase is thrown
            // at the player and call 13 rings
            GameObject musicBox = circle.targetDropIn;
            CarryIntoTheCircle(musicBox);
            Assert.True(EngineHost.RunUntil(() => circle.fireLight.activeSelf, 1f));
            EngineHost.Frame();
            // Unity's Object bool is false for a missing component, so this holds once the
            // Rigidbody is removed.
            Assert.False(musicBox.GetComponent<Rigidbody>());
            Assert.Equal(circle.transform.position, musicBox.transform.position);
            Assert.True(Story.shakeObject.GetComponent<ShakingScript>());
            Assert.True(EngineHost.RunUntil(() => PhoneAudio.lastPlayed == Call(8), 2f));
            Assert.True(EngineHost.RunUntil(() => !musicBox.activeSelf, circle.fireDuration));
            Assert.False(circle.fireLight.activeSelf);
            Assert.False(circle.GetComponent<BoxCollider>().enabled);
            Assert.True(Story.shakeObject.GetComponent<ExplodeScript>());
            Assert.True(EngineHost.RunUntil(() => PhoneAudio.lastPlayed == Call(12), 1.5f));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void GhostChasesOnceTheDoorOpensAndACatchRespawnsAtTheLastPoint()
        {
            PlayToTriggerFourteen();
            GameObject ghost = Story.unit3GhostObject;
            HingeJoint door = Story.doorToUnlock.GetComponent<HingeJoint>();

            // Up to the door: the player is made to look at it through calls 15 and 16B
            Walk(KeyCode.W, () => Story.forceLookingPoint.enabled);
            Assert.False(GameManager.fpsController.enabled);
            Assert.True(EngineHost.RunUntil(() => ghost.activeSelf, 20f));
            Assert.True(GameManager.fpsController.enabled);
            Assert.False(Story.doorToUnlock._lock);
            Assert.Equal(Guide(7), Story.guideText.text);
            Assert.True(EngineHost.RunUntil(() => door.angle > 30f, 2f));
            // The ghost must close more than a metre in the next half second to count as chasing.
            float far = Vector3.Distance(ghost.transform.position, At);
            EngineHost.Run(0.5f);
            Assert.True(Vector3.Distance(ghost.transform.position, At) < far - 1f);

            // Caught standing there: the defeat screen; Retry brings the player back at trigger 14's point with the
            // ghost behind the locked, closed door and the story from trigger 14 set again
            Assert.True(EngineHost.RunUntil(() => GameManager.GMSelf.defeatUI.activeSelf, 10f));
            Assert.True(World.Find<Button>("Retry").Press());
            EngineHost.Frame();
            Assert.True(GameManager.playerObject.activeSelf);
            Assert.True(Vector3.Distance(Story.respawnPoints[1].transform.position, At) < 0.05f);
            Assert.False(ghost.activeSelf);
            Assert.True(Vector3.Distance(ghost.GetComponent<Unit3SpiritScript>().respawnPos.transform.position, ghost.transform.position) < 0.05f);
            Assert.True(Story.doorToUnlock._lock);
            // Compared to one decimal place, so the door only has to be back at 0° within
            // rounding.
            Assert.Equal(0f, door.angle, 1);
            // Call 14 ringing again shows trigger 14 was re-armed by the retry.
            Walk(KeyCode.W, () => PhoneAudio.lastPlayed == Call(13));
            Assert.True(EngineHost.RunUntil(() => ghost.activeSelf, 21f));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void GoingBackIntoTheRoomAfterTriggerFourteenCallsSixteenA()
        {
            PlayToTriggerFourteen();
            EngineHost.Run(2f);
            // A half turn from +z, back toward the room.
            Look(90f, 0f);
            Walk(KeyCode.W, () => PhoneAudio.lastPlayed == Call(15));
            Assert.Equal(Story.subtitleContent_EN.subtitles[Story.clip16ASubID].text, NORMELORSubtitleSystem.subSystem.subtitleText.text);
            // GameObject.Find skips inactive objects, so this passes whether the trigger was
            // disabled or destroyed.
            Assert.False(GameObject.Find("Force Look Trigger"));

            // Call 14 is cut off: the call goes on until 16A's own end, then the door, the heat zone and the chase
            EngineHost.Run(Call(15).length - 0.5f);
            Assert.True(Phone.isCallCutscenePlaying());
            Assert.True(EngineHost.RunUntil(() => Story.unit3GhostObject.activeSelf, 1f));
            Assert.True(Story.heatZoneFor16A.activeSelf);
            Assert.False(Story.doorToUnlock._lock);
            Assert.Equal(Guide(7), Story.guideText.text);
            // Calls 15 and 16B no longer come
            EngineHost.Run(2f);
            // Two seconds on, 16A is still the last clip, so neither call 15 nor 16B has played
            // over it.
            Assert.Same(Call(15), PhoneAudio.lastPlayed);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void GoingBackIntoTheRoomOnceTheGhostChasesCallsSixteenA()
        {
            PlayToTriggerFourteen();
            // Waiting by trigger 14 through its calls, till the door opens and the ghost chases: then back into the room
            Assert.True(EngineHost.RunUntil(() => Story.unit3GhostObject.activeSelf, 25f));
            Look(90f, 0f);
            Walk(KeyCode.W, () => PhoneAudio.lastPlayed == Call(15));
            Assert.Equal(Story.subtitleContent_EN.subtitles[Story.clip16ASubID].text, NORMELORSubtitleSystem.subSystem.subtitleText.text);
            Assert.Equal(0, EngineHost.ExceptionCount);
        }

        #region The player's way through the story
        static DemoStoryManager Story => DemoStoryManager.instance;
        static PhoneBehaviour Phone => GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>();
        static AudioSource PhoneAudio => Phone.GetComponent<AudioSource>();
        static Vector3 At => GameManager.playerObject.transform.position;

        /// <summary>
        /// soundToPlay is indexed from zero, so call n is Call(n - 1): call 9 is Call(8), call 13
        /// is Call(12) and 16A sits at Call(15).
        /// </summary>
        static AudioClip Call(int index) => Story.demoSoundBank.soundToPlay[index];

        static string Guide(int index) => Story.stringGuideTextList_EN.stringTextList[index];

        /// <summary>The prequel from the menu, through call 1 and the first unit's door cutscene that holds the player.</summary>
        static void StartDemo()
        {
            World.Reset();
            World.Load(GameScenes.MainMenu);
            Assert.True(World.Find<Button>("Play Prequal").Press());
            // Story is checked for null first because the instance only exists once the demo scene
            // has loaded.
            Assert.True(EngineHost.RunUntil(() => Story != null && Story.firstUnit_cutscene_Object.activeSelf, 20f));
            Assert.False(GameManager.fpsController.enabled);
            Assert.True(EngineHost.RunUntil(() => GameManager.fpsController.enabled, 5f));
        }

        /// <summary>The chairs pushed off the drawing (trigger 4: the planks fall), the chalk from the cupboard let go
        /// over the drawing (trigger 5); the player ends facing +x by the drawing.</summary>
        static void CloseTheCircle()
        {
            Walk(KeyCode.W, () => At.z >= 11.6f);
            Look(0f, -22.5f);
            Look(-45f, 0f);
            Push(() => GameObject.Find("Chair Left").transform.position.x < -1.3f);
            Walk(KeyCode.S, () => At.x >= 0f);
            Look(90f, 0f);
            Push(() => GameObject.Find("Chair Right").transform.position.x > 1.3f);
            Walk(KeyCode.S, () => At.x <= 0f);
            Look(-45f, 22.5f);

            Assert.True(EngineHost.RunUntil(() => !Story.planks_Static.activeSelf, 10f));
            GameObject chalk = GameObject.Find("Chalk");
            Walk(KeyCode.W, () => At.z >= 13.45f);
            Look(45f, 0f);
            // Mouse0 stays down from here through the walks until LetGo releases the chalk over
            // the drawing.
            Input.SetKey(KeyCode.Mouse0, true);
            Assert.True(EngineHost.RunUntil(() => Held(chalk), 2f));
            // Facing +x, D strafes toward -z.
            Walk(KeyCode.D, () => At.z <= 10.8f);
            Walk(KeyCode.S, () => At.x <= -0.8f);
            LetGo(chalk);
            Assert.True(EngineHost.RunUntil(() => !chalk.activeSelf, 1f));
        }

        /// <summary>Facing -x by the drawing: to the alcove (a hand short of its shelf, so that the item held comes
        /// off it clear of its edge), the item held, back over the circle and let go there.</summary>
        static void CarryIntoTheCircle(GameObject item)
        {
            // The mouse turns two degrees per unit here, so Look(45, 0) is a quarter turn to the
            // right and Look(90, 0) a half turn; from the +x that CloseTheCircle leaves, this
            // faces -x.
            if (GameManager.playerObject.transform.forward.x > 0f)
            {
                Look(90f, 0f);
            }
            Walk(KeyCode.W, () => At.x <= -2f);
            float z = item.transform.position.z;
            // Facing -x, A strafes toward -z and D toward +z; the 0.08 band lines the player up
            // with the item on the shelf.
            Walk(At.z > z ? KeyCode.A : KeyCode.D, () => Mathf.Abs(At.z - z) < 0.08f);
            Input.SetKey(KeyCode.Mouse0, true);
            Assert.True(EngineHost.RunUntil(() => Held(item), 2f));
            Walk(KeyCode.S, () => At.x >= 0.8f);
            LetGo(item);
        }

        /// <summary>The tainted object burnt and call 13 over, then out the back into trigger 14, facing +z.</summary>
        static void PlayToTriggerFourteen()
        {
            StartDemo();
            CloseTheCircle();
            GameObject musicBox = Object.FindObjectOfType<ChalkCircleScript>().targetDropIn;
            CarryIntoTheCircle(musicBox);
            Assert.True(EngineHost.RunUntil(() => PhoneAudio.lastPlayed == Call(12), 15f));
            Assert.True(EngineHost.RunUntil(() => !Phone.isCallCutscenePlaying(), 7f));
            Walk(KeyCode.W, () => At.x <= 0f);
            Look(45f, 0f);
            GameObject fourteen = GameObject.Find("Trigger 14");
            // Trigger 14 goes inactive once entered, which is what ends the walk.
            Walk(KeyCode.W, () => !fourteen.activeSelf);
            Assert.True(EngineHost.RunUntil(() => PhoneAudio.lastPlayed == Call(13), 0.5f));
        }

        // Holds the key (walking) until the player gets there
        static void Walk(KeyCode key, System.Func<bool> there)
        {
            // Each walk has five seconds to arrive, or the test fails here.
            Input.SetKey(key, true);
            Assert.True(EngineHost.RunUntil(there, 5f));
            Input.SetKey(key, false);
            // One frame after the key is released lets the stop register before the next step
            // reads the position.
            EngineHost.Frame();
        }

        // Fire1 held on the chair while walking into it
        static void Push(System.Func<bool> off)
        {
            Input.SetKey(KeyCode.Mouse0, true);
            Walk(KeyCode.W, off);
            // Released after the walk so a later pick-up starts from a fresh press.
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Frame();
        }

        static void Look(float dx, float dy)
        {
            Input.MoveMouse(dx, dy);
            EngineHost.Frame();
        }

        static bool Held(GameObject item)
        {
            // Within 10 cm of the holding point counts as held.
            return Vector3.Distance(item.transform.position, GameManager.playerBehaviourScript.itemHoldingPos.position) < 0.1f;
        }

        // Once the held item has caught up with the hand, Fire1 is let go
        static void LetGo(GameObject item)
        {
            // Walking can leave the item trailing the hand, so it is only released once it is back
            // within 0.1 of the holding point.
            Assert.True(EngineHost.RunUntil(() => Held(item), 2f));
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Frame();
        }
        #endregion
    }
}
