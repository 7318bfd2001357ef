/*
 * Checks scenery in the racing levels by building a scene, advancing the simulated clock with
 * Host.Run (seconds) or Host.Frame (frames), and then checking particles, camera, audio and
 * transforms. The asserts depend on exact elapsed time, so the order and lengths of the Run calls
 * carry each test's meaning.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with a fresh engine and level
    /// list.
    /// </summary>
    public SceneryTests() => World.Reset();

    [Fact]
    public void TheVolcanoShakesEveryTwentyToTwentyFiveSeconds()
    {
        RaceScene scene = RaceScene.Quick("Level_4.1", s => {
            s.cam.volcanoEffects = true;
            s.cam.lavaParticles = World.Add<ParticleSystem>("Lava");
            s.cam.smokeParticles = World.Add<ParticleSystem>("Smoke");
        });
        // No lava at 0.9 s but lava by 1.1 s places the first eruption at about one second.
        Host.Run(0.9f);
        Assert.False(scene.cam.lavaParticles.isPlaying);
        Host.Run(0.2f);
        Assert.True(scene.cam.lavaParticles.isPlaying && scene.cam.smokeParticles.isPlaying);
        Assert.True(scene.cam.doShake);
        Assert.True(World.Heard(scene.musicSource, scene.rumble));
        Host.Frame();
        Assert.NotEqual(0f, scene.cam.transform.rotation.x);
        Host.Run(3);
        Assert.False(scene.cam.lavaParticles.isPlaying || scene.cam.smokeParticles.isPlaying);
        // By about 26.1 s the next eruption, 20 to 25 s after the first one near 1 s, has come, so
        // exactly two rumbles have played.
        Host.Run(22);
        Assert.Equal(2, Host.Played(scene.musicSource).Count(c => c == scene.rumble));
        Assert.True(scene.cam.lavaParticles.isPlaying);
        World.NoErrors();
    }

    [Fact]
    public void PropsTurnBlinkDanceFollowFadeOutAndSoundAround()
    {
        AudioClip loop = World.Clip("waves"), gull = World.Clip("gull"), yay = World.Clip("yay");
        AmbientMusic ambience = null;
        Rotate windmill = null;
        DestroyAfter puff = null;
        EyeBlink eye = null;
        CharacterDance dancer = null;
        BlobShadow shadow = null;
        LandingText text = null;
        WakeFollow wake = null;
        BGScale background = null;
        Transform skater = null, ship = null;
        World.Load("Level_1.1", () => {
            ambience = World.Add<AmbientMusic>("Ambience");
            ambience.gameObject.AddComponent<AudioSource>();
            ambience.randomAmbientSounds = new[] { gull };
            ambience.ambientLoop = loop;
            windmill = World.Add<Rotate>("Windmill");
            windmill.speed = new Vector3(0, 0, 90);
            puff = World.Add<DestroyAfter>("Puff");
            puff.life = 0.5f;
            eye = World.Add<EyeBlink>("Eye");
            eye.gameObject.AddComponent<Renderer>();
            dancer = World.Add<CharacterDance>("Dancer");
            dancer.gameObject.AddComponent<AudioSource>();
            Host.SetClipLength(dancer.gameObject.AddComponent<Animation>(), "Dance", 1);
            dancer.anims = new[] { "Dance" };
            dancer.voice = new[] { yay };
            skater = World.Add<Transform>("Skater");
            shadow = World.Add<BlobShadow>("Shadow", skater);
            shadow.transform.localPosition = new Vector3(0, -1, 0);
            text = World.Add<LandingText>("Text", skater);
            text.transform.localPosition = new Vector3(0, 2, 0);
            ship = World.Add<Transform>("Ship");
            wake = World.Add<WakeFollow>("Wake");
            wake.ship = ship;
            wake.transform.position = new Vector3(-3, -1, 0);
            background = World.Add<BGScale>("Background");
        });
        // One second at 90 degrees per second turns the windmill 90 degrees. The half-second puff
        // is gone, which Assert.False detects because a destroyed Unity object compares as false.
        Host.Run(1);
        Assert.Same(loop, ambience.audio.clip);
        Assert.True(ambience.audio.isPlaying && ambience.audio.loop);
        Assert.True(Host.Played(ambience.audio).Count(c => c == gull) >= 1);
        Assert.Equal(90, windmill.transform.eulerAngles.z, 0);
        Assert.False(puff);
        Assert.Null(shadow.transform.parent);
        Assert.Null(text.transform.parent);
        Assert.Equal(0.889f, background.transform.localScale.x, 3);
        var offsets = new System.Collections.Generic.HashSet<string>();
        // Over 200 frames the eye's texture offset must take exactly four distinct values.
        for (int i = 0; i < 200; i++, Host.Frame())
            offsets.Add(eye.renderer.material.mainTextureOffset.ToString());
        Assert.Equal(4, offsets.Count);

        skater.position = new Vector3(10, 5, 0);
        ship.position = new Vector3(20, 0, 0);
        Host.Frame();
        // Shadow and text are detached from the skater at start but keep their offsets from it:
        // (10,5,0) plus (0,-1,0) and (0,2,0). The wake keeps its (-3,-1,0) offset from the ship,
        // which starts at the origin, so the ship at (20,0,0) puts the wake at (17,-1,0).
        Assert.Equal(new Vector3(10, 4, 0), shadow.transform.position);
        Assert.Equal(new Vector3(10, 7, 0), text.transform.position);
        Assert.Equal(new Vector3(17, -1, 0), wake.transform.position);

        // Within this further second the dancer has played its one-second Dance clip and its voice
        // clip.
        Host.Run(1);
        Assert.Contains(yay, Host.Played(dancer.audio));
        Assert.Contains("Dance", Host.Played(dancer.animation));
        Assert.True(Host.Played(ambience.audio).Count(c => c == gull) > 2);
        World.NoErrors();
    }
}
