// The house's clues, haunted props, sound spots, scripted scares and triggers, as the level's scenes place them: the
// player walks to them, stares at them through the phone camera, carries things to them.
using System.Linq;
using Example.Scenes;
using Example.Scenes.Level;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test starts over from World.Reset, through House.Load (the two level scenes, the
    /// night's opening unplayed), House.NightWithTheCamera or a started Nightmare night, so no test
    /// relies on state another one left behind.
    /// </summary>
    public class ClueTests
    {
        #region Seen through the phone camera
        [Fact]
        public void ObservedClueShowsItsTextStopsTheOtherNarrationAndFades()
        {
            // The observation tests need the phone camera unlocked; NightWithTheCamera waits up to
            // 15 s for it and fails the test if it never comes.
            House.NightWithTheCamera();
            Transform diary = World.Find<ClueItemScript>("Diary").transform;
            Transform photo = World.Find<ClueItemScript>("Photograph").transform;
            AudioSource diaryText = diary.gameObject.GetComponentInChildren<AudioSource>(true);
            AudioSource photoText = photo.gameObject.GetComponentInChildren<AudioSource>(true);
            // Standing at the midpoint of the two clues' z lets both be looked at from one spot,
            // so the second clue needs only a turn of the view, not a walk.
            House.WalkToStudyView((diary.position.z + photo.position.z) / 2f);
            House.Look(diary.position);

            // The right button stays held from here through the photograph's check; the camera
            // stare lasts as long as it is down.
            Input.SetKey(KeyCode.Mouse1, true);
            Assert.True(EngineHost.RunUntil(() => diaryText.gameObject.activeInHierarchy, 3f));
            // The text object can appear before its narration starts, so half a second more passes
            // before isPlaying is checked.
            EngineHost.Run(0.5f);
            Assert.True(diaryText.isPlaying);
            // The clip on the source must be the very clip the text's FloatingTextScript names as
            // its narration, not merely some clip.
            Assert.Same(diaryText.GetComponent<FloatingTextScript>().narrativeAudio, diaryText.clip);
            Vector3 toCamera = GameManager.playerCamera.transform.position - diaryText.transform.position;
            // The text's forward points along the line to the camera within 1 degree, so it faces
            // whoever stares at it wherever the player stands.
            Assert.True(Vector3.Angle(diaryText.transform.forward, toCamera) < 1f);

            // The photograph while the diary's text still shows: its own narration replaces the diary's
            House.Look(photo.position);
            Assert.True(EngineHost.RunUntil(() => photoText.gameObject.activeInHierarchy, 3f));
            Assert.True(photoText.isPlaying);
            Assert.True(diaryText.gameObject.activeInHierarchy);
            // The diary's text is still shown but its audio has stopped: a new clue's narration
            // cuts off the one already playing rather than overlapping it.
            Assert.False(diaryText.isPlaying);

            // Looked away from, the texts fade and go
            Input.SetKey(KeyCode.Mouse1, false);
            // 3.5 s after the button is let go both texts must be gone, which bounds how long the
            // fade may take.
            EngineHost.Run(3.5f);
            Assert.False(diaryText.gameObject.activeInHierarchy);
            Assert.False(photoText.gameObject.activeInHierarchy);
            // The walk, the stares and the fades must have raised no exception in any component.
            Assert.Equal(0, EngineHost.ExceptionCount);
        }

        [Fact]
        public void ObservedPaintingShowsTheWritingAndTheDummySpiritThatVanishesHeldInTheCamera()
        {
            House.NightWithTheCamera();
            Transform painting = World.Find<ObserveEnableScript>("Painting").transform;
            GameObject writing = World.Find<Transform>("Bloody Writing").gameObject;
            MGDummyPhoneCameraViewObject dummy = World.Find<MGDummyPhoneCameraViewObject>("Dummy Spirit");
            House.WalkToStudyView(painting.position.z);
            House.Look(painting.position);
            // The dummy spirit starts hidden; only the painting's observation makes it appear,
            // together with the writing.
            Assert.False(dummy.gameObject.activeSelf);

            Input.SetKey(KeyCode.Mouse1, true);
            Assert.True(EngineHost.RunUntil(() => writing.activeSelf, 3f));
            Assert.True(dummy.gameObject.activeSelf);

            // In the phone camera, within 15 m, for 1.5 s: the dummy goes in its dead particles, and its writing with it
            EngineHost.Run(1f);
            // One second after it appears the dummy is still there, and the next second it must
            // go: together they bracket the 1.5 s it must be held in the camera.
            Assert.True(dummy.gameObject.activeSelf);
            Assert.True(EngineHost.RunUntil(() => !dummy.gameObject.activeSelf, 1f));
            Assert.False(writing.activeSelf);
            // Some active DeadParticleScript within 2 m of the dummy's last position is the sign
            // that it vanished through its dead particles rather than just being switched off.
            Assert.Contains(EngineHost.AllComponents<DeadParticleScript>(), p => p.gameObject.activeInHierarchy && Vector3.Distance(p.transform.position, dummy.transform.position) < 2f);
            // The painting, still stared at, shows nothing again
            EngineHost.Run(1f);
            // A second more of staring brings nothing back: the writing and the dummy are used up
            // once the dummy vanishes.
            Assert.False(writing.activeSelf);
            Assert.Equal(0, EngineHost.ExceptionCount);
        }

        [Fact]
        public void ObservedWoodenHorseStartsRockingWithItsSound()
        {
            House.NightWithTheCamera();
            WoodenHorseAnimationScript horse = World.Find<WoodenHorseAnimationScript>("Wooden Horse");
            House.WalkToStudyView(horse.transform.position.z);
            // The view is aimed 1.2 m above the horse's origin, and 1.5 s pass without the button:
            // looking alone must not start the rocking.
            House.Look(horse.transform.position + Vector3.up * 1.2f);
            EngineHost.Run(1.5f);
            Assert.False(horse.woodenHorseAnimator.GetBool("Move"));

            Input.SetKey(KeyCode.Mouse1, true);
            Assert.True(EngineHost.RunUntil(() => horse.woodenHorseAnimator.GetBool("Move"), 3f));
            Assert.True(horse.audioSource.isPlaying);
            // The source's clip last started must be the horse's own clip, so the rocking's sound
            // is the one played.
            Assert.Same(horse.audioClip, horse.audioSource.lastPlayed);
        }

        [Fact]
        public void FakeRoomCameraShowsTheTargetItemsCopyOnlyInTheGallery()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // No camera unlock is needed: the number keys switch the phone's views directly, and
            // the fake-room camera starts off.
            GameObject view = World.Find<FakeRoomScript>("Fake Room").fakeRoomCamera;
            Transform copies = World.Find<Transform>("Fake Room Item Point");
            Assert.False(view.activeSelf);

            World.Press(KeyCode.Alpha4);
            // One frame after the key press lets the scripts read the key and switch the view.
            EngineHost.Frame();
            Assert.True(view.activeSelf);
            // Single throws unless exactly one copy under the item point is active, so this also
            // checks that only the target item's copy is shown.
            Transform copy = copies.Cast<Transform>().Single(c => c.gameObject.activeSelf);
            // A 0.3 m box about the copy must lie within the fake-room camera's frustum planes, so
            // the copy is really in its view.
            Assert.True(GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(view.GetComponent<Camera>()), new Bounds(copy.position, new Vector3(0.3f, 0.3f, 0.3f))));

            World.Press(KeyCode.Alpha2);
            EngineHost.Frame();
            // Another mode's key turns the fake-room view off again.
            Assert.False(view.activeSelf);
        }
        #endregion

        #region Sound spots
        [Fact]
        public void SoundSpotRecordsItsTrackForWhoStaysItsLengthWithTwoSecondsOfGrace()
        {
            // The night's opening ends in the phone's listening mode, which shows the sound spots
            World.Reset();
            World.StartNight("Nightmare");
            SoundMemoryScript spot = World.Find<SoundMemoryScript>("Music Box");
            AudioSource sound = spot.GetComponent<AudioSource>();
            GameObject memory = World.Find<Transform>("Music Box Memory").gameObject;
            // A spot 2.2 m south of the music box is close enough to hear its noise but outside
            // the radius where recording happens.
            Vector3 near = spot.transform.position + new Vector3(0f, 0f, -2.2f);
            House.WalkTo(new Vector3(0f, 0f, 4f), 0.3f);
            House.WalkTo(new Vector3(near.x, 0f, 4f), 0.3f);
            // The three legs go by z 4 to keep clear of the circles where pick-ups and candles may
            // lie, which would stop the walk.
            House.WalkTo(near, 0.3f);
            EngineHost.Run(0.5f);
            Assert.Same(spot.noiseSound, sound.clip);
            Assert.True(sound.isPlaying);

            // Inside the record radius: the track, recorded after its length; stepping out a second keeps the progress
            House.WalkTo(spot.transform.position, 0.4f);
            // Three seconds inside change the clip to the track; the memory still needs the
            // track's whole length.
            EngineHost.Run(3f);
            Assert.Same(spot.soundTrack, sound.clip);
            House.WalkTo(near, 0.3f);
            EngineHost.Run(1f);
            // Stepping out puts the noise back, but one second outside is within the two-second
            // grace, so the progress is kept.
            Assert.Same(spot.noiseSound, sound.clip);
            Assert.False(memory.activeSelf);
            House.WalkTo(spot.transform.position, 0.4f);
            // Out again past the grace, the progress goes: back in, the track takes its whole length again
            House.WalkTo(near, 0.3f);
            // Three seconds outside exceed the two-second grace, so the progress is lost.
            EngineHost.Run(3f);
            House.WalkTo(spot.transform.position, 0.4f);
            EngineHost.Run(spot.soundTrack.length - 2f);
            // Had the progress survived, the earlier 3 s plus these length − 2 s would exceed the
            // track's length; the memory still hidden proves the count restarted.
            Assert.False(memory.activeSelf);
            House.WalkTo(near, 0.3f);
            EngineHost.Run(1f);
            House.WalkTo(spot.transform.position, 0.4f);
            // One second out is within grace, so the time already spent inside counts and a
            // further length − 2 s is enough to finish the recording.
            Assert.True(EngineHost.RunUntil(() => memory.activeSelf, spot.soundTrack.length - 2f));
            // Once recorded, the spot switches itself off and the memory object takes its place.
            Assert.False(spot.gameObject.activeSelf);
        }
        #endregion

        #region Haunted props
        [Fact]
        public void HallLampFlickersAsThePlayerLeavesTheScareAndEndsLit()
        {
            House.Load();
            FlickingLightEffect flicker = World.Find<FlickingLightEffect>("Hall Lamp");
            Light bulb = flicker.light;
            // Walking into the south row at the scare's x sets off the scare; the player is freed
            // when the controller is enabled again.
            House.WalkIntoSouthRow(HouseClues.ScareX);
            Assert.True(EngineHost.RunUntil(() => GameManager.fpsController.enabled, 10f));
            Assert.True(bulb.enabled);

            House.WalkTo(new Vector3(HouseClues.ScareX, 0f, -6f), 0.3f);
            int switches = 0;
            bool last = bulb.enabled;
            // Each frame counts a change of the bulb's state; four changes within one flicking
            // time show it really flickers, not a single switch.
            Assert.True(EngineHost.RunUntil(() =>
            {
                switches += bulb.enabled != last ? 1 : 0;
                last = bulb.enabled;
                return switches >= 4;
            }, flicker.flickingTime));
            Assert.Contains(EngineHost.AllComponents<AudioSource>(), s => s.clip == flicker.flickingSound && s.isPlaying);
            // Another full flicking time later the lamp must end lit, not left dark.
            EngineHost.Run(flicker.flickingTime);
            Assert.True(bulb.enabled);
        }

        [Fact]
        public void MirrorReRendersItsReflectionWhileThePlayerStandsBeforeIt()
        {
            House.Load();
            ReflectionProbe probe = World.Find<ReflectionProbe>("Mirror");
            int render = probe.RenderProbe();
            EngineHost.Run(1f);
            // The test's own call raised the count by one and nothing else did: far from the
            // mirror it does not render.
            Assert.Equal(render + 1, probe.RenderProbe());

            House.WalkTo(new Vector3(0f, 0f, 4f), 0.3f);
            House.WalkTo(probe.transform.position, 1.5f);
            render = probe.RenderProbe();
            EngineHost.Run(1f);
            // One render a physics step while the player stays
            Assert.InRange(probe.RenderProbe() - render, 1f / Time.fixedDeltaTime - 2f, 1f / Time.fixedDeltaTime + 2f);
        }

        [Fact]
        public void NurseryDustFallsAboveThePlayerIndoorsAndGoesBackOutside()
        {
            House.Load();
            Transform dust = World.Find<RoofDustParticleScript>("Roof Dust").transform;
            Transform pool = dust.parent;
            Transform player = GameManager.playerObject.transform;
            Transform nursery = World.Find<IndoorDetection>("Nursery").transform;

            House.WalkTo(new Vector3(0f, 0f, nursery.position.z), 0.5f);
            House.WalkTo(nursery.position, 0.5f);
            EngineHost.Run(0.5f);
            // The expected dust point is 0.5 m ahead of the player, 0.2 m to the right, and half
            // the player's height plus 2 m above; a player scaled 2 high gives 3 m above his
            // position.
            Vector3 above = player.position + player.forward * 0.5f + player.right * 0.2f + Vector3.up * (player.localScale.y / 2f + 2f);
            Assert.True(Vector3.Distance(above, dust.position) < 0.01f);

            House.WalkTo(new Vector3(0f, 0f, nursery.position.z), 0.5f);
            House.WalkTo(Vector3.zero, 0.5f);
            EngineHost.Frame();
            // Back outside, the dust returns to its pool's position in the same frame.
            Assert.Equal(pool.position, dust.position);

            // In and out twice more, then staying in: the dust still decides at most once a decision time
            House.WalkTo(new Vector3(0f, 0f, nursery.position.z), 0.5f);
            // Three quick visits of 1.5 s each press the dust to decide over and over before the
            // long stay below.
            for (int visit = 0; visit < 3; visit++)
            {
                House.WalkTo(nursery.position, 0.5f);
                EngineHost.Run(1.5f);
                House.WalkTo(new Vector3(0f, 0f, nursery.position.z), 0.5f);
            }
            House.WalkTo(nursery.position, 0.5f);
            ParticleSystem particles = dust.GetComponent<ParticleSystem>();
            // Stopping the particles, and stopping them again each time they restart, turns every
            // new fall into one count.
            particles.Stop();
            int falls = 0;
            for (float time = 0f; time < 10f; time += Time.deltaTime)
            {
                EngineHost.Frame();
                if (particles.isPlaying)
                {
                    falls++;
                    particles.Stop();
                }
            }
            // At least one fall in 10 s, and at most one per decision time plus one; a 2 s
            // decision time allows up to 6.
            Assert.InRange(falls, 1, 10f / dust.GetComponent<RoofDustParticleScript>().timeToCheckingDecision + 1f);
        }

        [Fact]
        public void ColdSpotHeatsTheDirectorOnlyWhileThePlayerIsInside()
        {
            // Before the night's clock runs the director is off: the cold spot is the only heat
            House.Load();
            DirectorSystemScript director = DirectorSystemScript.directorSystem;
            HeatZoneScript cold = World.Find<HeatZoneScript>("Cold Spot");
            House.WalkTo(new Vector3(HouseClues.ColdSpotX, 0f, -6f), 0.3f);
            // With the night's opening unplayed the director adds no heat, so standing outside the
            // cold spot leaves it at 0.
            Assert.Equal(0f, director.currentHeat);

            House.WalkTo(new Vector3(HouseClues.ColdSpotX, 0f, HouseClues.SouthRowZ), 0.3f);
            float heat = director.currentHeat;
            EngineHost.Run(2f);
            // Two seconds inside add 2 × heatZoneHeat, checked to one decimal; a heat of 0.5 a
            // second gives +1.0.
            Assert.Equal(heat + 2f * cold.heatZoneHeat, director.currentHeat, 1);

            House.WalkTo(new Vector3(HouseClues.ColdSpotX, 0f, -6f), 0.3f);
            heat = director.currentHeat;
            EngineHost.Run(2f);
            // Outside the spot the heat must not change at all, so exact equality is used.
            Assert.Equal(heat, director.currentHeat);
        }

        [Fact]
        public void BumpedBucketKnocksAsLoudAsTheBump()
        {
            House.Load();
            KnockingSoundControl bucket = World.Find<KnockingSoundControl>("Bucket");
            Assert.False(bucket.audioSource.isPlaying);

            House.WalkTo(bucket.transform.position, 0.2f);

            Assert.True(bucket.audioSource.isPlaying);
            Assert.Same(bucket.knockSound, bucket.audioSource.clip);
            // The player's body at walking speed against the bucket's
            float impulse = GameManager.fpsController.movementSettings.ForwardSpeed / (1f / GameManager.playerObject.GetComponent<Rigidbody>().mass + 1f / bucket.GetComponent<Rigidbody>().mass);
            Assert.Equal(impulse / 10f, bucket.audioSource.volume, 1);
            EngineHost.Run(bucket.knockSound.length + 0.1f);
            // After the knock's length the bucket's source is disabled, not merely stopped.
            Assert.False(bucket.audioSource.enabled);
        }
        #endregion

        #region Scripted scares and triggers
        [Fact]
        public void ScareTriggerFreezesThePlayerScreamsTurnsTheViewToTheGhostAndBack()
        {
            House.Load();
            JumpScareForceLookGhost ghost = World.Find<JumpScareForceLookGhost>("Scare Ghost");
            Transform view = GameManager.playerCamera.transform;
            PlayerStatusScript status = GameManager.playerSS;
            House.WalkTo(new Vector3(HouseClues.ScareX, 0f, -6f), 0.3f);
            // The view is aimed along the scare's x into the south row so that holding W walks
            // straight into its trigger.
            House.Look(new Vector3(HouseClues.ScareX, view.position.y, HouseClues.SouthRowZ));
            Quaternion before = view.rotation;
            float bravery = status.braveryData.currentBravery;

            Input.SetKey(KeyCode.W, true);
            Assert.True(EngineHost.RunUntil(() => ghost.gameObject.activeSelf, 2f));
            // W is let go as soon as the ghost appears, so any later stillness comes from the
            // scare, not from the key.
            Input.SetKey(KeyCode.W, false);
            EngineHost.Frame();
            Assert.False(GameManager.fpsController.enabled);
            // The scare costs exactly the ghost's braveryMinusValue, to one decimal.
            Assert.Equal(bravery - ghost.braveryMinusValue, status.braveryData.currentBravery, 1);
            Assert.True(ghost.GetComponent<AudioSource>().isPlaying);
            // Within the scream's length the view is turned to within 5 degrees of the ghost.
            Assert.True(EngineHost.RunUntil(() => Vector3.Angle(view.forward, ghost.transform.position - view.position) < 5f, ghost.screamClip.length));

            // After the scream the ghost goes and the view comes back to where it was
            Assert.True(EngineHost.RunUntil(() => !ghost.gameObject.activeSelf, ghost.screamClip.length + 3f));
            Assert.True(GameManager.fpsController.enabled);
            // Once the ghost is gone the view's rotation is back within 1 degree of where it was
            // before the scare.
            Assert.True(Quaternion.Angle(before, view.rotation) < 1f);
            Assert.Equal(0, EngineHost.ExceptionCount);
        }

        [Fact]
        public void KitchenSpiritsShakeTheCupboardAndBlastTheChairWhoseCrashCostsBravery()
        {
            House.Load();
            GameObject cupboard = World.Find<Transform>("Cupboard").gameObject;
            KnockingSoundControl chair = World.Find<KnockingSoundControl>("Kitchen Chair");
            // The scripted agents are gathered before the walk; none of them may be active before
            // the trigger or while the scares play out.
            ScriptedAgent[] agents = EngineHost.AllComponents<ScriptedAgent>().ToArray();
            Vector3 chairAt = chair.transform.position;
            Quaternion cupboardAt = cupboard.transform.rotation;
            House.WalkTo(new Vector3(0f, 0f, -6f), 0.3f);
            House.WalkTo(new Vector3(HouseClues.KitchenX, 0f, -6f), 0.3f);
            Assert.DoesNotContain(agents, a => a.gameObject.activeSelf);

            House.WalkTo(new Vector3(HouseClues.KitchenX, 0f, HouseClues.SouthRowZ), 0.3f);
            float bravery = GameManager.playerSS.braveryData.currentBravery;
            Assert.True(EngineHost.RunUntil(() => cupboard.GetComponent<ShakingScript>() != null, 2f));
            Assert.True(cupboard.GetComponent<AudioSource>().isPlaying);
            EngineHost.Run(0.3f);
            // 0.3 s into the shake the cupboard's rotation differs from its rest, so the
            // ShakingScript is really moving it.
            Assert.NotEqual(cupboardAt, cupboard.transform.rotation);
            Assert.True(EngineHost.RunUntil(() => chair.audioSource.isPlaying, 3f));
            Assert.True(Vector3.Distance(chairAt, chair.transform.position) > 0.5f);
            // The chair's crash lowers the player's bravery by more than 0.1.
            Assert.True(GameManager.playerSS.braveryData.currentBravery < bravery - 0.1f);
            Assert.DoesNotContain(agents, a => a.gameObject.activeSelf);

            // The shaking ends, the cupboard as it was
            Assert.True(EngineHost.RunUntil(() => cupboard.GetComponent<ShakingScript>() == null, 2f));
            // Once the shaking ends, the cupboard's rotation is restored exactly.
            Assert.Equal(cupboardAt, cupboard.transform.rotation);
        }

        [Fact]
        public void CreakingFloorPlaysTheFootstepsAboveOnlyTheFirstTime()
        {
            House.Load();
            OnTriggerPlaysound creak = World.Find<OnTriggerPlaysound>("Creaking Floor");
            House.WalkIntoSouthRow(HouseClues.CreakX);
            Assert.True(creak.soundPlayPoint.isPlaying);
            Assert.Same(creak.soundClip, creak.soundPlayPoint.lastPlayed);

            House.WalkTo(new Vector3(HouseClues.CreakX, 0f, -6f), 0.3f);
            EngineHost.Run(creak.soundClip.length);
            House.WalkTo(new Vector3(HouseClues.CreakX, 0f, HouseClues.SouthRowZ), 0.3f);
            // Leaving, letting the clip finish and walking in again plays nothing: the trigger
            // sounds once.
            Assert.False(creak.soundPlayPoint.isPlaying);
        }

        [Fact]
        public void ToyCarPutBackInTheToyBoxSendsTheChildSpiritToIt()
        {
            House.Load();
            GameObject car = World.Find<Transform>("Toy Car").gameObject;
            Transform box = World.Find<SpecificTargetDetectTriggerEvent>("Toy Box").transform;
            NavMeshHelper child = World.Find<NavMeshHelper>("Child Spirit");
            House.WalkTo(new Vector3(0f, 0f, car.transform.position.z), 0.3f);
            House.WalkTo(car.transform.position, 1.2f);
            House.Look(car.transform.position);

            // Mouse0 held while looking at the car picks it up; the car follows the hold point
            // until the button is let go.
            Input.SetKey(KeyCode.Mouse0, true);
            EngineHost.Run(0.5f);
            House.WalkTo(box.position, 0.9f);
            EngineHost.Run(0.6f);
            Assert.True(Vector3.Distance(car.transform.position, GameManager.playerBehaviourScript.itemHoldingPos.position) < 0.1f);
            // While the car is still held in the box the child spirit stays at its first path
            // point.
            Assert.Equal(child.pathPoints[0].position, child.transform.position);
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Run(1f);

            // Dropped in the box, the car sets the child's NavMeshAgent toward the second path
            // point.
            Assert.Equal(child.pathPoints[1].position, child.GetComponent<NavMeshAgent>().destination);
            // The child must then reach that point within 0.1 m on the ground plane within 5 s.
            Assert.True(EngineHost.RunUntil(() => House.Flat(child.transform.position - child.pathPoints[1].position) < 0.1f, 5f));
        }

        [Fact]
        public void BooksTakenOffTheShelfShowTheNoteBehindOnceBothAreOff()
        {
            House.Load();
            ItemClearChecker shelf = World.Find<ItemClearChecker>("Bookshelf Books");
            GameObject[] books = shelf.targetObject.ToArray();
            GameObject note = World.Find<Transform>("Note Behind The Books").gameObject;
            House.WalkTo(new Vector3(0f, 0f, 10.5f), 0.2f);
            House.WalkTo(new Vector3(12.5f, 0f, 10.5f), 0.2f);
            // The route goes north, then east along z 10.5, to 1.5 m west of the shelf, from where
            // each book can be reached.
            House.WalkTo(shelf.transform.position - new Vector3(1.5f, 0f, 0f), 0.2f);

            for (int i = 0; i < books.Length; i++)
            {
                // Checked before each book is taken, so the note stays hidden as long as any book
                // remains on the shelf.
                Assert.False(note.activeSelf);
                House.Look(books[i].transform.position);
                // A half-second press picks the book up and the release drops it, taking it off
                // the shelf.
                Input.SetKey(KeyCode.Mouse0, true);
                EngineHost.Run(0.5f);
                Input.SetKey(KeyCode.Mouse0, false);
                EngineHost.Run(0.5f);
            }
            Assert.True(note.activeSelf);
        }

        [Fact]
        public void DollDroppedOutOfTheHouseComesBackBesideThePlayer()
        {
            House.Load();
            // The doll lying nearest the east wall (the first one waits hidden until the gallery mode)
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList.Skip(1).OrderByDescending(d => d.transform.position.x).First();
            House.WalkTo(doll.transform.position, 1.2f);
            House.Look(doll.transform.position);
            Input.SetKey(KeyCode.Mouse0, true);
            EngineHost.Run(0.5f);

            // Held against the east wall (by the study, clear of the cabinet and the clues), the doll stays in
            Transform player = GameManager.playerObject.transform;
            House.WalkTo(new Vector3(10f, 0f, 2.85f), 0.2f);
            House.WalkTo(new Vector3(14.5f, 0f, 2.85f), 0.1f);
            // Walked against the east wall, the held doll stays short of x 14.9, inside the house.
            Assert.True(doll.transform.position.x < 14.9f);
            // Let go out of the house (as through a window, which the plain house has not), it falls outside
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Frame();
            // After release, the doll is moved 1.5 m east, past the wall, as if dropped through a
            // window.
            doll.transform.position += new Vector3(1.5f, 0f, 0f);
            EngineHost.Run(1f);
            // A second later the doll lies within 0.5 m on the ground plane of the point one metre
            // behind the player.
            Assert.True(House.Flat(doll.transform.position - (player.position - player.forward)) < 0.5f);
        }
        #endregion
    }

    /// <summary>The player's ways about the house: the mouse turns the view, W walks, the buttons act.</summary>
    public static class House
    {
        /// <summary>The level's two scenes, loaded as the menu loads them, with the night's opening not yet played.</summary>
        public static void Load()
        {
            World.Reset();
            World.Load(GameScenes.Level[0]);
            SceneManager.LoadScene(GameScenes.Level[1], LoadSceneMode.Additive);
            // Two frames are run after loading before any test acts on the scenes' objects.
            EngineHost.Frame();
            EngineHost.Frame();
        }

        /// <summary>A Nightmare night whose first doll has been dropped on the circle: the phone's camera is unlocked.</summary>
        public static void NightWithTheCamera()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];
            // Moving the first doll onto the first candle's collider counts as dropping it on the
            // circle.
            doll.transform.position = GameManager.GMSelf.nineSideGram.Candle[0].candleCollider.transform.position;
            // The wait ends when the phone's camera flag is set, or fails after 15 s.
            Assert.True(EngineHost.RunUntil(() => GameManager.playerAnimation.phoneFunction.camera, 15f));
        }

        /// <summary>Turns the view to the point with one move of the mouse.</summary>
        public static void Look(Vector3 point)
        {
            Transform body = GameManager.playerObject.transform;
            Transform eyes = GameManager.playerCamera.transform;
            Vector3 to = point - eyes.position;
            // Atan2(x, z) gives the heading with 0 along +z; DeltaAngle takes the signed shortest
            // turn, so from 350° to a point at heading 45° the yaw is 55°.
            float yaw = Mathf.DeltaAngle(body.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
            // DeltaAngle(0, x) turns the camera's local pitch into −180..180, so 350° counts as
            // −10°, and this is added to the point's elevation angle.
            float pitch = Mathf.Atan2(to.y, Flat(to)) * Mathf.Rad2Deg + Mathf.DeltaAngle(0f, eyes.localEulerAngles.x);
            UnityStandardAssets.Characters.FirstPerson.MouseLook mouse = GameManager.fpsController.mouseLook;
            // Dividing by the mouse look's sensitivities makes its scaling give back the wanted
            // angles in a single move.
            Input.MoveMouse(yaw / mouse.XSensitivity, pitch / mouse.YSensitivity);
            EngineHost.Frame();
        }

        /// <summary>Walks (W held, the view level) toward the point until it is this near. The tests' walks keep clear
        /// of the spots where pick-ups and candles may lie (circles of 4 to 8 m about the start): they stop the player
        /// as walls do.</summary>
        public static void WalkTo(Vector3 point, float within)
        {
            Vector3 eyes = GameManager.playerCamera.transform.position;
            // Aiming at eye height keeps the view level, so W walks across the floor rather than
            // tilting the view.
            Look(new Vector3(point.x, eyes.y, point.z));
            Input.SetKey(KeyCode.W, true);
            bool arrived = EngineHost.RunUntil(() => Flat(GameManager.playerObject.transform.position - point) <= within, 10f);
            Input.SetKey(KeyCode.W, false);
            // W is released and a frame run before the check, so a failed walk does not leave the
            // key held into later steps.
            EngineHost.Frame();
            Assert.True(arrived, "walked to " + point);
        }

        /// <summary>Walks into the walk-in trigger of the south row at this x: south to z -6, along it, and in.</summary>
        public static void WalkIntoSouthRow(float x)
        {
            WalkTo(new Vector3(0f, 0f, -6f), 0.3f);
            WalkTo(new Vector3(x, 0f, -6f), 0.3f);
            // The last leg goes north at the given x into the trigger at the south row's z.
            WalkTo(new Vector3(x, 0f, HouseClues.SouthRowZ), 0.3f);
        }

        /// <summary>North from the start, then east to where the study's things at this z are looked at from.</summary>
        public static void WalkToStudyView(float z)
        {
            WalkTo(new Vector3(0f, 0f, z), 0.2f);
            // The study's things are looked at from the same x, StudyViewX, at whatever z the
            // caller gives.
            WalkTo(new Vector3(HouseClues.StudyViewX, 0f, z), 0.2f);
        }

        public static float Flat(Vector3 v)
        {
            // Distance on the ground plane only: the height is ignored, so a point on a table
            // counts as reached from the floor beside it.
            return Mathf.Sqrt(v.x * v.x + v.z * v.z);
        }
    }
}
