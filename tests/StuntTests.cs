/*
 * Checks how jumps are landed and scored. Each test lifts the player, may spin it, lands it at a
 * tilt, and then reads the score text, banners, played animations and sounds, and logged
 * achievements.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StuntTests
{
    public StuntTests() => World.Reset();

    // A second in the air spinning: three flips.
    static void Flip(RaceScene scene)
    {
        scene.Lift(5);
        scene.player.transform.rotation = Quaternion.identity;
        Host.Frame();
        // 20 radians per second about z for one second is a little over three turns.
        scene.body.angularVelocity = new Vector3(0, 0, 20);
        Host.Run(1);
    }

    static int Score() => int.Parse(Host.Find("Score").text);

    [Fact]
    public void AFlipLandedFlatIsPerfectAndScoresWithABoost()
    {
        RaceScene scene = RaceScene.Quick();
        Flip(scene);
        scene.Land();
        Host.Frame(2);
        Assert.True(Host.Find("PerfectLanding") != null);
        // A flat landing after the flips scores about 300, and ScoreAdd must show the same amount
        // with a plus sign.
        Assert.InRange(Score(), 290, 310);
        Assert.Equal("+" + Score(), Host.Find("ScoreAdd").text);
        Assert.True(World.Heard(scene.playerAudio, scene.boost));
        Assert.True(scene.body.velocity.x > 2, "the speed boost");
        Host.Run(1.1f);
        Assert.Null(Host.Find("PerfectLanding"));
        World.NoErrors();
    }

    [Theory]
    [InlineData(45, "GoodLanding", 90)]
    [InlineData(85, null, 0)]
    public void TheLandingIsJudgedByTheGroundAgainstThePlayersUp(float tilt, string banner, int score)
    {
        RaceScene scene = RaceScene.Quick();
        Flip(scene);
        scene.Land(tilt);
        Host.Frame(2);
        // A 45-degree tilt gives a good landing worth about 90 points. At 85 degrees no banner
        // shows, the 5 percent range shrinks to exactly zero points, and the bad landing animation
        // plays.
        Assert.Equal(banner != null, Host.Find(banner ?? "GoodLanding") != null);
        Assert.Null(Host.Find("PerfectLanding"));
        Assert.InRange(Score(), score * 0.95, score * 1.05);
        Assert.Equal(banner == null, Host.Played(scene.model).Contains("BadLand_Anim"));
        World.NoErrors();
    }

    [Fact]
    public void ALandingWithoutAFlipScoresNothing()
    {
        RaceScene scene = RaceScene.Quick();
        scene.Lift(5);
        Host.Run(1);
        scene.Land(30);
        Host.Frame(2);
        Assert.Equal(0, Score());
        Assert.Null(Host.Find("GoodLanding"));
        // Without a flip the landing still plays the good landing animation but earns no banner
        // and no points.
        Assert.Contains("GoodLand_Anim", Host.Played(scene.model));
    }

    [Fact]
    public void ThreeGoodLandingsInARowUnlockTheComboAchievementsOnce()
    {
        RaceScene scene = RaceScene.Quick();
        // Four perfect landings in a row must log each combo achievement exactly once, the perfect
        // one first, so the fourth landing logs no repeat.
        for (int i = 0; i < 4; i++) {
            Flip(scene);
            scene.Land();
            Host.Frame(3);
        }
        Assert.Equal(new[] { "Swarm: achievement 3perfectlandings", "Swarm: achievement 3goodlandings" },
            Host.Logs.Where(l => l.StartsWith("Swarm: achievement")));
        Assert.True(PlayerPrefsX.GetBool("3goodlandings", false));
        World.NoErrors();
    }
}
