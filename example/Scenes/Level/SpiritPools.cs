// The spirit pools of the level, each with the prefab (or the scene object) that carries its real spirit classes,
// wired as the scene's inspector does. The pools start off: each doll dropped on the ritual turns one on (its hour's
// ActiveData), and the director spawns from those that are on. Spirit models sit on the camera-only layer; the wide
// sight triggers ignore raycasts and carry their own kinematic body, so their touches stay their own.
using System.Reflection;
using SpiritSpecialBehaviour;
using UnityEngine;
using UnityEngine.AI;

namespace Example.Scenes.Level
{
    /// <summary>
    /// Builds every spirit pool as a child of one "Spirit Pools" object, stores each on the game
    /// manager, gives six of them to the director and ties them to the ritual's hours so that
    /// dropped dolls turn them on in order. Most pools get their spirit from a prefab factory
    /// passed to EngineHost.Prefab, while the taunting, demon, engaging and hide-and-seek spirits
    /// are built directly under their pool. Shared helpers at the end set the parts the spirits
    /// have in common: agents, trigger bodies, catch scripts, camera-only models, sensor spheres
    /// and audio sources. Build reads the game manager, player, director and ritual from Level, and
    /// Demon looks up the hearing manager in the scene, so all of these must already exist when it
    /// runs.
    /// </summary>
    public static class SpiritPools
    {
        /// <summary>
        /// Unity's built-in Ignore Raycast layer index. The sensor spheres and the demon's area are
        /// put on it so that rays using LevelKit.WorldMask or Physics.DefaultRaycastLayers pass
        /// through these wide triggers instead of hitting them.
        /// </summary>
        const int IgnoreRaycast = 2;

        /// <summary>
        /// Each Level field read here is filled by an earlier builder. If Build runs before them,
        /// the first dereference throws a NullReferenceException.
        /// </summary>
        public static void Build(Level level)
        {
            Transform pools = SceneKit.New("Spirit Pools").transform;
            GameManager gm = level.gameManager;
            gm.pool_awakening = Awakening(pools);
            // The peekaboo pool gets a one-element array and the following pool gets a single
            // prefab, matching the type of each pool's spiritPrefab field. Pool sets the field by
            // reflection, so a mismatched type throws when the value is set.
            gm.pool_peekaboo = Pool<PeekabooPoolScript>("Peekaboo Pool", pools, "spiritPrefab", new[] { EngineHost.Prefab(PeekingSpirit) });
            gm.pool_Following = Pool<FollowingSpiritPoolScript>("Following Pool", pools, "spiritPrefab", EngineHost.Prefab(FollowingSpirit));
            gm.pool_Taunting = Taunting(pools);
            gm.pool_Wandering = Pool<WanderGhostPoolScript>("Wandering Pool", pools, "spiritPrefab", EngineHost.Prefab(WanderingSpirit));
            gm.pool_Chasing = Pool<ChasingGhostPoolScript>("Chasing Pool", pools, "spiritPrefab", EngineHost.Prefab(ChasingSpirit));
            gm.pool_Demon = Demon(pools);
            gm.pool_Engaging = Engaging(pools);
            gm.pool_HideAndSeek = HideAndSeek(pools);
            // Where the chasing spirit aims its rush: the player's chest
            gm.chestPoint = SceneKit.New("Chest Point", level.player.transform);
            // Local to the player, so the point follows the player 1.3 m above its origin.
            gm.chestPoint.transform.localPosition = new Vector3(0f, 1.3f, 0f);

            // The director spawns from the pools that are on
            DirectorSystemScript director = level.director;
            // Only six pools are handed to the director. The engaging, demon and hide-and-seek
            // pools are reached only through the game manager and the ritual wiring below.
            director.awakeningPool = gm.pool_awakening;
            director.peekingPool = gm.pool_peekaboo;
            director.followingPool = gm.pool_Following;
            director.tauntingPool = gm.pool_Taunting;
            director.wanderingPool = gm.pool_Wandering;
            director.chasingPool = gm.pool_Chasing;

            // The hours: each doll dropped turns on the next spirit (the demon after the seventh; the sister comes with
            // the circle's end light after the last); the engaging spirit comes first, turned on and respawned by the
            // hour's events
            NineSideGramBehaviour ritual = level.nineSideGram;
            // The ritual's awakeningPool is a private serialized field, so it is set through
            // LevelKit.Set, which also finds non-public serialized fields.
            LevelKit.Set(ritual, "awakeningPool", gm.pool_awakening.GetComponent<AwakeningSpiritPoolScript>());
            // The activeData array already lives on the ritual, and Get returns that same array,
            // so writing into hours changes the ritual's own entries. It needs at least eight
            // entries: index 0 plus indices 1 to 7 for the seven spirits.
            ActiveData[] hours = (ActiveData[])Get(ritual, "activeData");
            // Hour 0 does not use spiritToActive. It turns the engaging pool on through a
            // persistent listener, and its reset action calls the engaging manager's Respawn.
            hours[0].hourAction.AddPersistentListener(() => gm.pool_Engaging.SetActive(true));
            hours[0].resetAction.AddPersistentListener(gm.pool_Engaging.GetComponent<EngagingSpawningManager>().Respawn);
            // The order here sets the hour order. For example, i = 0 puts the awakening pool on
            // hours[1], i = 5 puts the demon on hours[6], and i = 6 puts the chasing pool on
            // hours[7].
            GameObject[] spirits = { gm.pool_awakening, gm.pool_peekaboo, gm.pool_Following, gm.pool_Taunting, gm.pool_Wandering, gm.pool_Demon, gm.pool_Chasing };
            for (int i = 0; i < spirits.Length; i++)
            {
                hours[i + 1].spiritToActive = spirits[i];
            }
        }

