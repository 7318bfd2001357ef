/*
 * Checks riding input and terrain in a quick-started race. It covers keys for drive, jump, held
 * jump, double jump and spin, and touch halves for spin and jump with button controls. It also
 * covers held-touch rotation with one-touch controls, rail grinding and loops, getting up after a
 * fall, and the selected character's model and voice. Physics state is forced by writing the
 * body's velocity, the player's position or rotation, or through RaceScene.Lift and Land. One or a
 * few frames are then stepped before checking.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RidingTests
{
    public RidingTests()
    {
        World.Reset();
        Host.SetPlatform(RuntimePlatform.WindowsPlayer);
    }

    /// <summary>
    /// True when the clip was played on that Animation at any point in the test.
    /// </summary>
    static bool Played(Animation a, string clip) => Host.Played(a).Contains(clip);

    [Fact]
    public void KeysDriveJumpHoldDoubleJumpAndSpin()
    {
        RaceScene scene = RaceScene.Quick();
        // Motor torque is 10 at rest and expected to drop to 0 once speed reaches 11.
        Assert.Equal(10, scene.player.wheel1.motorTorque);
        scene.body.velocity = new Vector3(11, 0, 0);
        Host.Frame(2);
        Assert.Equal(0, scene.player.wheel1.motorTorque);

        scene.body.velocity = Vector3.zero;
        Host.Hold(KeyCode.Space);
        Host.Frame();
        // jumpSpeed is 8 in RaceScene.Build; the range leaves 0.2 of slack.
        Assert.InRange(scene.body.velocity.y, 8, 8.2f);
        Assert.Equal(0.9f, scene.player.transform.position.y, 3);
        Assert.True(Played(scene.model, "JumpUp_Anim"));
        Assert.True(World.Heard(scene.playerAudio, scene.jump));

        // Lifted to y 5 so the held jump acts in the air; five frames of holding push upward speed
        // past 8.
        scene.Lift(5);
        Host.Frame(5);
        Assert.True(scene.body.velocity.y > 8, "holding jump lifts the player higher");
        Host.Release(KeyCode.Space);
        Host.Frame();
        // Falling at 3, a fresh press is a double jump: upward speed is back to about 8 with 20
        // sparks. A further press adds no sparks.
        scene.body.velocity = new Vector3(0, -3, 0);
        Host.Press(KeyCode.Space);
        Host.Frame();
        Assert.InRange(scene.body.velocity.y, 8, 8.2f);
        Assert.Equal(20, scene.player.doubleJumpSparks.particleCount);
        Host.Press(KeyCode.Space);
        Host.Frame();
        Assert.Equal(20, scene.player.doubleJumpSparks.particleCount);

        // A positive horizontal axis spins the body with negative z angular velocity.
        Host.SetAxis("Horizontal", 1);
        Host.Frame(3);
        Assert.True(scene.body.angularVelocity.z < 0);
        World.NoErrors();
    }

    [Fact]
    public void TouchesSpinAndJumpAndOneTouchJumpRotates()
    {
        Host.SetPlatform(RuntimePlatform.Android);
        PlayerPrefs.SetInt("UseButtonControls", 1);
        RaceScene scene = RaceScene.Quick();
        scene.Lift(5);
        // With button controls, a held touch at x 50 spins with positive z. A new touch at x 900
        // jumps in the air, seen as the 20 double-jump sparks.
        Host.Touch(new Touch { position = new Vector2(50, 100), phase = TouchPhase.Stationary });
        Host.Frame();
        Assert.True(scene.body.angularVelocity.z > 0);
        Host.Touch(new Touch { position = new Vector2(900, 100), phase = TouchPhase.Began });
        Host.Frame();
        Assert.Equal(20, scene.player.doubleJumpSparks.particleCount);

        // The second half runs in a fresh world with one-touch controls.
        World.Reset();
        Host.SetPlatform(RuntimePlatform.Android);
        PlayerPrefs.SetInt("UseButtonControls", 0);
        scene = RaceScene.Quick();
        scene.Land(10); // leaning left: the held jump turns the player further left
        Host.Frame();
        Host.Touch(new Touch { position = new Vector2(900, 100), phase = TouchPhase.Began });
        Host.Frame();
        scene.Lift(5);
        // 40 frames of a held touch in the air; the left lean from Land(10) is expected to grow to
        // an angular speed over 1.
        for (int i = 0; i < 40; i++) {
            Host.Touch(new Touch { position = new Vector2(900, 100), phase = TouchPhase.Stationary });
            Host.Frame();
        }
        Assert.True(scene.body.angularVelocity.z > 1);
        World.NoErrors();
    }

    [Fact]
    public void GrindRailsSparkAndLoopsHoldThePlayerOn()
    {
        RaceScene scene = RaceScene.Quick();
        // Retagging the ground changes what the player rides on without moving anything.
        scene.ground.gameObject.tag = "GrindRail";
        Host.Frame();
        Assert.True(Played(scene.model, "RailGrind_Anim"));
        Assert.True(scene.player.grindParticles.enableEmission);
        scene.ground.gameObject.tag = "Loop";
        Host.Frame();
        Assert.False(scene.player.grindParticles.enableEmission);
        Assert.True(scene.body.velocity.x > 2, "the loop pushes the player along");
        World.NoErrors();
    }

    [Fact]
    public void FallenOverPlayerIsTappedBackUp()
    {
        RaceScene scene = RaceScene.Quick();
        // Lying on its side (90° about z) with speed 3; the collision-stay message is what marks
        // it fallen over.
        scene.player.transform.position = new Vector3(10, 1.5f, 0);
        scene.player.transform.rotation = Quaternion.Euler(0, 0, 90);
        scene.body.velocity = new Vector3(3, 0, 0);
        Host.Frame();
        Host.Collide(scene.player.gameObject, "OnCollisionStay", scene.ground);
        Assert.True(scene.player.fallenOver);
        // Four taps followed by another collision stay stand the player upright, with up exactly
        // world up.
        for (int i = 0; i < 4; i++) {
            Host.Press(KeyCode.Space);
            Host.Frame();
        }
        Host.Collide(scene.player.gameObject, "OnCollisionStay", scene.ground);
        Assert.False(scene.player.fallenOver);
        Assert.Equal(Vector3.up, scene.player.transform.up);
        Assert.True(World.Heard(scene.playerAudio, scene.smallBoost));
        World.NoErrors();
    }

    [Theory]
    [InlineData(0, "Bunny", "Bunny")]
    [InlineData(1, "Arnie(Clone)", "Octo")]
    public void TheSelectedCharacterRidesWithItsModelAndVoice(int character, string modelParent, string voice)
    {
        PlayerPrefs.SetInt("CharacterSelected", character);
        RaceScene scene = RaceScene.Quick();
        // Characters other than 0 load a ModelPrefab clone whose child "Model" becomes
        // player.model, so the clone's name is compared; the bunny's own name is used otherwise.
        Assert.Equal(modelParent, scene.player.model.name == "Model" ? scene.player.model.transform.parent.name : scene.player.model.name);
        // The scene's bunny Animation is expected to be destroyed for any other character.
        Assert.Equal(character != 0, !scene.model);
        scene.player.VoiceOver(VoiceSample.Win, true);
        Assert.Equal("Win", Host.Played(scene.playerAudio).Last().name);
        Assert.Contains("Lumos: Character Selected: " + character, Host.Logs);
        // Character 1 rides the Arnie model but takes its voice from the Octo folder; the test
        // checks the Win clip file under Resources.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", voice, "Win", "Win.wav")));
    }
}
