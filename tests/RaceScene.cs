// A race level as the scene holds it: the GameController with its sounds, skin and four racers (the player first),
// the player with its wheels, model, particles and sounds, three rivals on recorded tracks, the ghost prefab, the
// finish flag and line, the music, the light spin, the main camera, and the ground from x -50 to 150 (top at y 0).
using System;
using UnityEngine;

class RaceScene
{
    /// <summary>
    /// The camera's floorLayer and the player's terrainLayer take this layer as a mask: 1 &lt;&lt;
    /// 9 = 512.
    /// </summary>
    public const int GroundLayer = 9;
    public GameController gc;
    public PlayerController player;
    public Rigidbody body;
    public AudioSource gcAudio, coinSound, playerAudio, musicSource;
    public AmbientMusic music;
    public CamFollow cam;
    public LightSpin lightSpin;
    public FinishLine finish;
    public Animation model;
    /// <summary>
    /// Holds the three rivals Build creates; gc.racers lists them after the player.
    /// </summary>
    public RecordedMovementPlayer[] rivals = new RecordedMovementPlayer[3];
    public GameObject ghostPrefab, arniePrefab;
    public BoxCollider ground;
    /// <summary>
    /// Field initializers, so every RaceScene makes its clips when constructed, before Load builds
    /// the scene. Tests compare played clips against these instances.
    /// </summary>
    public AudioClip beep = World.Clip("beep"), pistol = World.Clip("pistol"), smash = World.Clip("smash"), coinAdd = World.Clip("coinAdd"),
        jump = World.Clip("jump"), boost = World.Clip("boost"), smallBoost = World.Clip("smallBoost"), musicLoop = World.Clip("music"),
        win = World.Clip("win"), neutral = World.Clip("neutral"), lose = World.Clip("lose"), rumble = World.Clip("rumble"), coin = World.Clip("coin");

    /// <summary>
    /// Build and then props run together inside the callback handed to World.Load. Props therefore
    /// see a finished scene and can overwrite any setting, such as instructionTexs. The returned
    /// scene's fields are filled by that callback.
    /// </summary>
    public static RaceScene Load(string level = "Level_1.1", Action<RaceScene> props = null)
    {
        var scene = new RaceScene();
        World.Load(level, () => { scene.Build(level); props?.Invoke(scene); });
        return scene;
    }

    // A track text as MovementRecorder writes it: the time, then x|y|rotation per physics step.
    public static string Track(float time, float speed, int steps)
    {
        // Example, Track(20, 4, 3): "20.00", then "0.00|0.60|0.00",
        // "0.08|0.60|0.00|SkateStraight_Anim" and "0.16|0.60|0.00". x grows by speed × 0.02 per
        // line, y stays 0.60, and the animation name appears on the second step only.
        var lines = new System.Text.StringBuilder(time.ToString("f2"));
        for (int i = 0; i < steps; i++)
            lines.Append("\n" + (i * speed * 0.02f).ToString("f2") + "|0.60|0.00" + (i == 1 ? "|SkateStraight_Anim" : ""));
        return lines.ToString();
    }

    /// <summary>
    /// Puts the component on a new child and sets its local position, zero when none is given.
    /// </summary>
    static T Child<T>(string name, Transform parent, Vector3 local = default) where T : Component
    {
        T c = World.Add<T>(name, parent);
        c.transform.localPosition = local;
        return c;
    }

    /// <summary>
    /// The child Animation named "Model" is what RidingTests reads back to tell a swapped character
    /// model from the bunny.
    /// </summary>
    static GameObject ModelPrefab(string name)
    {
        var prefab = new GameObject(name);
        Child<Animation>("Model", prefab.transform);
        return Host.Prefab(prefab);
    }

