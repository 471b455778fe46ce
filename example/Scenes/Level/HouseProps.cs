// The house's props, each with its game class, fields, tags, colliders, joints and blank sounds as the inspector
// sets them, away from the player's start, the walk north from it (x = 0), the spawners' circles (radius 8
// around the origin) and the spirits' ways from the house's corners (the plain NavMesh walks them straight, where the
// game's would go round a prop). Trigger volumes are on Ignore Raycast, as the player's rays pass them.
//   East, along z = 0 (the player turned right): the hall door, dragged open; a tall cabinet's drawer (north) and a
//   chest (south) with a chair; the colour button (north) and a pushable wardrobe (south).
//   North, past the demon's patrol area (z > 15), along the north wall: the locker, to hide in.
//   West, along z = 0: the starting double door (built with the story's scene), which the story locks until the
//   first doll is in the circle.
//   North-west: along z = 12 the study door, opened by the key on the shelf before it (a pickup); along z = 8 the
//   cellar door, unlocked by its key carried into the lock.
//   North-east, along z = 12: a trigger that pushes the next door open.
//   West, past the corners (x = -13.4), facing the house: the vault markers.
//   South: the exit, in the end's group, shown once the escape is open.
using UnityEngine;

namespace Example.Scenes.Level
{
    public static class HouseProps
    {
        /// <summary>
        /// Shared by every door made here and set only by BuildStartingDoor. If Build runs before
        /// it, the house's doors get a null doorSound.
        /// </summary>
        static ScriptableDoorSound doorSound;

        /// <summary>"Main Gameplay": the doors' sounds, and the starting double door, in the scene of the story that
        /// locks it at a new game's start (a scene's fields hold only its own objects, and the house's scene loads
        /// after that start) and pushes it open after the first doll.</summary>
        public static void BuildStartingDoor(MainGameplayScriptedSetting story)
        {
            Transform props = SceneKit.New("Starting Door").transform;
            doorSound = ScriptableObject.CreateInstance<ScriptableDoorSound>();
            doorSound.doorOpenSound = SceneKit.Clip("Door Open", 2f);
            doorSound.doorLockSound = SceneKit.Clip("Door Locked", 0.5f);
            doorSound.doorUnlockSound = SceneKit.Clip("Door Unlock", 0.5f);
            doorSound.doorSlamCloseSound = SceneKit.Clip("Door Slam", 1f);
            // Both leaves are hinged at x = -7 and face -90, 1.8 apart, and the left one is
            // mirrored. Both start unlocked, because the story does the locking.
            LevelKit.Set(story, "startingDoorLockObject", new[]
            {
                Door("Starting Door Right", props, new Vector3(-7f, 0f, 0.9f), -90f, false, false),
                Door("Starting Door Left", props, new Vector3(-7f, 0f, -0.9f), -90f, false, true)
            });
        }

        public static void Build(Transform house)
        {
            Transform props = SceneKit.New("House Props", house).transform;
            East(props);
            North(props);
            NorthWest(props);
            NorthEast(props);
            // The demon stops at a shut door and hits it open: its Hit clip's event, called by the host
            GameManager.GMSelf.pool_Demon.GetComponentInChildren<DemonAnimatorHandler>(true).gameObject.AddComponent<DemonHitClipEvent>();

            // The exit: walking out through it ends the game; it belongs to the end's group, shown with the escape
            EscapeDoorScript exit = SceneKit.Add<EscapeDoorScript>("Exit", GameManager.GMSelf.endGameFireObject.transform);
            exit.gameManager = GameManager.GMSelf;
            exit.transform.position = new Vector3(4.5f, 1f, -10f);
            // A 1.2 by 2 by 0.6 walk-through volume at the exit.
            Trigger(exit.gameObject, new Vector3(1.2f, 2f, 0.6f));
        }