        #region Pools
        /// <summary>
        /// The awakening pool gets four levels of move points, each the four-corner group at height
        /// floor * 4, which gives y = 0, 4, 8 and 12 m.
        /// </summary>
        static GameObject Awakening(Transform pools)
        {
            AwakeningSpiritPoolScript pool = SceneKit.Add<AwakeningSpiritPoolScript>("Awakening Pool", pools, false);
            for (int floor = 0; floor < 4; floor++)
            {
                pool.movePositionLevel.Add(Points("Floor " + floor + " Points", pool.transform, floor * 4f));
            }
            pool.spiritPrefab = new[] { EngineHost.Prefab(AwakeningSpirit) };
            return pool.gameObject;
        }

        /// <summary>
        /// The taunting spirit is a scene object under its pool and is created inactive. Its two
        /// side spirits and the eye cover are inactive models, each with its own Animator, and the
        /// behaviour receives both the animators and their objects.
        /// </summary>
        static GameObject Taunting(Transform pools)
        {
            TauntingSpiritPoolScript pool = SceneKit.Add<TauntingSpiritPoolScript>("Taunting Pool", pools, false);
            TauntingSpiritBehaviour spirit = SceneKit.Add<TauntingSpiritBehaviour>("Taunting Spirit", pool.transform, false);
            GameObject go = spirit.gameObject;
            Audio(go);
            // The tapping contest runs with no time limit for this spirit.
            Catching(go, false);
            spirit.pool = pool.gameObject;
            spirit.timeBeforeAction = 8f;
            spirit.IDLESound = SceneKit.Clip("Taunting_IDLE", 8f);
            spirit.coverPlayerSound = SceneKit.Clip("Taunting_Cover", 4f);
            spirit.leftSpiritAnimator = Model(go.transform, "Left Spirit", false).gameObject.AddComponent<Animator>();
            spirit.rightSpiritAnimator = Model(go.transform, "Right Spirit", false).gameObject.AddComponent<Animator>();
            spirit.leftSpiritObject = spirit.leftSpiritAnimator.gameObject;
            spirit.rightSpiritObject = spirit.rightSpiritAnimator.gameObject;
            spirit.coverEyeAnimator = Model(go.transform, "Cover Eyes", false).gameObject.AddComponent<Animator>();
            spirit.coverObject = spirit.coverEyeAnimator.gameObject;
            pool.taunting = go;
            return pool.gameObject;
        }

