// The ritual and what is searched for in the house: the nine-candle circle with its drop-in slots, the item spawner
// with its dolls and spawn points, and the spawners of candles, matches, jade and lucky-charm pieces.
using UnityEngine;

namespace Example.Scenes.Level
{
    public static class RitualBuilder
    {
        public static void Build(Level level)
        {
            GameManager gm = level.gameManager;
            CandleDataScriptableObject candleData = LevelKit.Data<CandleDataScriptableObject>("Candle Data");

            // The circle: nine candles, each with its slot (a trigger with the reposition point and the item preview)
            NineSideGramBehaviour ritual = SceneKit.Add<NineSideGramBehaviour>("Nine Side Gram");
            ritual.transform.position = new Vector3(-5f, 0f, 5f);
            ritual.itemDropInParticle = SceneKit.Add<ParticleSystem>("Drop In Particle", ritual.transform);
            ritual.itemRepositionParticle = SceneKit.Add<ParticleSystem>("Reposition Particle", ritual.transform);
            ritual.successAudioSource = LevelKit.Sound("Success Sound", ritual.transform, 2f);
            ritual.explode_AudioSource = LevelKit.Sound("Explode Sound", ritual.transform, 1f);
            LevelKit.Set(ritual, "afterDropInFX_AfterDropInSoundFX", LevelKit.Sound("After Drop In Sound", ritual.transform, 3f));
            Animator circleAnimator = ritual.gameObject.AddComponent<Animator>();
            LevelKit.Set(ritual, "nineSideGramAnimator", circleAnimator);
            // The end light after the ninth doll: the sister's hide-and-seek starts, then camera and running come back
            ClipEvents.Add(circleAnimator, "PlayEndLight", 6f, (3f, "EnableHNS"), (6f, "EndOfHNSCutscene"));
            GameObject fakeRoom = SceneKit.New("Fake Room Item Point");
            fakeRoom.transform.position = new Vector3(0f, 0f, -30f);
            LevelKit.Set(ritual, "fakeRoomItemSpawnPos", fakeRoom.transform);
            for (int i = 0; i < 9; i++)
            {
                Vector3 at = Quaternion.Euler(0f, i * 40f, 0f) * new Vector3(0f, 0f, 1.5f);
                CandlesBehaviour candle = Candle("Ritual Candle " + i, ritual.transform, candleData, CandlesBehaviour.CandleOnStartStatus.Off);
                candle.transform.localPosition = at;
                candle.isNineSideGramCandle = true;
                CandleColliderScript slot = SceneKit.Add<CandleColliderScript>("Candle Slot " + i, ritual.transform);
                slot.transform.localPosition = at;
                BoxCollider trigger = slot.gameObject.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                trigger.center = new Vector3(0f, 0.2f, 0f);
                trigger.size = new Vector3(0.5f, 0.4f, 0.5f);
                slot.dropInItemRepositionPoint = SceneKit.New("Reposition Point", slot.transform).transform;
                GameObject preview = SceneKit.New("Item Preview Point", slot.transform);
                preview.transform.localPosition = new Vector3(0f, 0.6f, 0f);
                ritual.Candle[i].candle = candle.gameObject;
                ritual.Candle[i].spawnPoint = preview;
                ritual.Candle[i].candleCollider = slot;
            }
            gm.nineSideGram = ritual;
            level.nineSideGram = ritual;

            // The dolls: nine to find (the first one in its own spot), spread on the floor
            ItemSpawnManagerScript items = SceneKit.Add<ItemSpawnManagerScript>("Item Spawn Manager");
            for (int i = 1; i <= 9; i++)
            {
                items.searchItem.Add(Doll("Doll " + i));
            }
            LevelKit.Set(items, "firstItemSpawnPoint", Points("First Doll Point", items.transform, 1, 3f).gameObject);
            // More spots than dolls: a Continue with no save spreads all nine on them
            items.bigFloorItemSpawnPoint = Points("Floor Item Points", items.transform, 8, 7f, new Vector3(6f, 0.5f, 15f), new Vector3(-3f, 0.5f, 15f)).gameObject;
            items.spawnItemPool = SceneKit.New("Spawned Items", items.transform);
            items.ninSideGramObject = ritual;

            // Candles lit at random, and the matches, jade and charm pieces to pick up
            CandleSpawnManager candles = SceneKit.Add<CandleSpawnManager>("Candle Spawn Manager");
            // Apart from the kitchen, whose crash costs bravery
            candles.CandleSpawnPosCollection = Points("Candle Points", candles.transform, 0, 0f, new Vector3(5.2f, 0.5f, 3f), new Vector3(6f, 0.5f, 8f),
                new Vector3(-5.2f, 0.5f, -3f), new Vector3(-3f, 0.5f, 5.2f)).gameObject;
            candles.numberOfCandleToSpawn = 3;
            candles.candlePrefab = new[] { EngineHost.Prefab(() => Lightable(Candle("Candle", null, candleData, CandlesBehaviour.CandleOnStartStatus.RandomOnStart))) };
            gm.candleSpawnManager = candles;
            MatchesSpawnManager matches = SceneKit.Add<MatchesSpawnManager>("Matches Spawn Manager");
            matches.matchesSpawnPosCollection = Points("Match Points", matches.transform, 3, 5f).gameObject;
            matches.matchePrefab = EngineHost.Prefab(() => PickUp<Match_Box_PickUp_Script>("Match Box Pick Up"));
            matches.maxMatcheToSpawn = 2;
            JadeManager jade = SceneKit.Add<JadeManager>("Jade Manager");
            // Clear of the circle: a jade by a slot holds a doll let go over it off the slot's trigger
            jade.jadeSpawnPosition = Points("Jade Points", jade.transform, 0, 0f, new Vector3(7.9f, 0.5f, 1.4f), new Vector3(-2.7f, 0.5f, -7.5f),
                new Vector3(-6f, 0.5f, 14f));
            jade.jadePrefab = EngineHost.Prefab(() => PickUp<JadePickUp>("Jade"));
            jade.totalOfSpawnOnStart = 2f;
            jade.movingSpeed = 0.5f;
            jade.maxBraveryIncreaseValue = 10f;
            LuckyCharmManager charms = SceneKit.Add<LuckyCharmManager>("Lucky Charm Manager");
            charms.charmSpawnPointGroup = Points("Charm Points", charms.transform, 3, 4f);
            charms.luckyCharmPrefab = EngineHost.Prefab(() => PickUp<LuckyCharmPickUpScript>("Lucky Charm Piece"));
            charms.maxCharmToSpawn = 2;
            BurningCharmScript burning = SceneKit.Add<BurningCharmScript>("Burning Charm", charms.transform, false);
            burning.luckyCharmManager = charms.gameObject;
            burning.floatingSpeed = 0.2f;
            burning.floatingDuration = 3f;
            charms.burningCharmObject = burning.gameObject;
        }