    void Build(string level)
    {
        var camObject = new GameObject("Main Camera") { tag = "MainCamera" };
        camObject.transform.position = new Vector3(0, 2, -10);
        camObject.AddComponent<Camera>();
        cam = camObject.AddComponent<CamFollow>();
        cam.floorLayer = 1 << GroundLayer;
        ground = World.Add<BoxCollider>("Ground");
        ground.gameObject.layer = GroundLayer;
        ground.transform.position = new Vector3(50, -0.5f, 0);
        ground.size = new Vector3(200, 1, 10);

        var playerObject = new GameObject("Player") { tag = "Player", layer = 8 };
        playerObject.transform.position = new Vector3(0, 0.6f, 0);
        body = playerObject.AddComponent<Rigidbody>();
        playerObject.AddComponent<BoxCollider>();
        playerAudio = playerObject.AddComponent<AudioSource>();
        player = playerObject.AddComponent<PlayerController>();
        playerObject.AddComponent<MovementRecorder>();
        Transform p = playerObject.transform;
        // The wheels sit half a unit below and to either side of the player's centre; Land
        // measures wheel1's height from this offset.
        player.wheel1 = Child<WheelCollider>("Wheel1", p, new Vector3(-0.5f, -0.5f, 0));
        player.wheel2 = Child<WheelCollider>("Wheel2", p, new Vector3(0.5f, -0.5f, 0));
        player.centerOfMass = Child<Transform>("CenterOfMass", p);
        player.model = model = Child<Animation>("Bunny", Child<Transform>("ModelParent", p));
        // These clips get a fixed length of 0.5 s through Host.SetClipLength.
        foreach (string clip in new[] { "StartPoseTransition_Anim", "GoodLand_Anim", "BadLand_Anim", "JumpUp_Anim", "DoubleJumpUp_Anim" })
            Host.SetClipLength(model, clip, 0.5f);
        player.grindParticles = Child<ParticleSystem>("Grind", p);
        player.doubleJumpSparks = Child<ParticleSystem>("Sparks", p);
        player.speedBoostParticles = Child<ParticleSystem>("Boost", p);
        player.dustParticles = Child<ParticleSystem>("Dust", p);
        player.speedLines = Child<ParticleSystem>("SpeedLines", p);
        player.rollerSound = Child<AudioSource>("Roller", p);
        player.wheelSpinSound = Child<AudioSource>("WheelSpin", p);
        player.gravelSound = Child<AudioSource>("Gravel", p);
        player.railGrindSound = Child<AudioSource>("RailGrind", p);
        player.windSound = Child<AudioSource>("Wind", p);
        player.jumpSound = jump;
        player.speedBoost = boost;
        player.smallBoostSound = smallBoost;
        player.jumpSpeed = 8;
        player.terrainLayer = 1 << GroundLayer;
        player.arniePrefab = arniePrefab = ModelPrefab("Arnie");
        player.olofPrefab = ModelPrefab("Olof");
        player.gertiePRefab = ModelPrefab("Gertie");

        var bunny = ModelPrefab("BunnyRival");
        for (int i = 0; i < 3; i++) {
            var rival = new GameObject("Rival" + (i + 1)) { tag = "AI" };
            rival.AddComponent<BoxCollider>();
            rivals[i] = rival.AddComponent<RecordedMovementPlayer>();
            rivals[i].anim = Child<Animation>("Model", rival.transform);
            rivals[i].characterID = i + 1;
            rivals[i].bunnyPrefab = bunny;
            // Rival i moves at 4 + i units per second (4, 5 and 6) over 1500 steps of 0.02 s,
            // which is 30 s of track.
            rivals[i].textAsset = new TextAsset(Track(20, 4 + i, 1500));
        }
        ghostPrefab = new GameObject("Ghost");
        // The ghost prefab carries a RecordedMovementPlayer and its Model child, and is handed to
        // gc.ghost below.
        ghostPrefab.AddComponent<RecordedMovementPlayer>().anim = Child<Animation>("Model", ghostPrefab.transform);
        Host.Prefab(ghostPrefab);

        var gcObject = new GameObject("GameController") { tag = "GameController" };
        gcAudio = gcObject.AddComponent<AudioSource>();
        gc = gcObject.AddComponent<GameController>();
        gc.coinSound = Child<AudioSource>("CoinSound", gcObject.transform);
        coinSound = gc.coinSound;
        coinSound.clip = coin;
        gc.guiSkin = new GUISkin();
        gc.levelName = "Cake Walk";
        // levelIndex is the level's position in Host.Levels minus one, and nextLevelUnlocked is
        // the entry after it, so the level needs an entry following it. A level missing from the
        // list gives IndexOf -1, which makes levelIndex -2 and the next level the first entry.
        gc.levelIndex = Host.Levels.IndexOf(level) - 1;
        gc.nextLevelUnlocked = Host.Levels[Host.Levels.IndexOf(level) + 1];
        // The player comes first among the racers.
        gc.racers = new[] { p, rivals[0].transform, rivals[1].transform, rivals[2].transform };
        gc.ghost = ghostPrefab;
        gc.beep = beep;
        gc.startingPistol = pistol;
        gc.barrierSmashSound = smash;
        gc.coinAddScound = coinAdd;
        // RaceTests expects the shown protip to start with "Flip and land", the second line here.
        gc.protipsText = new TextAsset("Hold jump to jump higher\nFlip and land flat for a perfect landing");
        // No instruction pages by default; a props callback can replace them, as RaceTests does
        // with two.
        gc.instructionTexs = new Texture2D[0];
        gc.oneTouchControls = new Texture2D();
        gc.multiTouchControls = new Texture2D();

        // The flag and the finish line both stand at x 100.
        World.Add<Transform>("FinishFlag").gameObject.tag = "FinishFlag";
        GameObject.Find("FinishFlag").transform.position = new Vector3(100, 0, 0);
        finish = World.Add<FinishLine>("FinishLine");
        finish.transform.position = new Vector3(100, 0, 0);
        finish.gameObject.AddComponent<BoxCollider>().isTrigger = true;

        var musicObject = new GameObject("Music") { tag = "Music" };
        musicSource = musicObject.AddComponent<AudioSource>();
        music = musicObject.AddComponent<AmbientMusic>();
        music.randomAmbientSounds = new AudioClip[0];
        music.musicLoop = musicLoop;
        music.winMusic = win;
        music.neutralMusic = neutral;
        music.loseMusic = lose;
        music.rumbleSound = rumble;

        lightSpin = World.Add<LightSpin>("LightSpin");
        lightSpin.gameObject.tag = "LightSpin";
    }

