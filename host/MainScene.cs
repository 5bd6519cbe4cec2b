/*
 * Builds the main scene's play field and wires every manager with its tuning values. Build adds
 * the camera and managers in a fixed order, then calls Table for the board, walls, dozer and catch
 * volumes, CoinWall for the booster's pushers and rocks, and Environment for rain and the tornado.
 * Last, it hands the prize presenter to Interface. Objects come from the Prefabs helpers, which
 * parent with local positions. The Dozer that Table returns goes to Persistence, and the Spawner's
 * prize prefab is shared with Persistence.
 */
using System;
using System.Linq;
using UnityEngine;
using static Prefabs;

// "MainScene": the pusher table in world units (board top at y = 0, x from -4 to 4, the front edge at
// z = -9.5 toward the camera), the managers on objects named after their scripts, and the interface
// (MainSceneUI.cs). Creation order is Awake order: RewardManager comes before FreeCoinsBar reads it.
public static partial class MainSceneBuilder
{
    public static void Build()
    {
        // Tilted 45 degrees down from 12 up and 11 back, the camera's centre line meets the board
        // top at z = 1, the dozer's front stop.
        var cam = Add<Camera>("Main Camera", null, new Vector3(0, 12, -11));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        Add<CameraShake>("CameraShake");
        Add<TagManager>("TagManager");
        Add<DebugShortcuts>("DebugShortcuts");

        var reward = Add<RewardManager>("RewardManager");
        string[] texts = { "Dozer speed level {0}", "Drop limit +{0}", "Chip walls last {0}s longer", "High value chips +{0}",
            "Shake force +{0}0%", "Shake meter fills {0}0% faster", "Prizes drop sooner (tier {0})", "Special chips sooner (tier {0})",
            "Free chips fill {0}0% faster", "More free chips (tier {0})", "Boosters cost 1 gold less", "Chip rain lasts {0}0% longer",
            "More chips in chip rain (tier {0})" };
        // Each reward takes the text at its enum's integer value, so the 13 strings must follow
        // CollectionReward's order and count. The 0 written after {0} makes a value of 2 read as
        // 20%.
        foreach (CollectionReward r in Enum.GetValues(typeof(CollectionReward)))
            reward.collectionRewardText.Add(new CollectionRewardText { reward = r, text = texts[(int)r] });
        Add<TierTextManager>("TierTextManager");

        var player = Add<Player>("Player");
        player.dropLimit = 5;
        player.dropRefreshTime = 5;
        Add<UserDataTracker>("UserDataTracker");
        Add<AchievementManager>("AchievementManager");
        Add<DropTriggersManager>("DropTriggersManager");
        Add<DataCollector>("DataCollector");

        // Table runs before the spawner and persistence so that the dozer it returns can be handed
        // to Persistence.
        var dozer = Table();
        var spawner = Add<Spawner>("Spawner");
        spawner.spawnOrigin = Go("SpawnOrigin", spawner.transform, new Vector3(0, 0, -1.5f)).transform; // rains land in front of the dozer's back end
        spawner.coinPrefab = Chip.GetComponent<Coin>();
        spawner.specialCoins = Chips.Where(c => c.Key != CoinType.Normal).Select(c => c.Value.GetComponent<Coin>()).ToList();
        spawner.emptyPrizePrefab = Prefabs.Prize.GetComponent<Prize>();
        spawner.minPos = new Vector3(-4, 0, -9.5f); // morphing picks any chip on the board
        spawner.maxPos = new Vector3(4, 0, 8);
        // A trigger from x -3.75 to 3.75, y 0 to 3 and z -2.5 to 1; because it is a trigger, Box
        // moves it to layer 2.
        spawner.spawnBounds = Box(Go("SpawnBounds", spawner.transform, new Vector3(0, 1.5f, -0.75f)), new Vector3(7.5f, 3, 3.5f), true);
        spawner.hitDetectionOn = 1; // Default layer: board, dozer, chips, prizes
        spawner.testRadius = 2.5f;
        spawner.dropHeight = 6;
        spawner.container = Go("Chips").transform;

        var persistence = Add<Persistence>("Persistence");
        persistence.dozer = dozer;
        // Holds every chip type's Coin, Normal included, unlike the spawner's special list, which
        // leaves Normal out.
        persistence.coinPrefabs = Chips.Values.Select(c => c.GetComponent<Coin>()).ToArray();
        persistence.prizePrefab = spawner.emptyPrizePrefab;

        var gm = Add<GameManager>("GameManager");
        gm.comboTimer = 1.5f;
        gm.maxXVelocity = 3;
        // Effects sits at z = -10, y = -1: half a unit in front of the board's front edge and one
        // unit below it.
        gm.holyLight = Fx("HolyLight", Go("Effects", null, new Vector3(0, -1, -10)).transform);
        gm.holyLightRenderer = gm.holyLight.gameObject.AddComponent<ParticleSystemRenderer>();
        gm.poofPrefab = Poof;

        var booster = Add<BoosterManager>("BoosterManager");
        booster.shakeOrigin = Go("ShakeOrigin", booster.transform, new Vector3(0, 0, 8)).transform;
        booster.lowShakeForce = 6000;
        booster.mediumShakeForce = 12000;
        booster.highShakeForce = 20000;
        booster.radius = 25;
        booster.cameraShakeDuration = 0.5f;
        booster.cameraShakeForce = 10;
        booster.coinWall = CoinWall();
        booster.coinRainAmount = 15;
        booster.coinRainRadius = 2.5f;
        booster.prizeDropAmount = 2;
        booster.prizeDropRadius = 2;

        Environment();
        // The presenter copies the camera's position and rotation, so its PrizeContainer, 4 units
        // along its local z, lies straight ahead in the camera's view.
        var present = Add<PresentPrizeEffect>("PresentPrizeEffect", null, cam.transform.position);
        present.transform.rotation = cam.transform.rotation;
        present.mainCamera = cam;
        present.prizeContainer = Go("PrizeContainer", present.transform, new Vector3(0, 0, 4)).transform;
        var spin = present.prizeContainer.gameObject.AddComponent<AutoRotate>();
        spin.rotation = new Vector3(0, 90, 0);
        spin.enabled = false;
        present.shineEffect = Fx("PrizeShine", present.prizeContainer);
        present.showAtCenterFor = 1.5f;
        Interface(present);
    }

