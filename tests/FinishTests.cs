/*
 * Drives a race built by RaceScene.Quick through the host to its finish and checks what the finish
 * leaves behind: stars and unlocks in PlayerPrefs, best score and time, the ghost file, the
 * results screen, and the music, sounds and animations played. Each test steps time with Host.Run
 * or Host.Frame, makes rivals or the player cross the finish with physics messages, then reads
 * Host.Drawn, Host.Logs and the saved prefs. The constructor resets the World before each test, so
 * the only saved progress a scene sees is what the test itself set.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FinishTests
{
    public FinishTests() => World.Reset();

    /// <summary>
    /// Sends OnTriggerEnter to the finish for the first count rivals, in order, so they are through
    /// before the player; with two ahead the player comes third, as the theory rows show.
    /// </summary>
    static void RivalsFinish(RaceScene scene, int count)
    {
        for (int i = 0; i < count; i++)
            Host.Send(scene.finish.gameObject, "OnTriggerEnter", scene.rivals[i].collider);
    }

    [Fact]
    public void FinishingGivesStarsUnlocksTheNextLevelAndShowsTheResults()
    {
        RaceScene scene = RaceScene.Quick();
        Host.Run(2);
        for (int i = 0; i < 3; i++)
            scene.gc.SendMessage("CollectCoin");
        scene.gc.SendMessage("AddStuntScore", 120);
        RivalsFinish(scene, 1);
        scene.Trigger(scene.finish);
        Host.Frame();
        Assert.False(scene.rivals[0].collider);
        // Second place saves 2 stars and creates the next level's key at 0, which the map treats
        // as unlocked with no stars yet.
        Assert.Equal(2, PlayerPrefs.GetInt("Level_1.1Unlocked"));
        Assert.True(PlayerPrefs.HasKey("Level_1.2Unlocked"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level_1.2Unlocked"));
        Assert.Equal(3, PlayerPrefs.GetInt("TotalCoins"));
        int best = PlayerPrefs.GetInt("Level_1.1BestScore"); // place, time, coins and stunts
        // The score is 500 for second place, a time part near 3800 and 150 for the three coins and
        // 120 stunt points together.
        Assert.InRange(best, 500 + 3790 + 150, 500 + 3810 + 150);
        Assert.True(World.Heard(scene.musicSource, scene.neutral));

        // About four seconds on, the big place badge, the win sound and a win animation are under
        // way, with the body kinematic and the model unparented.
        Host.Run(4.1f);
        Assert.NotNull(Host.Find("2ndBadgeBig"));
        Assert.True(scene.lightSpin.transform.localScale.x > 0.5f);
        Assert.Equal("Win", Host.Played(scene.playerAudio).Last().name);
        Assert.True(scene.body.isKinematic);
        Assert.Null(scene.model.transform.parent);
        Assert.Contains(Host.Played(scene.model).Last(), new[] { "Win_Anim", "Win2_Anim", "Win3_Anim" });

        Host.Run(15);
        Assert.NotNull(Host.Find("RaceResults"));
        Assert.NotNull(Host.Find("2ndBadgeSmall"));
        Assert.NotNull(Host.Find("PersonalBest"));
        // ResultsScore labels in drawing order are place, time, coins and stunts; a time just over
        // 2 s matches the two seconds run before the finish.
        string[] results = Host.Drawn.Where(d => d.style == "ResultsScore").Select(d => d.text).ToArray();
        Assert.Equal(new[] { "2nd", "3", "120" }, new[] { results[0], results[2], results[3] });
        Assert.Matches(@"^2\.0\d\(sec\)$", results[1]);
        Assert.Equal(best.ToString(), Host.Find("TotalScore").text);
        Host.Click(522, 653); // leaderboard
        Host.Frame();
        Assert.Contains("Swarm: show leaderboards", Host.Logs);
        Host.Click(752, 653); // back to the map
        Host.Frame();
        Assert.Equal("Menu", Application.loadedLevelName);
        // GoToMap makes the menu open on the level map, and Menu removes it once read.
        Assert.Equal(1, PlayerPrefs.GetInt("GoToMap"));
        World.NoErrors();
    }

    /// <summary>
    /// First place gives 3 stars; third would give fewer, but the 3 already saved stay; fourth
    /// gives none, leaves the next level locked and shows BadLuck with the lose music and sound.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 3, "1st", "win")]
    [InlineData(2, 3, 3, "3rd", "neutral")]
    [InlineData(3, 0, 0, "4th", "lose")]
    public void ThePlaceSetsTheStarsButNeverLowersThem(int rivalsAhead, int savedStars, int stars, string place, string music)
    {
        if (savedStars > 0)
            PlayerPrefs.SetInt("Level_1.1Unlocked", savedStars);
        RaceScene scene = RaceScene.Quick();
        RivalsFinish(scene, rivalsAhead);
        scene.Trigger(scene.finish);
        Host.Run(4.1f);
        Assert.Equal(stars, PlayerPrefs.GetInt("Level_1.1Unlocked"));
        Assert.Equal(place != "4th", PlayerPrefs.HasKey("Level_1.2Unlocked"));
        Assert.Equal(music, Host.Played(scene.musicSource).Last().name);
        Assert.NotNull(Host.Find(place + "BadgeBig"));
        Assert.Equal(place == "4th", Host.Find("BadLuck") != null);
        Assert.Equal(place == "4th" ? "Lose" : "Win", Host.Played(scene.playerAudio).Last().name);
    }

    [Theory]
    [InlineData(true, false, "EndScene")]
    [InlineData(false, true, "EndSceneVolcano")]
    public void TheLastLevelGoesOnToTheEndScene(bool snake, bool molten, string endScene)
    {
        // On Level_4.5 the two GameController flags choose which end scene the results' GoButton
        // loads.
        RaceScene scene = RaceScene.Quick("Level_4.5", s => { s.gc.isLastLevelSnake = snake; s.gc.isLastLevelMolten = molten; });
        scene.Trigger(scene.finish);
        Host.Run(7);
        Assert.True(Host.Click("GoButton"));
        Host.Frame();
        Assert.Equal(endScene, Application.loadedLevelName);
        World.NoErrors();
    }

    [Fact]
    public void ARunThatBeatsTheBestTimeSavesItsGhost()
    {
        string ghost = Path.Combine(Application.persistentDataPath, "Level_1.1.txt");
        RaceScene scene = RaceScene.Quick();
        // Moves the player 0.1 along x each frame for 100 frames, so the finish comes just after 2
        // s, as the saved best time shows.
        for (int i = 0; i < 100; i++) {
            scene.player.transform.position = new Vector3(i * 0.1f, 0.6f, 0);
            Host.Frame();
        }
        scene.Trigger(scene.finish);
        Host.Frame();
        float best = PlayerPrefs.GetFloat("Level_1.1BestTime");
        Assert.InRange(best, 2, 2.1f);
        // The ghost file is written within the next 1.1 s, not on the finish frame.
        Assert.False(File.Exists(ghost));
        Host.Run(1.1f);
        string[] lines = File.ReadAllLines(ghost);
        // The first line is the best time to two places; later lines are samples split by '|',
        // such as x 5, y 0.6, z 0 from halfway through, with at least one of four fields.
        Assert.Equal(best.ToString("f2"), lines[0]);
        Assert.Contains("5.00|0.60|0.00", lines);
        Assert.Contains(lines, l => l.Split('|').Length == 4);

        // A second, slower run finishing after 3 s leaves both the best time and the ghost file as
        // they were.
        RaceScene.Quick();
        Host.Run(3);
        GameObject.FindGameObjectWithTag("Player").SendMessage("Finish");
        Host.Run(1.5f);
        Assert.Equal(best, PlayerPrefs.GetFloat("Level_1.1BestTime"));
        Assert.Equal(lines, File.ReadAllLines(ghost));
        World.NoErrors();
    }

    [Fact]
    public void ATimeTrialRacesTheSavedGhostInsteadOfTheRivals()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Level_1.1.txt"), RaceScene.Track(10, 10, 500));
        PlayerPrefs.SetInt("TimeTrial", 1);
        RaceScene scene = RaceScene.Quick();
        Host.Run(1);
        // A time trial removes the rivals and spawns a Ghost clone that replays the file; after a
        // second it is near x 9 to 10.5 and no place label is drawn.
        Assert.All(scene.rivals, r => Assert.False(r));
        GameObject ghost = GameObject.Find("Ghost(Clone)");
        Assert.InRange(ghost.transform.position.x, 9, 10.5f);
        Assert.Equal(0.1f, ghost.transform.position.z, 3);
        Assert.Equal("1.0", Host.Find("TimeTrial").text.Substring(0, 3));
        Assert.Null(Host.Find("1st") ?? Host.Find("4th"));

        scene.Trigger(scene.finish);
        Host.Run(9);
        // A time trial finish saves no stars, shows N/A for the place and offers no GoButton.
        Assert.False(PlayerPrefs.HasKey("Level_1.1Unlocked"));
        Assert.Equal("N/A", Host.Drawn.First(d => d.style == "ResultsScore").text);
        Assert.Null(Host.Find("GoButton"));
        World.NoErrors();
    }

    [Fact]
    public void RivalsReplayTheirTracksWithTheBunnyWhenTheyShareTheCharacter()
    {
        // Selecting character 2 swaps rival 1, which shares it, for a BunnyRival model; rivals 0
        // and 2 keep theirs and replay their tracks to a win.
        PlayerPrefs.SetInt("CharacterSelected", 2);
        Animation[] models = null;
        RaceScene scene = RaceScene.Quick(props: s => models = s.rivals.Select(r => r.anim).ToArray());
        Host.Run(1);
        Assert.InRange(scene.rivals[0].transform.position.x, 3.8f, 4.2f);
        Assert.InRange(scene.rivals[2].transform.position.x, 5.7f, 6.3f);
        Assert.True(models[0] && models[2]);
        Assert.False(models[1]);
        Assert.Equal("BunnyRival(Clone)", scene.rivals[1].transform.GetChild(0).name);
        Assert.Equal(new[] { "StartPoseTransition_Anim", "SkateStraight_Anim" }, Host.Played(models[0]));
        Host.Run(30);
        Assert.Equal("Win_Anim", Host.Played(models[0]).Last());
        World.NoErrors();
    }
}