    // Starts the race with no waiting: the quick restart path.
    public static RaceScene Quick(string level = "Level_1.1", Action<RaceScene> props = null)
    {
        // Set before Load; RaceTests expects the key to be gone once the scene has started, so
        // each Quick call sets it afresh.
        PlayerPrefs.SetInt("QuickRestart", 1);
        RaceScene scene = Load(level, props);
        Host.Frame(2);
        return scene;
    }

    /// <summary>
    /// Sends the message as if the player's collider touched target; pass "OnTriggerStay" or
    /// "OnTriggerExit" for the other trigger phases.
    /// </summary>
    public void Trigger(Component target, string message = "OnTriggerEnter") => Host.Send(target.gameObject, message, player.collider);

    // Puts the player in the air, or back on the ground at a tilt.
    public void Lift(float height) => player.transform.position = new Vector3(player.transform.position.x, height, 0);

    // The front wheel ends up at half its ray's reach above the ground, whatever the tilt.
    public void Land(float tilt = 0)
    {
        // Example at tilt 0: wheel1 sits 0.5 below the centre, so wheelY is -0.5 and the player is
        // lifted to 0.4 × sin 90° + 0.5 = 0.9.
        player.transform.rotation = Quaternion.Euler(0, 0, tilt);
        float wheelY = player.wheel1.transform.position.y - player.transform.position.y;
        Lift(0.4f * Mathf.Sin((90 - tilt) * Mathf.Deg2Rad) - wheelY);
    }
}