        static void East(Transform props)
        {
            // Hinged at x = 9.5 and facing 90, so it opens toward +x.
            Door("Hall Door", props, new Vector3(9.5f, 0f, -0.45f), 90f, false, false);

            // The tall cabinet: its top drawer, at eye height, slides along its own z (into the cabinet): mouse Y
            // down pulls it out
            Block("Tall Cabinet", props, new Vector3(11.5f, 0.9f, 1.75f), new Vector3(0.8f, 1.8f, 0.5f));
            GameObject drawer = SceneKit.New("Cabinet Drawer", props);
            // The drawer is 0.5 deep and centred at z = 1.7, so it spans 1.45 to 1.95 and stands
            // 0.05 proud of the cabinet's front at 1.5. A 0.4 pull still leaves 0.1 inside.
            drawer.transform.position = new Vector3(11.5f, 1.55f, 1.7f);
            drawer.AddComponent<BoxCollider>().size = new Vector3(0.7f, 0.25f, 0.5f);
            drawer.AddComponent<AssetTag>().isInteractObject = true;
            DrawerOpenScript slide = drawer.AddComponent<DrawerOpenScript>();
            slide.openDirection = DrawerOpenScript.OpenDirection.Z;
            slide.maxPullDistance = 0.4f;

            // The chest: its lid turns up about its back edge; the lid's forward is its underside, so mouse Y up lifts it
            Block("Chest", props, new Vector3(11.5f, 0.25f, -1.45f), new Vector3(0.8f, 0.5f, 0.5f));
            GameObject lid = SceneKit.New("Chest Lid", props);
            lid.transform.position = new Vector3(11.5f, 0.5f, -1.7f);
            // Lying flat, the box's local y runs along world +z. The 0.25 centre offset therefore
            // puts the lid over the chest's top (z from -1.7 to -1.2), with the pivot on its z =
            // -1.7 edge, and the 0.05 thickness becomes its height.
            lid.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            BoxCollider lidBox = lid.AddComponent<BoxCollider>();
            lidBox.center = new Vector3(0f, 0.25f, 0f);
            lidBox.size = new Vector3(0.8f, 0.5f, 0.05f);
            Rigidbody lidBody = lid.AddComponent<Rigidbody>();
            lidBody.mass = 2f;
            lidBody.drag = 1f;
            // It turns up from 0 (shut) to 110 degrees, so once fully raised the lid leans past
            // upright.
            Hinge(lid, -Vector3.right, 110f);
            lid.AddComponent<AssetTag>().isInteractObject = true;
            lid.AddComponent<InteractObjectInterface>();
            lid.AddComponent<ChestOpenPhysics>();

            // The colour button on its post: a click gives the lamp above it another colour
            Block("Button Post", props, new Vector3(13f, 0.75f, 1.45f), new Vector3(0.3f, 1.5f, 0.3f));
            GameObject lamp = SceneKit.New("Colour Lamp", props);
            lamp.transform.position = new Vector3(13f, 2.3f, 1.45f);
            lamp.AddComponent<MeshRenderer>();
            lamp.AddComponent<InteractChangeColor>();
            GameObject button = SceneKit.New("Colour Button", props);
            button.transform.position = new Vector3(13f, 1.6f, 1.3f);
            button.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.1f);
            button.AddComponent<AssetTag>().isInteractObject = true;
            InteractObjectInterface click = button.AddComponent<InteractObjectInterface>();
            // A single click runs the interaction, with no hold needed.
            click.CallInteractFunctionWhenInteract = true;
            click.needHold = false;
            button.AddComponent<ButtonInteractionScript>().objectToActive = lamp;

            // The wardrobe: held (Fire1) it weighs little, and the player walking pushes it; it scrapes as it goes
            GameObject wardrobe = SceneKit.New("Wardrobe", props);
            wardrobe.transform.position = new Vector3(13f, 0.9f, -1.5f);
            wardrobe.AddComponent<BoxCollider>().size = new Vector3(0.9f, 1.8f, 0.6f);
            wardrobe.AddComponent<Rigidbody>().mass = 40f;
            AssetTag wardrobeTag = wardrobe.AddComponent<AssetTag>();
            // Big as well as pushable, and open to physics, shaking and explosions.
            wardrobeTag.isPushAble = wardrobeTag.isPhysicAble = wardrobeTag.isShakeAble = wardrobeTag.isExplodeAble = wardrobeTag.bigObject = true;
            InteractObjectInterface push = wardrobe.AddComponent<InteractObjectInterface>();
            // The interaction is routed only through the delegate the push script hooks.
            push.CallInteractFunctionWhenInteract = push.useDelegateOnly = true;
            PushAbleObjectScript pushable = wardrobe.AddComponent<PushAbleObjectScript>();
            pushable.pushAudioSource = LevelKit.Sound(wardrobe, "Wardrobe Scrape", 2f);
            pushable.pushAudioSource.loop = true;
            // The scrape loops but stays off until something enables the source.
            pushable.pushAudioSource.enabled = false;

            // A chair by the chest, light enough for the spirits and their agents to knock, shake, lift or blast
            GameObject chair = SceneKit.New("Chair", props);
            // The tag must be defined in the project's tags, as Unity throws on an unknown tag.
            chair.tag = "ghostInteractAble";
            chair.transform.position = new Vector3(12.2f, 0.45f, -2.3f);
            chair.AddComponent<BoxCollider>().size = new Vector3(0.45f, 0.9f, 0.45f);
            // At 5 kg it is light next to the 40 kg wardrobe.
            chair.AddComponent<Rigidbody>().mass = 5f;
            AssetTag chairTag = chair.AddComponent<AssetTag>();
            chairTag.isPhysicAble = chairTag.isShakeAble = chairTag.isFloatAble = chairTag.isExplodeAble = true;
        }