        /// <summary>
        /// The demon lives under its pool as one inactive scene object. Its spawn and retreat
        /// points are the four-corner group at floor height.
        /// </summary>
        static GameObject Demon(Transform pools)
        {
            DemonPoolScript pool = SceneKit.Add<DemonPoolScript>("Demon Pool", pools, false);
            pool.spawnPosGroup = Points("Demon Spawn Points", pool.transform, 0f);
            DemonSpiritBehaviour demon = SceneKit.Add<DemonSpiritBehaviour>("Demon", pool.transform, false);
            GameObject go = demon.gameObject;
            pool.demonObject = go;
            Agent(go, 1.5f, 1f);
            // The demon is moved by its NavMeshAgent. The kinematic body lets its trigger capsule
            // report contacts without physics pushing it.
            go.AddComponent<Rigidbody>().isKinematic = true;
            Trigger<CapsuleCollider>(go);
            go.AddComponent<ForcePlayerToLookScript>().enabled = false;
            go.AddComponent<AISoundHearingObjectScript>();
            // In the hearing manager's list as the inspector holds the scene's spirits: it hears 10 m past a knock's reach
            Object.FindObjectOfType<AISoundHearingManager>().objectHearingDetails.Add(new AIHearingDetail(go, 10f));
            demon.pool = pool.gameObject;
            demon.moveAbleObjectPool = Points("Demon Retreat Points", pool.transform, 0f);
            demon.chaseSpeed = 4f;
            demon.killDuration = 3f;
            demon.audioSource = Audio(go);
            demon.clip_Kill = SceneKit.Clip("Demon_Kill", 2f);
            demon.voiceSound.Add(SceneKit.Clip("Demon_Voice", 3f));
            LevelKit.Set(demon, "chasing_AlertPlayerClip", SceneKit.Clip("Demon_Alert", 2f));

            // The model: animation events (door hits, footsteps, footprints) are relayed by its handlers
            SkinnedMeshRenderer model = Model(go.transform);
            // The Animator sits on the model rather than on the demon root, so animation events
            // reach the handlers added to the same object just after it.
            demon.animator = model.gameObject.AddComponent<Animator>();
            model.gameObject.AddComponent<DemonAnimatorHandler>().demonSpiritBehaviour = demon;
            FootprintGeneratorManager feet = model.gameObject.AddComponent<FootprintGeneratorManager>();
            // The footprint pool is a separate child of the demon pool, so it is not moved with
            // the demon. Left and right prefabs differ only in their direction value.
            feet.footprintPoolGameobject = SceneKit.Add<FootprintPoolScript>("Footprint Pool", pool.transform);
            feet.footprintPoolGameobject.leftFootPrintPrefab = EngineHost.Prefab(() => Footprint(FootprintPoolScript.FootprintDirection.Left));
            feet.footprintPoolGameobject.rightFootPrintPrefab = EngineHost.Prefab(() => Footprint(FootprintPoolScript.FootprintDirection.Right));
            feet.leftFootTransform = SceneKit.New("Left Foot", model.transform).transform;
            feet.rightFootTransform = SceneKit.New("Right Foot", model.transform).transform;
            model.gameObject.AddComponent<DemonWalkClipEvent>();

            // An 8 m sphere at eye height that sees within a 110 degree cone. Its rays use
            // Physics.DefaultRaycastLayers, which leaves out Ignore Raycast and so passes the
            // spirits' own sensor spheres.
            DemonVisionScript vision = Sensor<DemonVisionScript>(go.transform, "Vision", 8f);
            vision.viewAngle = 110f;
            vision.viewingPoint = vision.transform;
            vision.raycastLayer = Physics.DefaultRaycastLayers;

            // The near-demon sound sits on its own inactive object under the pool, not on the
            // demon. Its volume rises and falls at one unit per the script's rate up to a maximum
            // of 1, and both the demon and the pool keep a reference to it.
            DemonEventSoundControl sound = SceneKit.Add<DemonEventSoundControl>("Demon Event Sound", pool.transform, false);
            Audio(sound.gameObject, SceneKit.Clip("Demon_Near", 10f));
            sound.demonGameObject = go;
            sound.maxVolume = 1f;
            sound.soundIncreaseSpeed = sound.soundDecreaseSpeed = 1f;
            demon.demonEventSound = sound.gameObject;
            LevelKit.Set(pool, "demonEventSoundObject", sound.gameObject);

            // The area it patrols once it walks in
            DemonColliderScript area = SceneKit.Add<DemonColliderScript>("Demon Area", pool.transform);
            // The box is 30 × 4 × 30 m with its centre 2 m up, so it spans the floor up to 4 m.
            area.gameObject.layer = IgnoreRaycast;
            BoxCollider box = Trigger<BoxCollider>(area.gameObject);
            box.size = new Vector3(30f, 4f, 30f);
            box.center = new Vector3(0f, 2f, 0f);
            area.movePointList = Points("Patrol Points", area.transform, 0f);
            return pool.gameObject;
        }