    /// <summary>
    /// A named object with a solid (non-trigger) box of the given size, placed at a local position
    /// under its parent.
    /// </summary>
    static GameObject Solid(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var go = Go(name, parent, position);
        Box(go, size);
        return go;
    }

    // Board, walls (the back half only: chips fall off the front half's sides), dozer, tray and destroyers.
    static Dozer Table()
    {
        var table = Go("Table").transform;
        // The board spans x -4 to 4 and z -9.5 to 8, and its centre sits half its height down, so
        // its top is at y = 0.
        var hits = Solid("Board", table, new Vector3(0, -0.5f, -0.75f), new Vector3(8, 1, 17.5f)).AddComponent<ParticlesOnCollision>();
        hits.particles = Particles.GetComponent<CustomParticleSystem>();
        hits.soundEffectOnHit = "ChipHit";
        hits.yAdjustment = 0.05f;
        hits.lockToMesh = hits.emit = true;
        hits.triggerLimit = new Vector3(0, -0.5f, -9.5f);
        // The back wall covers z 8 to 8.5, just behind the board's back edge, and x -4.5 to 4.5,
        // so it meets both side walls.
        Solid("BackWall", table, new Vector3(0, 1.5f, 8.25f), new Vector3(9, 3, 0.5f));
        // The side walls run from z -2 to 8, flush against the board's x = ±4 edges.
        Solid("WallLeft", table, new Vector3(-4.25f, 1.5f, 3), new Vector3(0.5f, 3, 10));
        Solid("WallRight", table, new Vector3(4.25f, 1.5f, 3), new Vector3(0.5f, 3, 10));

        // Moves between z = 5 (minZ, back) and z = 1 (maxZ, front); its front face reaches z = -2.
        var dozer = Solid("Dozer", table, new Vector3(0, 0.5f, 1), new Vector3(7.9f, 1, 6)).AddComponent<Dozer>();
        // Kinematic, so forces and collisions never move the dozer.
        dozer.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // No friction with the chips: a chip landing on the dozer stays put and drops in front of it.
        dozer.GetComponent<BoxCollider>().material = new PhysicMaterial("Dozer") { dynamicFriction = 0 };
        dozer.minZ = 5;
        // maxZ is the front stop even though it is the smaller number. At z = 1 the 6-deep box
        // spans -2 to 4; at z = 5 it spans 2 to 8, flush with the back wall.
        dozer.maxZ = 1;
        dozer.speed = 2;
        dozer.offset = 0.1f;
        dozer.move = true;
        // Keys of 0.6, 1 and 0.6 at times 0, 0.5 and 1: lowest at both ends and highest at the
        // midpoint.
        dozer.curve = new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(0.5f, 1), new Keyframe(1, 0.6f));

