/*
 * Drives collectible and hazard props in a quick-started race and checks what they do to the
 * player, camera, score, sounds, saved prefs and the props themselves. Each test builds a
 * RaceScene through RaceScene.Quick and places props with Prop, which gives each a trigger box at
 * y 0.5, by default 20 units ahead of the player's start. Some props get kinematic Piece children.
 * The test then sends collision or trigger messages carrying the player's collider and steps
 * frames or seconds through Host before asserting. Assert.False on a Unity object passes once the
 * object has been destroyed, through UnityEngine.Object's bool conversion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests
{
    /// <summary>
    /// xUnit builds a fresh instance for each test, so this reset runs before every Fact in the
    /// class.
    /// </summary>
    public PropTests() => World.Reset();

    /// <summary>
    /// Also used by DeviceTests. The default x 20 places the prop ahead of the player, who starts
    /// at x 0. The trigger BoxCollider is what scene.Trigger messages are aimed at.
    /// </summary>
    internal static T Prop<T>(string name, float x = 20) where T : Component
    {
        T prop = World.Add<T>(name);
        prop.transform.position = new Vector3(x, 0.5f, 0);
        prop.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return prop;
    }

    /// <summary>
    /// Kinematic, so physics leaves it in place under its parent until something releases it. The
    /// barrier test checks that release: isKinematic false, no parent and a speed over 5.
    /// </summary>
    internal static Rigidbody Piece(Component parent)
    {
        Rigidbody piece = World.Add<Rigidbody>("Piece", parent.transform);
        piece.isKinematic = true;
        return piece;
    }

    [Fact]
    public void CoinsAddTenWithARisingPitchAndCountTowardTheTotal()
    {
        // Seeds the saved total so the later check can tell added coins from a fresh count: 5 plus
        // three coins gives 8.
        PlayerPrefs.SetInt("TotalCoins", 5);
        RaceScene scene = RaceScene.Quick();
        Coin[] coins = Enumerable.Range(0, 3).Select(i => Prop<Coin>("Coin")).ToArray();
        // Each coin gets a Model child assigned to modelTransform before any frame runs.
        foreach (Coin c in coins)
            c.modelTransform = World.Add<Transform>("Model", c.transform);
        Host.Run(1);
        // The first pickup, after a second of riding, is expected at the 0.9 base pitch.
        scene.Trigger(coins[0]);
        Assert.Equal(0.9f, scene.coinSound.pitch, 3);
        Host.Run(0.5f);
        // Taken 0.5 s after the first coin, the pitch steps up to 0.92.
        scene.Trigger(coins[1]);
        Assert.Equal(0.92f, scene.coinSound.pitch, 3);
        Host.Run(1.1f);
        // After a 1.1 s gap the pitch is back to 0.9, so the rise holds only for pickups close
        // together.
        scene.Trigger(coins[2]);
        Assert.Equal(0.9f, scene.coinSound.pitch, 3);
        Host.Frame();
        // Three coins worth ten each: 3 × 10 = 30.
        Assert.Equal("30", Host.Find("Score").text);
        Assert.All(coins, c => Assert.False(c));
        // Each pickup plays the coin clip on coinSound once.
        Assert.Equal(3, Host.Played(scene.coinSound).Count(c => c == scene.coin));
        // The run's coins are expected in TotalCoins only after the next level load: 5 + 3 = 8.
        RaceScene.Quick();
        Assert.Equal(8, PlayerPrefs.GetInt("TotalCoins"));
        World.NoErrors();
    }

    [Fact]
    public void TheGoldenCarrotIsTakenOncePerLevel()
    {
        AudioClip sound = World.Clip("carrot");
        // Local factory used as the props callback, so each load places a fresh carrot with the
        // tag, renderer, particles, audio source and shared clip that the checks need.
        GoldenCarrot Carrot()
        {
            GoldenCarrot carrot = Prop<GoldenCarrot>("GoldenCarrot");
            carrot.gameObject.tag = "GoldenCarrot";
            carrot.gameObject.AddComponent<Renderer>();
            carrot.gameObject.AddComponent<ParticleSystem>();
            carrot.gameObject.AddComponent<AudioSource>();
            carrot.sound = sound;
            return carrot;
        }
        RaceScene scene = RaceScene.Quick("Level_2.2", s => Carrot());
        // Found by tag because the carrot is created inside the load callback, not returned to the
        // test.
        GoldenCarrot taken = GameObject.FindGameObjectWithTag("GoldenCarrot").GetComponent<GoldenCarrot>();
        scene.Trigger(taken);
        Host.Frame();
        Assert.False(taken.renderer.enabled);
        // The collider is expected to be destroyed, not just disabled.
        Assert.False(taken.collider);
        Assert.Equal(100, taken.GetComponent<ParticleSystem>().particleCount);
        Assert.True(World.Heard(scene.gcAudio, sound));
        Assert.Equal("Win", Host.Played(scene.playerAudio).Last().name);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalGoldenCarrots"));
        // The per-level key is the level name followed by "GoldenCarrot".
        Assert.Equal(1, PlayerPrefs.GetInt("Level_2.2GoldenCarrot"));
        // After 5.5 s the carrot object itself is expected to be destroyed.
        Host.Run(5.5f);
        Assert.False(taken);

        // Same level again: the factory places a carrot, but with Level_2.2GoldenCarrot saved,
        // none is expected to remain by the time Quick returns.
        RaceScene.Quick("Level_2.2", s => Carrot());
        Assert.Null(GameObject.FindGameObjectWithTag("GoldenCarrot"));
        World.NoErrors();
    }

    [Fact]
    public void SpikesAndFallOutsStopThePlayerAndCameraAndRestartQuickly()
    {
        AudioClip sound = World.Clip("ouch");
        GameObject splash = Host.Prefab(new GameObject("Splash"));
        RaceScene scene = RaceScene.Quick();
        Spikes spikes = Prop<Spikes>("Spikes");
        spikes.sound = sound;
        Host.Frame();
        scene.Trigger(spikes);
        Assert.True(scene.player.GetIsDead());
        Assert.True(World.Heard(scene.gcAudio, sound));
        Assert.Equal("Falling", Host.Played(scene.playerAudio).Last().name);
        // Camera snapshot taken after death; moving the player 5 units must leave the camera where
        // it is.
        Vector3 camera = scene.cam.transform.position;
        scene.player.transform.position += new Vector3(5, 0, 0);
        // At 1.9 s the level has not restarted yet; 0.2 s more crosses the restart point, which
        // the reset timeSinceLevelLoad shows.
        Host.Run(1.9f);
        Assert.Equal(camera, scene.cam.transform.position);
        Assert.True(Time.timeSinceLevelLoad > 1.9f);
        Host.Run(0.2f);
        Assert.True(Time.timeSinceLevelLoad < 0.2f, "the level restarted");
        Assert.NotNull(Host.Find("Score")); // a quick restart: no protips, no countdown

        // A new scene for the fall-out, so the spike death does not carry over.
        scene = RaceScene.Quick();
        Fallout fallout = Prop<Fallout>("Fallout");
        fallout.sound = sound;
        fallout.prefab = splash;
        Host.Frame();
        scene.Trigger(fallout);
        // The splash prefab's clone is expected exactly at the player's position.
        Assert.Equal(scene.player.transform.position, GameObject.Find("Splash(Clone)").transform.position);
        Assert.True(scene.player.GetIsDead());
        // 2.1 s is past the restart point measured in the spike half.
        Host.Run(2.1f);
        Assert.True(Time.timeSinceLevelLoad < 0.2f);
        World.NoErrors();
    }
}

public class DeviceTests
{
    public DeviceTests()
    {
        World.Reset();
        Host.SetPlatform(RuntimePlatform.WindowsPlayer);
    }

    [Fact]
    public void BarriersAndCratesBreakAndTntPushesBodiesAway()
    {
        RaceScene scene = RaceScene.Quick();
        Barrier barrier = PropTests.Prop<Barrier>("Barrier");
        Rigidbody piece = PropTests.Piece(barrier);
        // The wall at x 30 has breakable false, so the same player hit can be compared with the
        // breakable barrier at x 20.
        Barrier wall = PropTests.Prop<Barrier>("Wall", 30);
        wall.breakable = false;
        Crate crate = PropTests.Prop<Crate>("Crate", 40);
        crate.sound = World.Clip("crate");
        Rigidbody plank = PropTests.Piece(crate);
        // TNT at x 2, just ahead of the player at x 0, so the blast's push has a known direction:
        // negative x.
        TNT tnt = PropTests.Prop<TNT>("TNT", 2);
        tnt.explosion = Host.Prefab(new GameObject("Explosion"));
        Host.Frame();

        // Collisions are delivered as messages with the player's collider rather than produced by
        // movement.
        Host.Collide(barrier.gameObject, "OnCollisionEnter", scene.player.collider);
        Host.Collide(wall.gameObject, "OnCollisionEnter", scene.player.collider);
        Host.Frame();
        Assert.False(barrier);
        Assert.True(wall);
        Assert.False(piece.isKinematic);
        Assert.True(piece.velocity.magnitude > 5);
        Assert.Null(piece.transform.parent);
        Assert.True(World.Heard(scene.gcAudio, scene.smash));
        // The unbreakable wall is then hit by the first rival; after 1.1 s both it and the freed
        // piece are expected to be destroyed.
        Host.Collide(wall.gameObject, "OnCollisionEnter", scene.rivals[0].collider);
        Host.Run(1.1f);
        Assert.False(piece);
        Assert.False(wall);

        // Hitting the crate at speed 20 leaves 2, a tenth of the speed on x.
        scene.body.velocity = new Vector3(20, 0, 0);
        scene.Trigger(crate);
        Host.Frame();
        Assert.Equal(2, scene.body.velocity.x, 3);
        Assert.False(crate);
        Assert.False(plank.isKinematic);
        Assert.True(World.Heard(scene.gcAudio, crate.sound));

        scene.body.velocity = Vector3.zero;
        scene.Trigger(tnt);
        Host.Frame();
        // The player is at x 0 and the TNT at x 2, so "away from the blast" means negative x.
        Assert.True(scene.body.velocity.x < 0, "pushed away from the blast");
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.False(tnt);
        World.NoErrors();
    }

    [Fact]
    public void FansPushUpAndCannonsFireThePlayer()
    {
        RaceScene scene = RaceScene.Quick();
        Fan fan = PropTests.Prop<Fan>("Fan");
        Cannon cannon = PropTests.Prop<Cannon>("Cannon", 50);
        // Euler z of -45 tilts the cannon's up from straight up toward +x. A launch at 30 then
        // splits into about 21.2 on each of x and y (30 × cos 45°), which the check for more than
        // 20 on both relies on.
        cannon.transform.rotation = Quaternion.Euler(0, 0, -45);
        cannon.speed = 30;
        cannon.sound = World.Clip("boom");
        cannon.particles = World.Add<ParticleSystem>("Smoke", cannon.transform);
        Host.Run(1);
        float before = scene.body.velocity.y;
        // One OnTriggerStay from the player adds 2 to vertical speed; the same message with a
        // rival's collider leaves it unchanged.
        scene.Trigger(fan, "OnTriggerStay");
        Assert.Equal(before + 2, scene.body.velocity.y, 3);
        Host.Send(fan.gameObject, "OnTriggerStay", scene.rivals[0].collider);
        Assert.Equal(before + 2, scene.body.velocity.y, 3);

        scene.Trigger(cannon);
        // The player is snapped to the cannon's position on entry.
        Assert.Equal(cannon.transform.position, scene.player.transform.position);
        Host.Frame(2);
        Assert.Equal(30, scene.body.velocity.magnitude, 0);
        Assert.True(scene.body.velocity.x > 20 && scene.body.velocity.y > 20);
        Assert.Equal(40, cannon.particles.particleCount);
        Assert.True(World.Heard(scene.gcAudio, cannon.sound));
        Assert.Contains("Cannon_Anim", Host.Played(scene.model));

        // Waits before a second use. With requireTap set, the player is held kinematic and
        // parented to the cannon until Space, then launched at the same speed of 30.
        Host.Run(0.2f);
        cannon.requireTap = true;
        scene.body.velocity = Vector3.zero;
        scene.Trigger(cannon);
        Host.Frame(5);
        Assert.True(scene.body.isKinematic);
        Assert.Same(cannon.transform, scene.player.transform.parent);
        Host.Press(KeyCode.Space);
        Host.Frame(2);
        Assert.False(scene.body.isKinematic);
        Assert.Null(scene.player.transform.parent);
        Assert.Equal(30, scene.body.velocity.magnitude, 0);
        World.NoErrors();
    }

    [Fact]
    public void SwingsCarryThePlayerUntilTheJump()
    {
        RaceScene scene = RaceScene.Quick();
        Swing swing = PropTests.Prop<Swing>("Swing");
        swing.gameObject.AddComponent<Rigidbody>();
        // inheritSpeed passes the player's x speed of 12 to the swing on entry. The still swing
        // leaves it unset and is expected to keep zero velocity.
        swing.inheritSpeed = true;
        Swing still = PropTests.Prop<Swing>("Still Swing");
        still.gameObject.AddComponent<Rigidbody>();
        Host.Frame();
        // The swing's body is kinematic until the player grabs it.
        Assert.True(swing.rigidbody.isKinematic);
        scene.body.velocity = new Vector3(12, 0, 0);
        scene.Trigger(swing);
        Assert.False(swing.rigidbody.isKinematic);
        Assert.Equal(12, swing.rigidbody.velocity.x);
        Assert.Same(swing.transform, scene.player.transform.parent);
        Assert.Contains("ZipWire_Anim", Host.Played(scene.model));
        Host.Run(1);
        // After one second the player hangs 2 units below the swing's origin, in the swing's local
        // space.
        Assert.Equal(-2, scene.player.transform.localPosition.y, 1);
        Host.Press(KeyCode.Space);
        Host.Frame();
        Assert.Null(scene.player.transform.parent);
        Assert.False(scene.body.isKinematic);
        // The y of 8 matches jumpSpeed set in RaceScene.Build.
        Assert.Equal(new Vector3(17, 8, 0), scene.body.velocity);
        scene.Trigger(still);
        Assert.Equal(Vector3.zero, still.rigidbody.velocity);
        World.NoErrors();
    }

    [Fact]
    public void SpeedGatesOpenUnderAFastFallAndSeeThroughTexturesFade()
    {
        RaceScene scene = RaceScene.Quick();
        SpeedGate gate = PropTests.Prop<SpeedGate>("Gate");
        gate.target = World.Add<BoxCollider>("Floor").gameObject;
        FadeTexture wall = PropTests.Prop<FadeTexture>("Wall", 30);
        wall.gameObject.AddComponent<Renderer>();
        Host.Frame();
        // A fall at 20 leaves the floor solid, while 23 turns it into a trigger and removes the
        // gate's own collider, so the opening speed lies between 20 and 23 downward.
        scene.body.velocity = new Vector3(0, -20, 0);
        scene.Trigger(gate);
        Host.Frame();
        Assert.False(gate.target.collider.isTrigger);
        scene.body.velocity = new Vector3(0, -23, 0);
        scene.Trigger(gate);
        Host.Frame();
        Assert.True(gate.target.collider.isTrigger);
        Assert.False(gate.collider);

        // Alpha drops under 0.05 within a second of the player entering, and is back over 0.95 a
        // second after OnTriggerExit.
        scene.Trigger(wall);
        Host.Run(1);
        Assert.True(wall.renderer.material.color.a < 0.05f);
        scene.Trigger(wall, "OnTriggerExit");
        Host.Run(1);
        Assert.True(wall.renderer.material.color.a > 0.95f);
        World.NoErrors();
    }
}