        /// <summary>
        /// The engaging pool spawns at the four-corner points. Its single spirit carries the
        /// dissolve renderer list as an array containing only its model.
        /// </summary>
        static GameObject Engaging(Transform pools)
        {
            EngagingSpawningManager pool = SceneKit.Add<EngagingSpawningManager>("Engaging Pool", pools, false);
            pool.spawningPool = Points("Engaging Spawn Points", pool.transform, 0f).transform;
            EngagingSpiritsScript spirit = SceneKit.Add<EngagingSpiritsScript>("Engaging Spirit", pool.transform, false);
            GameObject go = spirit.gameObject;
            pool.engagingScript = spirit;
            Agent(go, 1f, 0.5f);
            Body(go);
            go.AddComponent<ForcePlayerToLookScript>().enabled = false;
            go.AddComponent<LayerChanger>();
            spirit.catchScreamAudioSource = Audio(go, SceneKit.Clip("Engaging_Scream", 2f));
            spirit.IDLEAudioSource = Audio(go, SceneKit.Clip("Engaging_IDLE", 6f));
            LevelKit.Set(spirit, "respawn_DissolveAudioSource", Audio(go, SceneKit.Clip("Engaging_Dissolve", 1f)));
            SkinnedMeshRenderer model = Model(go.transform);
            spirit.engagingAnimator = model.gameObject.AddComponent<Animator>();
            spirit.engagingRenderer = model;
            LevelKit.Set(spirit, "respawn_EngagingRenderer", new Renderer[] { model });
            return pool.gameObject;
        }

        /// <summary>
        /// The sister starts at the first hiding point, child 0 of the group, which is (-12, 0,
        /// -7). She moves among the same four points.
        /// </summary>
        static GameObject HideAndSeek(Transform pools)
        {
            HideNSeekPoolScript pool = SceneKit.Add<HideNSeekPoolScript>("Hide And Seek Pool", pools, false);
            pool.movePosition = Points("Hiding Points", pool.transform, 0f);
            pool.startingSpawnPosRot = pool.movePosition.transform.GetChild(0);
            HideAndSeekSpiritBehaviour spirit = SceneKit.Add<HideAndSeekSpiritBehaviour>("Hide And Seek Spirit", pool.transform, false);
            GameObject go = spirit.gameObject;
            pool.HideNSeekSprit = go;
            spirit.objectPool = pool.gameObject;
            spirit.MovingPointGroup = pool.movePosition;
            Agent(go, 3f, 0.5f);
            Trigger<CapsuleCollider>(go);
            // Her catch also has no time limit, like the taunting spirit's.
            Catching(go, false);
            spirit.jingleSoundClip.Add(SceneKit.Clip("HNS_Jingle", 2f));
            spirit.IDLE_SoundClip.Add(SceneKit.Clip("HNS_IDLE", 5f));
            spirit.footStepAudioComponent = Audio(go, SceneKit.Clip("HNS_Footstep", 0.3f));
            spirit.jingleAudioSource = Audio(go);
            spirit.IDLEAudioSource = Audio(go);
            SkinnedMeshRenderer model = Model(go.transform);
            spirit.ghostAnimator = model.gameObject.AddComponent<Animator>();
            spirit.sisterModelObject = new[] { model.gameObject };
            spirit.layerChangeTarget.Add(model.gameObject);
            Sight(go.transform, 8f);

            // Staying by her makes her run off: the zone messages her by name
            PlayerInTriggerDetectScript stay = Sensor<PlayerInTriggerDetectScript>(go.transform, "Stay Zone", 2f);
            stay.callFunction = true;
            stay.targetReceiver = go;
            stay.triggerEnterFunctionName = "CheckPlayerStay";
            stay.triggerExitFunctionName = "CheckPlayerExit";
            return pool.gameObject;
        }
        #endregion