        static void North(Transform props)
        {
            // The locker, past the demon's patrol area, its back to the house and its curtain to the north wall: its
            // back and sides, and inside it the volume where the player hides
            Block("Locker Back", props, new Vector3(4f, 1f, 18.25f), new Vector3(1f, 2f, 0.05f));
            // The back sits at z = 18.25 and the sides span z from 18.3 to 19.1, 1 m apart at x =
            // 3.5 and 4.5. The curtain at z = 19.1 closes the north face.
            Block("Locker Side West", props, new Vector3(3.5f, 1f, 18.7f), new Vector3(0.05f, 2f, 0.8f));
            Block("Locker Side East", props, new Vector3(4.5f, 1f, 18.7f), new Vector3(0.05f, 2f, 0.8f));
            LockerScript locker = SceneKit.Add<LockerScript>("Locker", props);
            locker.transform.position = new Vector3(4f, 1f, 18.7f);
            // The 0.9-wide hiding volume fits between the sides.
            Trigger(locker.gameObject, new Vector3(0.9f, 2f, 0.6f));
            GameObject curtain = SceneKit.New("Locker Curtain", props);
            curtain.transform.position = new Vector3(4f, 1f, 19.1f);
            curtain.AddComponent<SkinnedMeshRenderer>();
            curtain.AddComponent<Cloth>();
            curtain.AddComponent<CurtainScript>();
        }

        static void NorthWest(Transform props)
        {
            // The study key on its shelf: picking it up unlocks the study door
            DoorInteractionPhysicsScript study = Door("Study Door", props, new Vector3(-4f, 0f, 12.45f), -90f, true, false);
            Block("Study Key Shelf", props, new Vector3(-2.5f, 0.75f, 12f), new Vector3(0.4f, 1.5f, 0.6f));
            GameObject studyKey = SceneKit.New("Study Key", props);
            studyKey.transform.position = new Vector3(-2.5f, 1.6f, 12f);
            studyKey.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            studyKey.AddComponent<AssetTag>().isPickUpObject = true;
            studyKey.AddComponent<PickUpObjectBase>();
            // The key points at the door's GameObject, not at its script.
            studyKey.AddComponent<KeyPickUpScript>().targetUnlockObject = study.gameObject;

            // The cellar key, held and carried into the cellar door's lock, unlocks it
            DoorInteractionPhysicsScript cellar = Door("Cellar Door", props, new Vector3(-6f, 0f, 8.45f), -90f, true, false);
            Block("Cellar Key Shelf", props, new Vector3(-2.5f, 0.75f, 8f), new Vector3(0.4f, 1.5f, 0.6f));
            GameObject cellarKey = SceneKit.New("Cellar Key", props);
            cellarKey.transform.position = new Vector3(-2.5f, 1.6f, 8f);
            cellarKey.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            // Given a 0.2 kg body, so it can be held and carried.
            cellarKey.AddComponent<Rigidbody>().mass = 0.2f;
            cellarKey.AddComponent<AssetTag>().isHoldAble = true;
            DoorKeyDetection lockVolume = SceneKit.Add<DoorKeyDetection>("Cellar Door Lock", props);
            // The lock volume sits 0.3 in front of the cellar door's hinge line at x = -6, at hand
            // height.
            lockVolume.transform.position = new Vector3(-5.7f, 1.4f, 8f);
            Trigger(lockVolume.gameObject, new Vector3(0.4f, 0.6f, 1f));
            lockVolume.targetDoorToUnlock = cellar;
            lockVolume.targetKey = cellarKey;
        }