        // The tray trigger covers x -4 to 4, z -30.5 to -9.5 and y -29.5 to -0.5: the space below
        // and in front of the board's front edge, where chips pushed off the front fall.
        Box(Add<CollectionTray>("CollectionTray", table, new Vector3(0, -15, -20)).gameObject, new Vector3(8, 29, 21), true);
        // The side destroyers reach from x = ±4 out to ±24, over z -30.5 to 20.5 and the same
        // depth as the tray, so anything falling off a side ends there and not in the tray.
        Box(Add<Destroyer>("DestroyerLeft", table, new Vector3(-14, -15, -5)).gameObject, new Vector3(20, 29, 51), true);
        Box(Add<Destroyer>("DestroyerRight", table, new Vector3(14, -15, -5)).gameObject, new Vector3(20, 29, 51), true);
        // A 2000-wide floor around y = -120 catches anything that misses the other volumes.
        Box(Add<Destroyer>("DestroyerFloor", table, new Vector3(0, -120, 0)).gameObject, new Vector3(2000, 20, 2000), true);
        // Covers z -9.5 to -2.5 and y 0 to 1: the strip of board between the dozer's front face at
        // its front stop and the front edge.
        Box(Add<VelocityLimiter>("VelocityLimiter", table, new Vector3(0, 0.5f, -6)).gameObject, new Vector3(8, 1, 7), true);
        return dozer;
    }

    // Pushers slide in from the sides to x = +-4.3 (CoinWall's targets); rocks drop onto the open sides.
    static CoinWall CoinWall()
    {
        var wall = Add<CoinWall>("CoinWall");
        wall.showTime = 1;
        // duration and staticDuration share a single value of 10.
        wall.duration = wall.staticDuration = 10;
        Rigidbody Pusher(string name, float x)
        {
            // Pushers start at x = ±6, off the board. They are centred on z = -5, so their 7-unit
            // length spans -8.5 to -1.5.
            var rb = Solid(name, wall.transform, new Vector3(x, 0, -5), new Vector3(1, 1, 7)).AddComponent<Rigidbody>();
            rb.isKinematic = true;
            return rb;
        }
        wall.pusherLeft = Pusher("PusherLeft", -6);
        wall.pusherRight = Pusher("PusherRight", 6);
        // Four rocks, one on each side at z = -3.5 and at z = -7. Only z = -7 is below -5, so the
        // names come out as RockLeftBack, RockLeftFront, RockRightBack and RockRightFront.
        wall.rocks = new[] { -4.3f, 4.3f }.SelectMany(x => new[] { -3.5f, -7f }.Select(z =>
        {
            var rock = Add<RockMovement>("Rock" + (x < 0 ? "Left" : "Right") + (z < -5 ? "Front" : "Back"), wall.transform, new Vector3(x, 0.5f, z));
            rock.rock = Solid("Rock", rock.transform, Vector3.zero, new Vector3(0.8f, 1, 3));
            rock.hitParticles = Fx("HitParticles", rock.transform);
            rock.explodeParticles = Fx("ExplodeParticles", rock.transform);
            rock.addForceOnImpact = true;
            rock.force = 20000;
            rock.forceRadius = 3;
            return rock;
        })).ToArray();
        return wall;
    }

    // Rain over the table and a tornado that sweeps one of two paths from the back to the front.
    static void Environment()
    {
        var env = Add<EnviromentManager>("EnviromentManager");
        env.rain = Add<ParticleSystem>("Rain", env.transform, new Vector3(0, 10, 0));
        env.rain.playOnAwake = false; // rains only when EnviromentManager starts it
        env.baseRainDuration = 4;
        // A 1.5 cube centred 0.75 up, so it rests on the board top; it stays inactive until
        // something switches it on.
        env.tornado = Solid("Tornado", env.transform, new Vector3(0, 0.75f, 0), new Vector3(1.5f, 1.5f, 1.5f));
        env.tornado.AddComponent<MeshRenderer>().sharedMaterial = Art<Material>("Tornado");
        env.tornado.SetActive(false);
        env.tornadoDuration = 3;
        // Each path has three points, at z = 6, 0 and -6. x is the given value at the back, 0 in
        // the middle and its negative at the front, so path A (x = -3) runs from (-3, 6) through
        // the centre to (3, -6), and path B mirrors it.
        TornadoPath Path(string name, Color color, float x) => new TornadoPath { color = color, path = new[] { 6f, 0f, -6f }
            .Select((z, i) => Go(name + i, env.transform, new Vector3(z == 0 ? 0 : z > 0 ? x : -x, 0.75f, z)).transform).ToArray() };
        env.tornadoPaths = new[] { Path("TornadoPathA", new Color(0.6f, 0.8f, 1), -3), Path("TornadoPathB", new Color(1, 0.7f, 0.3f), 3) };
    }
}