        #region Prefabs
        /// <summary>
        /// A prefab factory, so the spirit is created with no parent and inactive.
        /// EngineHost.Prefab takes this method as the builder of the pool's only prefab.
        /// </summary>
        static GameObject AwakeningSpirit()
        {
            AwakeningSpiritBehaviour spirit = SceneKit.Add<AwakeningSpiritBehaviour>("Awakening Spirit", null, false);
            GameObject go = spirit.gameObject;
            Agent(go, 3.5f, 0.5f);
            // The rigidbody has gravity off, while the agent moves the spirit along the NavMesh.
            go.AddComponent<Rigidbody>().useGravity = false;
            Body(go);
            Catching(go, true);
            go.AddComponent<LayerChanger>();
            go.AddComponent<AISoundHearingObjectScript>();
            spirit.awakeningData = ScriptableObject.CreateInstance<AwakeningScriptableObject>();
            // No clip events here: the dead animation ends the spirit after its length
            spirit.useCustomTimeDeadAnimation = true;
            // With the custom time enabled, the dead animation ends the spirit after 2 s.
            spirit.customTimeDeadDuration = 2f;
            spirit.normalAudioSource = Audio(go);
            spirit.WalkingAudioSource = Audio(go, SceneKit.Clip("Awakening_Walk", 4f));
            spirit.screamingAudioSource = Audio(go);
            spirit.chasingAudioSource = Audio(go);
            spirit.startingClip = new[] { SceneKit.Clip("Awakening_Start", 7f) };
            spirit.screamAudioClip = SceneKit.Clip("Awakening_Scream", 2f);
            spirit.chasingAudioClip = SceneKit.Clip("Awakening_Chase", 5f);
            spirit.deathAudioClip = SceneKit.Clip("Awakening_Death", 2f);
            spirit.blinkParticle = SceneKit.Add<ParticleSystem>("Blink Particle", go.transform);
            SkinnedMeshRenderer model = Model(go.transform);
            model.gameObject.AddComponent<Animator>();
            model.gameObject.AddComponent<SpiritIKScript>().enabled = false;
            LevelKit.Set(spirit, "rendererComponents", new Renderer[] { model });
            Sight(go.transform, 10f);
            return go;
        }

        static GameObject PeekingSpirit()
        {
            PeekingSpiritBehaviour spirit = SceneKit.Add<PeekingSpiritBehaviour>("Peeking Spirit", null, false);
            GameObject go = spirit.gameObject;
            // The stopping distance is 3 m, the largest of the agents here.
            Agent(go, 2f, 3f);
            Body(go);
            Audio(go);
            go.AddComponent<SpiritIKScript>().enabled = false;
            ObservingInterface observing = Observed(go, spirit);
            // It overrides the gauge value of 2 that Observed sets, raising it to 3, and uses the
            // spirit's own observe function.
            observing.useCustomObserveFunction = true;
            observing.gaugeValue = 3f;
            spirit.playerViewDistance = 15f;
            spirit.screamAudio = SceneKit.Clip("Peeking_Scream", 1.5f);
            spirit.modelRenderer = Model(go.transform);
            LevelKit.Set(spirit, "animator", spirit.modelRenderer.gameObject.AddComponent<Animator>());
            return go;
        }