        /// <summary>A candle: stick, fire (particles and light) and its burning sound.</summary>
        public static CandlesBehaviour Candle(string name, Transform parent, CandleDataScriptableObject data, CandlesBehaviour.CandleOnStartStatus onStart)
        {
            CandlesBehaviour candle = SceneKit.Add<CandlesBehaviour>(name, parent);
            candle.candle_stick = SceneKit.Add<MeshRenderer>("Candle Stick", candle.transform).gameObject;
            candle.fire = SceneKit.Add<ParticleSystem>("Fire", candle.transform).gameObject;
            candle.fire.AddComponent<Light>();
            candle.candleAudioSource = LevelKit.Sound("Candle Sound", candle.transform, 2f);
            candle.candleAudioSource.loop = true;
            candle.candleData = data;
            candle.candleOnStart = onStart;
            return candle;
        }

        /// <summary>A house candle the player lights with a match: its stick is clicked (the match mini-game) and its
        /// fire heals the player within the regen sphere.</summary>
        static GameObject Lightable(CandlesBehaviour candle)
        {
            // The tag the demon's sight and the chasing spirit's catch look for
            candle.gameObject.tag = "Candle";
            // Its regen sphere, a trigger on a layer the world's rays pass (LevelKit.WorldMask), as the house's other
            // triggers; not Ignore Raycast, which the chasing spirit's sphere cast for candles on the default layers skips
            candle.gameObject.layer = LayerMask.NameToLayer("Candle");
            candle.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            candle.gameObject.AddComponent<RegenCandleBehaviour>();
            BoxCollider stick = candle.candle_stick.AddComponent<BoxCollider>();
            stick.center = new Vector3(0f, 0.15f, 0f);
            stick.size = new Vector3(0.1f, 0.3f, 0.1f);
            candle.candle_stick.AddComponent<AssetTag>().isInteractObject = true;
            InteractObjectInterface click = candle.candle_stick.AddComponent<InteractObjectInterface>();
            click.CallInteractFunctionWhenInteract = click.useDelegateOnly = true;
            click.needHold = false;
            return candle.gameObject;
        }

        /// <summary>A small item picked up with a click (match box, jade, lucky-charm piece).</summary>
        static GameObject PickUp<T>(string name) where T : Component
        {
            GameObject item = new GameObject(name);
            item.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            item.AddComponent<AssetTag>().isPickUpObject = true;
            item.AddComponent<PickUpObjectBase>();
            item.AddComponent<T>();
            return item;
        }

        /// <summary>A doll prefab the player can hold and drop on a candle.</summary>
        static GameObject Doll(string name)
        {
            return EngineHost.Prefab(() =>
            {
                GameObject doll = new GameObject(name);
                doll.tag = "Doll";
                doll.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                doll.AddComponent<Rigidbody>();
                doll.AddComponent<AssetTag>().isHoldAble = true;
                return doll;
            });
        }

        /// <summary>A group of spawn points on a circle around the house's centre, half a metre above the floor, then
        /// at the spots given.</summary>
        static Transform Points(string name, Transform parent, int count, float radius, params Vector3[] spots)
        {
            Transform group = SceneKit.New(name, parent).transform;
            for (int i = 0; i < count; i++)
            {
                SceneKit.New("Point " + i, group).transform.position = Quaternion.Euler(0f, i * 360f / count + radius * 10f, 0f) * new Vector3(0f, 0.5f, radius);
            }
            foreach (Vector3 spot in spots)
            {
                SceneKit.New("Point " + group.childCount, group).transform.position = spot;
            }
            return group;
        }
    }
}
