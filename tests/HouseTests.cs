// The house's props and the player's rig, each through the scene the host builds and the player's own input: the
// left hand's reach, the phone's sway, the camera's catch overlays, doors dragged open (and heard), the starting
// doors (locked, they hold the player in), the two key doors, the door a trigger pushes, the drawer, the chest, the
// pushable wardrobe, the locker, a vault, the colour button and the exit.
using System;
using Example.Scenes;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts from World.Reset, either directly or through NewGame, and drives the player
    /// only by keys, mouse and engine time. No test depends on another's state.
    /// </summary>
    public class HouseTests
    {
        [Fact]
        public void LeftHandReachesForTheDoorUnderTheCrosshair()
        {
            NewGame();
            Animator body = GameManager.playerObject.GetComponent<Animator>();
            EngineHost.Run(0.6f);
            // This baseline makes the later weight of 1 mean that something came into reach. The
            // first 0.6 s let the level settle.
            Assert.Equal(0f, body.GetLayerWeight(3));

            Look(90f, 0f);
            // The player faces +x after the 90° turn, and x 8 stops him short of the hall door,
            // which the door tests reach at 8.4.
            WalkUntil(() => Player.x >= 8f);
            // A second for the layer weight to reach exactly 1, which is what the assertion
            // demands.
            EngineHost.Run(1f);

            Assert.Equal(1f, body.GetLayerWeight(3));
            Assert.True(body.GetIKPositionWeight(AvatarIKGoal.LeftHand) > 0f);
        }

        [Fact]
        public void PhoneSwaysWithTheMouseAndSettles()
        {
            NewGame();
            Transform container = World.Find<RotationFollowScript>("Phone Container").transform;

            Look(20f, 0f);
            // This is checked in the same frame the mouse moved, since Look runs one frame. The
            // sway lags the turn, so a right turn leaves the container off to the left.
            Assert.True(container.localPosition.x < 0f);
            Assert.True(Quaternion.Angle(Quaternion.identity, container.localRotation) > 1f);
            EngineHost.Run(2f);
            // After two idle seconds it is back within 1 mm of its rest position.
            Assert.True(container.localPosition.magnitude < 0.001f);
        }

        [Fact]
        public void CameraOverlaysFollowTheCatchAndTheDeath()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            // At 0.05 s per game minute an hour passes in 3 s, so the deadline comes well inside
            // the 15 s wait below.
            gm.gameSetting.secondsToMinute = 0.05f;
            Animator overlay = World.Find<CameraCatchEffectScript>("Camera Catch Effect").GetComponent<Animator>();
            GameObject killer = gm.overtimeKillerSpiritManager.awakening.overtimSpirit;
            Assert.True(EngineHost.RunUntil(() => killer.activeSelf, 15f));
            Assert.False(overlay.GetBool("Catch"));

            // The deadline's killer screams (it holds the player), then kills (its clip's events)
            Assert.True(EngineHost.RunUntil(() => overlay.GetBool("Catch"), 2f));
            // Dead is still false here, so the order is checked: Catch first, then Dead.
            Assert.False(overlay.GetBool("Dead"));
            Assert.True(EngineHost.RunUntil(() => overlay.GetBool("Dead"), 5f));
        }

        [Fact]
        public void HallDoorHeldAndDraggedInViewOpensWithItsOpeningSound()
        {
            NewGame();
            DoorInteractionPhysicsScript door = World.Find<DoorInteractionPhysicsScript>("Hall Door");
            // From close by, where the view holds the leaf above the hinge
            Look(90f, 0f);
            WalkUntil(() => Player.x >= 8.4f);
            // This guards the drag below: if the door is not in view, the grab would miss and the
            // angle check would fail for the wrong reason.
            Assert.True(door.GetComponent<Renderer>().isVisible);

            // The drag is 0.1 s of Fire1 held, then four frames of 20 units upward.
            Drag(0f, 20f, 4);

            // The sound must already be playing, and audibly, as the drag ends.
            Assert.Contains(door.GetComponents<AudioSource>(), s => s.clip == door.doorSound.doorOpenSound && s.isPlaying && s.volume > 0f);
            EngineHost.Run(1f);
            Assert.True(door.GetComponent<HingeJoint>().angle > 45f);
        }

        [Fact]
        public void HallDoorClosedAndLockedHoldsAgainstThePlayer()
        {
            NewGame();
            DoorInteractionPhysicsScript door = World.Find<DoorInteractionPhysicsScript>("Hall Door");
            HingeJoint hinge = door.GetComponent<HingeJoint>();
            Look(90f, 0f);
            WalkUntil(() => Player.x >= 8.4f);
            Drag(0f, 20f, 4);
            EngineHost.Run(1f);
            Assert.True(hinge.angle > 45f);

            // Closed and locked (as a scripted event does): it swings shut, and walking into it leaves it shut
            door.CloseDoorAndLock();
            // Within 0.1° of shut in at most 3 s; the extra 0.5 s lets it come to rest before the
            // push.
            Assert.True(EngineHost.RunUntil(() => Mathf.Abs(hinge.angle) < 0.1f, 3f));
            EngineHost.Run(0.5f);
            Input.SetKey(KeyCode.W, true);
            EngineHost.Run(1.5f);
            Input.SetKey(KeyCode.W, false);
            EngineHost.Frame();
            Assert.True(door._lock);
            // Precision 1 rounds both sides to one decimal, so this passes only while the angle is
            // under about 0.05°.
            Assert.Equal(0f, hinge.angle, 1);
            Assert.True(Player.x < door.transform.position.x);
        }

        [Fact]
        public void StartingDoorsHoldThePlayerInUntilTheFirstDollIsInTheCircle()
        {
            World.Reset();
            World.StartNight("Nightmare");
            DoorInteractionPhysicsScript[] doors = { World.Find<DoorInteractionPhysicsScript>("Starting Door Left"), World.Find<DoorInteractionPhysicsScript>("Starting Door Right") };
            // The player starts facing +z, so a -90° turn faces him west, toward the starting
            // doors.
            Look(-90f, 0f);

            // Locked: walking west into them, the player stays in the room
            Input.SetKey(KeyCode.W, true);
            EngineHost.Run(1.5f);
            Input.SetKey(KeyCode.W, false);
            EngineHost.Frame();
            // After 1.5 s of walking he is still east of the left door, so the lock held.
            Assert.True(Player.x > doors[0].transform.position.x);

            // The first doll on its candle: the doors swing open, and the walk goes on through them
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];
            // The doll is moved straight onto the candle's collider rather than carried; the next
            // test carries it.
            doll.transform.position = GameManager.GMSelf.nineSideGram.Candle[0].candleCollider.transform.position;
            Assert.True(EngineHost.RunUntil(() => doors[0].GetComponent<HingeJoint>().angle > 10f && doors[1].GetComponent<HingeJoint>().angle > 10f, 10f));
            // WalkUntil fails after 5 s if the open doors still block the way.
            WalkUntil(() => Player.x < doors[0].transform.position.x - 1f);
        }

        [Fact]
        public void StartingDoorsRattleUntilTheFirstDollIsInTheCircle()
        {
            World.Reset();
            World.StartNight("Nightmare");
            DoorInteractionPhysicsScript[] doors = { World.Find<DoorInteractionPhysicsScript>("Starting Door Left"), World.Find<DoorInteractionPhysicsScript>("Starting Door Right") };
            Look(-90f, 0f);
            // At x -5.5 the left door is close enough to grab.
            WalkUntil(() => Player.x <= -5.5f);

            // Locked since the night began: held and dragged, the door rattles and stays shut
            Drag(0f, 20f, 4);
            // All audio sources are searched, not only the door's own.
            Assert.Contains(EngineHost.AllComponents<AudioSource>(), s => s.clip == doors[0].doorSound.doorLockSound && s.isPlaying);
            EngineHost.Run(1f);
            foreach (DoorInteractionPhysicsScript door in doors)
            {
                Assert.True(door._lock);
                Assert.Equal(0f, door.GetComponent<HingeJoint>().angle, 1);
            }

            // The first doll held and let go over its candle's slot, a jade lying at its spot nearest the slot: the doll
            // falls in, and after its dialog the doors are unlocked and pushed open
            Transform slot = GameManager.GMSelf.nineSideGram.Candle[0].candleCollider.transform;
            Transform spots = JadeManager.jadeManager.jadeSpawnPosition;
            Transform spot = spots.GetChild(0);
            // A linear scan for the spot nearest the slot. The comparison is strict, so on a tie
            // the earlier child is kept.
            for (int i = 1; i < spots.childCount; i++)
            {
                spot = Vector3.Distance(spots.GetChild(i).position, slot.position) < Vector3.Distance(spot.position, slot.position) ? spots.GetChild(i) : spot;
            }
            JadeManager.jadeManager.GetComponentInChildren<JadePickUp>().transform.position = spot.position;
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            Transform hand = GameManager.playerBehaviourScript.itemHoldingPos;
            // In line with the slot, facing it; the doll put before the eyes, held and carried till it hangs over it
            Look(180f, 0f);
            // From facing west, 180° right faces east. The player walks until he is level with the
            // slot on x, then turns to face +z.
            WalkUntil(() => Player.x >= slot.position.x);
            Look(-90f, 0f);
            // One metre before the eyes, so the Fire1 hold below grabs it.
            ItemSpawnManagerScript.instance.itemFindList[0].transform.position = eyes.position + eyes.forward;
            Input.SetKey(KeyCode.Mouse0, true);
            // Half a second for the grab before walking.
            EngineHost.Run(0.5f);
            // The walk stops with the hand 0.15 m short of the slot on z.
            WalkUntil(() => hand.position.z >= slot.position.z - 0.15f);
            EngineHost.Run(0.5f);
            Input.SetKey(KeyCode.Mouse0, false);
            // Up to 10 s, since the unlock comes after the doll's dialog.
            Assert.True(EngineHost.RunUntil(() => !doors[0]._lock && !doors[1]._lock, 10f));
            EngineHost.Run(1f);
            foreach (DoorInteractionPhysicsScript door in doors)
            {
                Assert.True(door.GetComponent<HingeJoint>().angle > 10f);
            }
        }

        [Fact]
        public void StudyKeyPickedUpUnlocksTheStudyDoor()
        {
            NewGame();
            DoorInteractionPhysicsScript door = World.Find<DoorInteractionPhysicsScript>("Study Door");
            GameObject key = World.Find<KeyPickUpScript>("Study Key").gameObject;
            // North to z 12, then west to x -1, in front of the study key.
            WalkUntil(() => Player.z >= 12f);
            Look(-90f, 0f);
            WalkUntil(() => Player.x <= -1f);
            // A house candle whose regen sphere holds the key: the player's ray passes the sphere
            GameManager.GMSelf.candleSpawnManager.spawnedCandle[0].transform.position = key.transform.position + new Vector3(-1f, -1.1f, -2.5f);
            Aim(key.transform.position);

            // A single click both takes the key and unlocks the door, which the next two lines
            // check with no frames run between.
            World.Press(KeyCode.Mouse0);
            Assert.False(key.activeSelf);
            Assert.False(door._lock);
            Drag(0f, 20f, 4);
            EngineHost.Run(1f);
            Assert.True(door.GetComponent<HingeJoint>().angle > 30f);
        }

        [Fact]
        public void CellarKeyCarriedIntoTheLockUnlocksTheCellarDoor()
        {
            NewGame();
            DoorInteractionPhysicsScript door = World.Find<DoorInteractionPhysicsScript>("Cellar Door");
            GameObject key = World.Find<Transform>("Cellar Key").gameObject;
            WalkUntil(() => Player.z >= 9.2f);
            Look(-90f, 0f);
            WalkUntil(() => Player.x <= -1f);
            Aim(key.transform.position);

            // Held rather than clicked, so the key stays in hand and is carried.
            Input.SetKey(KeyCode.Mouse0, true);
            EngineHost.Run(0.5f);
            // Holding the key is not enough; the door unlocks only at its lock.
            Assert.True(door._lock);
            // Round the shelf (west, then south), then straight at the lock, where the door stops him and the key
            Aim(new Vector3(-4f, 1.6f, Player.z));
            WalkUntil(() => Player.x <= -4f);
            Aim(new Vector3(Player.x, 1.6f, 8f));
            WalkUntil(() => Player.z <= 8.05f);
            Aim(World.Find<DoorKeyDetection>("Cellar Door Lock").transform.position);
            // The key is deactivated on reaching the lock, which ends the walk.
            WalkUntil(() => !key.activeSelf);
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Frame();

            Assert.False(door._lock);
            // The unlocked door is no longer kinematic, so it can swing.
            Assert.False(door.GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void WalkingIntoTheTriggerPushesTheDoorOpen()
        {
            NewGame();
            HingeJoint door = World.Find<HingeJoint>("Pushed Door");
            WalkUntil(() => Player.z >= 12f);
            Look(90f, 0f);

            // Past x 3.5 the player is in the door's trigger.
            WalkUntil(() => Player.x >= 3.5f);
            EngineHost.Run(1f);

            // The door moved past 20° with no drag, so only the trigger pushed it.
            Assert.True(door.angle > 20f);
        }

        [Fact]
        public void DrawerSlidesOutWithTheMouseWhileHeld()
        {
            NewGame();
            Transform drawer = World.Find<DrawerOpenScript>("Cabinet Drawer").transform;
            // The drawer opens toward -z, so its distance out is this z minus the current one.
            float shut = drawer.position.z;
            Look(90f, 0f);
            WalkUntil(() => Player.x >= 11.5f);
            Look(-90f, 0f);

            // Three frames at -4 pull it 0.2–0.3 m out.
            Drag(0f, -4f, 3);

            Assert.InRange(shut - drawer.position.z, 0.2f, 0.3f);

            // Pulled on past its limit (0.4 m) it stops short of it, and still slides back in
            Drag(0f, -4f, 4);
            // Seven frames at the first rate would reach 0.47–0.7 m, so a result under 0.4 shows
            // the stop.
            Assert.InRange(shut - drawer.position.z, 0.3f, 0.4f);
            Drag(0f, 4f, 3);
            // Three frames the other way leave it 0.05–0.2 m out.
            Assert.InRange(shut - drawer.position.z, 0.05f, 0.2f);
        }

        [Fact]
        public void ChestLidLiftsWithTheMouseWhileHeld()
        {
            NewGame();
            HingeJoint lid = World.Find<HingeJoint>("Chest Lid");
            Look(90f, 0f);
            WalkUntil(() => Player.x >= 11.5f);
            // The aim is at the lid's collider centre in world space, so the crosshair rests on
            // the lid.
            Aim(lid.transform.TransformPoint(lid.GetComponent<BoxCollider>().center));

            // Five frames up, then half a second for the lid to swing past 45°.
            Drag(0f, 5f, 5);
            EngineHost.Run(0.5f);

            Assert.True(lid.angle > 45f);
        }

        [Fact]
        public void HeldWardrobeIsPushedWithThePlayerAndScrapes()
        {
            NewGame();
            PushAbleObjectScript wardrobe = World.Find<PushAbleObjectScript>("Wardrobe");
            Look(90f, 0f);
            WalkUntil(() => Player.x >= 13f);
            // A second 90° turn faces him south, the direction the wardrobe is pushed.
            Look(90f, 0f);
            float z = wardrobe.transform.position.z;

            Input.SetKey(KeyCode.Mouse0, true);
            // A tenth of a second to grab it before the walk starts.
            EngineHost.Run(0.1f);
            Input.SetKey(KeyCode.W, true);
            EngineHost.Run(0.5f);
            Input.SetKey(KeyCode.W, false);
            Assert.True(wardrobe.pushAudioSource.isPlaying);
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Frame();

            // More than 2 m south in half a second of walking.
            Assert.True(wardrobe.transform.position.z < z - 2f);
            Assert.False(wardrobe.pushAudioSource.isPlaying);
        }

        [Fact]
        public void DemonHuntsBesideThePlayerHidingInTheLocker()
        {
            NewGame();
            PlayerBehaviorScript player = GameManager.playerBehaviourScript;
            WalkUntil(() => Player.z >= 19.5f);
            Look(90f, 0f);
            // Then south until z 18.8, which puts him inside the locker and sets the hiding flag.
            WalkUntil(() => Player.x >= 4f);
            Look(90f, 0f);
            Assert.False(player.player_Hiding);
            WalkUntil(() => Player.z <= 18.8f);
            Assert.True(player.player_Hiding);

            // The demon's hour: once it hunts the player, it heads for the locker's back, not for the player in it
            GameManager.GMSelf.pool_Demon.SetActive(true);
            NavMeshAgent demon = GameManager.GMSelf.pool_Demon.GetComponentInChildren<DemonSpiritBehaviour>(true).GetComponent<NavMeshAgent>();
            // This is one metre ahead of the player along his facing. The demon's destination must
            // come within 1 cm of this point.
            Vector3 beside = Player + GameManager.playerObject.transform.forward;
            // Up to 240 s of game time for the demon to start its hunt.
            Assert.True(EngineHost.RunUntil(() => Vector3.Distance(demon.destination, beside) < 0.01f, 240f));

            // Turning 180° faces north, and walking out clears the hiding flag.
            Look(180f, 0f);
            WalkUntil(() => Player.z >= 19.5f);
            Assert.False(player.player_Hiding);
        }

        [Fact]
        public void FacingAMarkerShowsTheClimbIconAndJumpVaultsItsWay()
        {
            NewGame();
            ActionTag marker = World.Find<ActionTag>("Jump Medium Marker");
            Animator body = GameManager.playerObject.GetComponent<Animator>();
            WalkUntil(() => Player.z >= 10f);
            Look(-90f, 0f);
            WalkUntil(() => Player.x <= -12.3f);
            // A fifth of a second for the climb icon to show.
            EngineHost.Run(0.2f);
            Assert.False(InteractionIconBillboard.iconSelf.disable);

            World.Press(KeyCode.Space);

            Assert.True(body.GetBool("JumpMedium"));
            Assert.False(body.GetBool("JumpHigh") || body.GetBool("JumpOver"));
            // The point is distanceToPerformAction behind the marker along its forward. For a
            // marker at the origin facing +x with distance 1, it is (-1, 0, 0). Height is ignored
            // in the comparison.
            Vector3 entry = marker.transform.position - marker.transform.forward * marker.distanceToPerformAction;
            Assert.True(Vector3.Distance(new Vector3(entry.x, Player.y, entry.z), Player) < 0.01f);
            // The body stays kinematic while the vault plays.
            Assert.True(GameManager.playerObject.GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void ColourButtonClickedChangesTheLampsColour()
        {
            NewGame();
            Renderer lamp = World.Find<InteractChangeColor>("Colour Lamp").GetComponent<Renderer>();
            // Renderer.material returns the renderer's own instance, so both reads are of the same
            // material.
            Color before = lamp.material.color;
            Look(90f, 0f);
            WalkUntil(() => Player.x >= 13f);
            Aim(World.Find<ButtonInteractionScript>("Colour Button").transform.position);

            World.Press(KeyCode.Mouse0);

            Assert.NotEqual(before, lamp.material.color);
        }

        [Fact]
        public void WalkingThroughTheExitOnceTheEscapeIsOpenEndsTheGame()
        {
            World.Reset();
            // The hour-8 spirits placed as in the night's escape test, where none catches the player first
            UnityEngine.Random.InitState(9);
            World.ContinueAtTheLastHour();
            Look(90f, 0f);
            // East to x 4.5, then south toward the exit's place.
            WalkUntil(() => Player.x >= 4.5f);
            Look(90f, 0f);
            // Shut before the escape: walking into its place, up to the south wall, ends nothing
            WalkUntil(() => Player.z <= -9.5f);
            // No win while the escape is shut, even at the south wall.
            Assert.False(Won());
            Look(180f, 0f);
            WalkUntil(() => Player.z >= -8.5f);
            Vector3 before = Player;

            // The sister saved: the escape opens, and walking through the exit ends the game won
            World.SaveTheSister();
            Assert.True(EngineHost.RunUntil(() => GameManager.GMSelf.sisterSavedObject.activeSelf, 10f));
            // The player is put back at the spot saved before, so the walk to the exit starts from
            // there.
            GameManager.playerObject.transform.position = before;
            Aim(World.Find<EscapeDoorScript>("Exit").transform.position);
            WalkUntil(Won);
            Assert.True(Player.z < -9f);
        }

        #region Player input
        static Vector3 Player
        {
            get { return GameManager.playerObject.transform.position; }
        }

        /// <summary>A Normal new game from the menu of a player who finished the prequel, its level just loaded.</summary>
        static void NewGame()
        {
            // PrequalDone is set before the menu loads, so the full game's group with Normal is
            // shown.
            World.Reset();
            PlayerPrefs.SetInt("PrequalDone", 1);
            World.Load(GameScenes.MainMenu);
            Assert.True(World.Find<Button>("Normal").Press());
            Assert.True(EngineHost.RunUntil(() => MainGameplayScriptedSetting.instance != null, 10f));
            // The level is loaded; half a second lets it settle before input.
            EngineHost.Run(0.5f);
        }

        /// <summary>Turns the view this many degrees right and down with the mouse, at the settings' look speed.</summary>
        static void Look(float right, float down)
        {
            // Degrees are divided by the look speed, so a call turns the same angle at any
            // setting. At speed 2, a 90° turn is 45 mouse units. Down is negated because the mouse
            // moves up on positive y.
            float speed = GameManager.fpsController.mouseLook.XSensitivity;
            Input.MoveMouse(right / speed, -down / speed);
            EngineHost.Frame();
        }

        /// <summary>Turns the view with the mouse to look at this point.</summary>
        static void Aim(Vector3 point)
        {
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            Vector3 to = point - eyes.position;
            // Atan2(x, z) gives the yaw from +z toward +x, as Unity's y angle runs. DeltaAngle
            // takes the shortest signed turn: from 350° to 10° is +20°.
            float right = Mathf.DeltaAngle(eyes.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
            // Elevation is negated because Unity's x angle is positive when looking down.
            float down = Mathf.DeltaAngle(eyes.eulerAngles.x, -Mathf.Atan2(to.y, new Vector3(to.x, 0f, to.z).magnitude) * Mathf.Rad2Deg);
            Look(right, down);
        }

        /// <summary>Walks forward (W held) until the condition holds.</summary>
        static void WalkUntil(Func<bool> there)
        {
            Input.SetKey(KeyCode.W, true);
            // After 5 s without arriving the test fails instead of walking on. W is released and a
            // frame run before the next step.
            Assert.True(EngineHost.RunUntil(there, 5f));
            Input.SetKey(KeyCode.W, false);
            EngineHost.Frame();
        }

        /// <summary>Holds Fire1 on what is under the crosshair, then drags the mouse this much a frame.</summary>
        static void Drag(float dx, float dy, int frames)
        {
            Input.SetKey(KeyCode.Mouse0, true);
            // A tenth of a second of holding first, so the grab takes before the mouse moves.
            EngineHost.Run(0.1f);
            for (int i = 0; i < frames; i++)
            {
                Input.MoveMouse(dx, dy);
                EngineHost.Frame();
            }
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Frame();
        }

        static bool Won()
        {
            // The flag counts only if the call itself succeeded.
            return Steamworks.SteamUserStats.GetAchievement(SteamAchivementScript.Achievement.Game_Win.ToString(), out bool won) && won;
        }
        #endregion
    }
}