        static GameObject FollowingSpirit()
        {
            FollowingSpiritBehaviour spirit = SceneKit.Add<FollowingSpiritBehaviour>("Following Spirit", null, false);
            GameObject go = spirit.gameObject;
            // Unlike the other spirits, its Animator sits on the root object.
            go.AddComponent<Animator>();
            spirit.navMeshAgent = Agent(go, 1f, 0.5f);
            Body(go);
            Catching(go, true);
            go.AddComponent<SpiritIKScript>().enabled = false;
            Observed(go, spirit);
            spirit.IDLE_audioSource = Audio(go, SceneKit.Clip("Following_IDLE", 6f));
            // This overrides Audio's playOnAwake = false, so the idle loop starts as soon as the
            // spirit becomes active.
            spirit.IDLE_audioSource.playOnAwake = true;
            spirit.oneShotAudioSource = Audio(go);
            spirit.screamAudioClip = SceneKit.Clip("Following_Scream", 2f);
            spirit.detectedAudioClip = SceneKit.Clip("Following_Detected", 1f);
            spirit.wallRaycastMask = 1; // the house's walls (Default layer)
            spirit.modelRenderer = Model(go.transform);
            spirit.meshObject = new[] { spirit.modelRenderer.gameObject };
            return go;
        }

        /// <summary>
        /// It has no agent or body. The spirit slides its ghost child between local points 12 m
        /// apart, from x = -6 to x = +6.
        /// </summary>
        static GameObject WanderingSpirit()
        {
            WanderGhostBehavior spirit = SceneKit.Add<WanderGhostBehavior>("Wandering Spirit", null, false);
            GameObject go = spirit.gameObject;
            spirit.movingSpeed = 3f;
            spirit.startingPosition = SceneKit.New("Start", go.transform).transform;
            spirit.startingPosition.localPosition = new Vector3(-6f, 0f, 0f);
            spirit.targetPosition = SceneKit.New("Target", go.transform).transform;
            spirit.targetPosition.localPosition = new Vector3(6f, 0f, 0f);
            // The ghost drifts from start to target, spinning the props it passes through
            WanderGhostCoreScript ghost = SceneKit.Add<WanderGhostCoreScript>("Ghost", go.transform);
            ghost.wanderGhostBehaviour = spirit;
            ghost.gameObject.layer = LayerMask.NameToLayer("Camera View Only Layer");
            ghost.gameObject.AddComponent<MeshRenderer>();
            // The ghost's trigger sphere sits on the camera-only layer together with its mesh.
            Trigger<SphereCollider>(ghost.gameObject);
            spirit.ghostObject = ghost.transform;
            LevelKit.Set(spirit, "ghostObjectAudioSource", Audio(ghost.gameObject, SceneKit.Clip("Wandering_Wail", 4f)));
            // The trail particle is a sibling of the ghost, not its child. It is given the ghost's
            // transform so it can follow it.
            WanderGhostParticleScript trail = SceneKit.Add<WanderGhostParticleScript>("Trail Particle", go.transform);
            trail.gameObject.AddComponent<ParticleSystem>();
            LevelKit.Set(trail, "transform_WanderGhost", ghost.transform);
            LevelKit.Set(spirit, "wanderGhostParticle", trail);
            return go;
        }