        static void NorthEast(Transform props)
        {
            // Walking into the trigger sends TriggerEnter to the door, which pushes itself open
            DoorInteractionPhysicsScript pushed = Door("Pushed Door", props, new Vector3(6f, 0f, 11.55f), 90f, false, false);
            pushed.gameObject.AddComponent<DoorExtraControlScript>();
            TriggerDetectionScript trigger = SceneKit.Add<TriggerDetectionScript>("Pushed Door Trigger", props);
            trigger.transform.position = new Vector3(3.5f, 1f, 12f);
            Trigger(trigger.gameObject, new Vector3(1f, 2f, 2f));
            trigger.targetReceiveMessage.Add(pushed.gameObject);

            // The vault markers before a high ledge, a low wall and a fence: facing one within a metre, Jump vaults
            Block("High Ledge", props, new Vector3(-13.4f, 0.9f, 8f), new Vector3(0.4f, 1.8f, 1.6f));
            // Each obstacle is 0.4 thick at x = -13.4, so its east face is at -13.2, and each
            // marker stands 0.05 in front of that face. The target sits on the ledge's top (y =
            // 1.8).
            Marker("Jump High Marker", props, new Vector3(-13.15f, 1f, 8f), ActionTag.JumpType.JumpHigh, new Vector3(-13.45f, 1.8f, 8f));
            Block("Low Wall", props, new Vector3(-13.4f, 0.5f, 10f), new Vector3(0.4f, 1f, 1.6f));
            // The target is on the wall's top, at y = 1.
            Marker("Jump Medium Marker", props, new Vector3(-13.15f, 1f, 10f), ActionTag.JumpType.JumpMedium, new Vector3(-13.45f, 1f, 10f));
            Block("Fence", props, new Vector3(-13.4f, 0.4f, 12f), new Vector3(0.1f, 0.8f, 1.6f));
            // The fence is only 0.1 thick, so the target lands on the ground past it, at x =
            // -14.2.
            Marker("Cross Over Marker", props, new Vector3(-13.25f, 1f, 12f), ActionTag.JumpType.CrossOver, new Vector3(-14.2f, 0f, 12f));
        }

        /// <summary>A door turning on its hinge at this place, opening toward its forward (the yaw); its leaf runs
        /// from the hinge to the left of the player who pushes it open, or to the right when mirrored.</summary>
        static DoorInteractionPhysicsScript Door(string name, Transform props, Vector3 hinge, float yaw, bool locked, bool mirrored)
        {
            // -1 puts the leaf at local -x from the hinge, and +1 (mirrored) puts it at +x.
            float side = mirrored ? 1f : -1f;
            GameObject door = SceneKit.New(name, props);
            door.transform.position = hinge;
            door.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            BoxCollider leaf = door.AddComponent<BoxCollider>();
            // The leaf is 0.9 wide and starts at the hinge, so its centre is 0.45 out. The handle
            // at 0.8 sits near the free edge.
            leaf.center = new Vector3(0.45f * side, 1f, 0f);
            leaf.size = new Vector3(0.9f, 2f, 0.05f);
            door.AddComponent<MeshRenderer>();
            Rigidbody body = door.AddComponent<Rigidbody>();
            body.mass = 10f;
            body.drag = 0.5f;
            // A locked door is kinematic, so no push or joint moves it.
            body.isKinematic = locked;
            // The axis flips with the side, so the 0 to 100 limit opens both leaves of a pair
            // toward the same forward.
            Hinge(door, Vector3.up * -side, 100f);
            AssetTag tag = door.AddComponent<AssetTag>();
            tag.isInteractObject = tag.isInteractive = true;
            tag.extraAssetTag = ExtraTag.Door;
            DoorInteractionPhysicsScript script = door.AddComponent<DoorInteractionPhysicsScript>();
            script.doorSound = doorSound;
            script._lock = locked;
            SceneKit.New(name + " Handle", door.transform).transform.localPosition = new Vector3(0.8f * side, 1f, 0.05f);
            return script;
        }

        // A hinge turning about this axis from 0 (shut) to the open limit
        static void Hinge(GameObject go, Vector3 axis, float open)
        {
            HingeJoint hinge = go.AddComponent<HingeJoint>();
            hinge.axis = axis;
            hinge.useLimits = true;
            // Opening runs only in the positive direction of the axis, from 0 up to the open
            // limit.
            hinge.limits = new JointLimits { min = 0f, max = open };
        }

        // A vault marker facing -x at the obstacle's near face, with the point the vault ends at
        static void Marker(string name, Transform props, Vector3 position, ActionTag.JumpType type, Vector3 target)
        {
            ActionTag marker = SceneKit.Add<ActionTag>(name, props);
            marker.transform.position = position;
            // A yaw of -90 faces -x, toward the obstacle. The 1.6-wide face matches the obstacles'
            // 1.6 depth along z.
            marker.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            BoxCollider face = marker.gameObject.AddComponent<BoxCollider>();
            face.isTrigger = true;
            face.size = new Vector3(1.6f, 2f, 0.1f);
            marker.jumpType = type;
            marker.targetPoint = SceneKit.New("Target Point", marker.transform).transform;
            marker.targetPoint.position = target;
        }

        static void Block(string name, Transform props, Vector3 position, Vector3 size)
        {
            BoxCollider block = SceneKit.Add<BoxCollider>(name, props);
            block.transform.position = position;
            block.size = size;
        }

        static void Trigger(GameObject go, Vector3 size)
        {
            // NameToLayer returns -1 for an unknown name, which is not a valid layer, so the layer
            // must exist.
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
        }
    }
}