        static GameObject ChasingSpirit()
        {
            // The pooled object is the root. The chasing behaviour is on its child, and the root's
            // audio source holds the scare clip.
            ChasingSpawningCode root = SceneKit.Add<ChasingSpawningCode>("Chasing Spirit", null, false);
            Audio(root.gameObject, SceneKit.Clip("Chasing_Scare", 2f));
            ChasingSpiritBehaviour spirit = SceneKit.Add<ChasingSpiritBehaviour>("Spirit", root.transform);
            GameObject go = spirit.gameObject;
            root.chasingSpiritBehaviour = spirit;
            go.AddComponent<Rigidbody>().useGravity = false;
            Body(go);
            Catching(go, true);
            go.AddComponent<LayerChanger>();
            go.AddComponent<AISoundHearingObjectScript>();
            // It rushes by its rigidbody: velocity = forward * movingSpeed * fixedDeltaTime
            spirit.movingSpeed = 300f;
            spirit.braveryLossAmount = 10f;
            spirit.originalAudioSource = Audio(go);
            spirit.screamAudioSource = Audio(go);
            spirit.startingSoundClip = SceneKit.Clip("Chasing_Start", 3f);
            LevelKit.Set(spirit, "chasingSoundBank", LevelKit.Bank("Chasing_Run", 1, 3f));
            LevelKit.Set(spirit, "screamSoundBank", LevelKit.Bank("Chasing_Scream", 1, 2f));
            SkinnedMeshRenderer model = Model(go.transform);
            // Its hit clip's end ends it (ChasingAnimationHandler relays the event)
            ClipEvents.Add(model.gameObject.AddComponent<Animator>(), "Hit", 1f, (1f, "CallEnd"));
            model.gameObject.AddComponent<SpiritIKScript>().enabled = false;
            model.gameObject.AddComponent<ChasingAnimationHandler>().chasingSpiritBehaviourScript = spirit;
            spirit.modelRenderer = new Renderer[] { model };
            spirit.faceLight = SceneKit.Add<Light>("Face Light", go.transform, false).gameObject;
            // The ForcePlayerToLookScript found here is the one Catching added above. Without that
            // call, GetComponent returns null and this line throws.
            go.GetComponent<ForcePlayerToLookScript>().cameraLookingPoint = model.transform;
            Sensor<PlayerEnterDetectionScript>(go.transform, "Player Detection", 6f).chasingSpiritBehaviour = spirit;
            return root.gameObject;
        }

        static GameObject Footprint(FootprintPoolScript.FootprintDirection direction)
        {
            // The object is named after the enum value, for example "Left Footprint".
            FootprintScript footprint = SceneKit.Add<FootprintScript>(direction + " Footprint");
            footprint.footprintDirection = direction;
            footprint.gameObject.AddComponent<MeshRenderer>();
            return footprint.gameObject;
        }
        #endregion

        #region Parts
        /// <summary>
        /// prefabField must name a serialized field of T, or LevelKit.Set throws an
        /// ArgumentException. The pool is created inactive, like the others.
        /// </summary>
        static GameObject Pool<T>(string name, Transform pools, string prefabField, object prefab) where T : MonoBehaviour
        {
            T pool = SceneKit.Add<T>(name, pools, false);
            LevelKit.Set(pool, prefabField, prefab);
            return pool.gameObject;
        }

        /// <summary>Four marker points near the corners of the house at this height (spawn, move, patrol).</summary>
        static GameObject Points(string name, Transform parent, float y)
        {
            // The positions are world positions, not local ones. Point 0 is at (-12, y, -7), 1 at
            // (12, y, -7), 2 at (-12, y, 17) and 3 at (12, y, 17): x alternates with i, and z
            // switches after the first two.
            GameObject group = SceneKit.New(name, parent);
            for (int i = 0; i < 4; i++)
            {
                SceneKit.New("Point " + i, group.transform).transform.position = new Vector3(i % 2 == 0 ? -12f : 12f, y, i < 2 ? -7f : 17f);
            }
            return group;
        }

        /// <summary>
        /// It sets speed and stopping distance and returns the agent for the callers that store it,
        /// such as the following spirit.
        /// </summary>
        static NavMeshAgent Agent(GameObject go, float speed, float stoppingDistance)
        {
            NavMeshAgent agent = go.GetComponent<NavMeshAgent>() ?? go.AddComponent<NavMeshAgent>();
            agent.speed = speed;
            agent.stoppingDistance = stoppingDistance;
            return agent;
        }

        /// <summary>
        /// Every collider made here is a trigger. A capsule's centre is raised 1 m so that, with
        /// the default 2 m height, it spans from the object's feet to its head.
        /// </summary>
        static T Trigger<T>(GameObject go) where T : Collider
        {
            T trigger = go.AddComponent<T>();
            trigger.isTrigger = true;
            if (trigger is CapsuleCollider capsule)
            {
                capsule.center = new Vector3(0f, 1f, 0f);
            }
            return trigger;
        }

        /// <summary>The body a lit candle kills: a "Spirit" trigger with the interface its behaviour hooks.</summary>
        static void Body(GameObject go)
        {
            // The spirit is tagged "Spirit" and given a trigger capsule and a SpiritInterface.
            go.tag = "Spirit";
            Trigger<CapsuleCollider>(go);
            go.AddComponent<SpiritInterface>();
        }

        /// <summary>The catch: the tap contest and the forced look, off until the spirit catches the player.</summary>
        static void Catching(GameObject go, bool timeLimit)
        {
            // Both catch scripts start disabled, and useTimeLimit chooses whether the tap contest
            // can run out.
            ActionTappingScript tapping = go.GetComponent<ActionTappingScript>() ?? go.AddComponent<ActionTappingScript>();
            tapping.useTimeLimit = timeLimit;
            tapping.enabled = false;
            go.AddComponent<ForcePlayerToLookScript>().enabled = false;
        }

        /// <summary>Looked at through the phone camera, it sends "Observing" with a bravery bonus.</summary>
        static ObservingInterface Observed(GameObject go, Component spirit)
        {
            // It counts only while seen through the camera and only while the given spirit
            // component is active. Callers can change the defaults of a gauge of 2 and a 5 bravery
            // bonus afterwards.
            ObservingInterface observing = go.AddComponent<ObservingInterface>();
            observing.observationType = ObservationType.Camera_Only;
            observing.requireToActive = spirit;
            observing.gaugeValue = 2f;
            observing.bonusBravery = true;
            observing.bonusBraveryValue = 5f;
            return observing;
        }

        /// <summary>The skinned body only the phone camera shows.</summary>
        static SkinnedMeshRenderer Model(Transform spirit, string name = "Model", bool active = true)
        {
            // It goes on the camera-only layer, 1 m up and scaled to 0.5 × 2 × 0.5, roughly a
            // standing figure. The active flag lets the taunting spirit's extra models start
            // hidden.
            SkinnedMeshRenderer model = SceneKit.Add<SkinnedMeshRenderer>(name, spirit, active);
            model.gameObject.layer = LayerMask.NameToLayer("Camera View Only Layer");
            model.transform.localPosition = new Vector3(0f, 1f, 0f);
            model.transform.localScale = new Vector3(0.5f, 2f, 0.5f);
            return model;
        }

        /// <summary>A sensing trigger sphere at eye height that ignores raycasts and keeps its touches to itself.</summary>
        static T Sensor<T>(Transform parent, string name, float radius) where T : MonoBehaviour
        {
            // The sphere is placed at 1.6 m. Its kinematic rigidbody makes the sphere a separate
            // physics body, so its trigger contacts reach its own script and not the spirit's
            // body.
            T sensor = SceneKit.Add<T>(name, parent);
            sensor.gameObject.layer = IgnoreRaycast;
            sensor.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            Trigger<SphereCollider>(sensor.gameObject).radius = radius;
            sensor.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            return sensor;
        }

        static void Sight(Transform spirit, float radius)
        {
            SpiritSightDetectionScript sight = Sensor<SpiritSightDetectionScript>(spirit, "Sight", radius);
            // The sight script is given the sphere collider that Sensor added, so it can read the
            // collider's radius.
            sight.viewCol = sight.GetComponent<SphereCollider>();
        }

        static AudioSource Audio(GameObject go, AudioClip clip = null)
        {
            // Audio sources start silent, and a null clip leaves them for scripts that play
            // one-shots.
            AudioSource source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = clip;
            return source;
        }

        static object Get(object target, string field)
        {
            // Only private or other non-public instance fields are searched. For a public or
            // misspelled field, GetField returns null and GetValue throws.
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
        #endregion
    }
}
