/*
 * Loads the Menu level through MenuScene, steps frames and feeds clicks, keys, axes and touches
 * through the host, then checks saved PlayerPrefs, the GUI drawn, the sounds played and the
 * leaderboard and analytics logs. Prefs written before Start are what Menu reads as saved
 * progress, so each test sets them first, and the constructor resets the World so no test sees
 * another's. Clicks go to the middle of the last element drawn with a style or to coordinates on
 * the 1024×768 default screen, and frames must run after a click before its effect shows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    public MenuTests() => World.Reset();

    /// <summary>
    /// Twenty frames let Menu start and draw; tests that open on the map pass 40.
    /// </summary>
    static MenuScene Start(int frames = 20)
    {
        MenuScene scene = MenuScene.Load();
        Host.Frame(frames);
        return scene;
    }

    /// <summary>
    /// Fails the test when nothing visible has that style, then runs two frames so the click is
    /// read and its result drawn.
    /// </summary>
    static void Click(string style)
    {
        Assert.True(Host.Click(style), style + " is not on the screen");
        Host.Frame(2);
    }

    static void OpenBar(string button)
    {
        Click(button);
        // Gives a sliding bar 1.5 s to come out before its buttons are clicked.
        Host.Run(1.5f);
    }

    /// <summary>
    /// Texts of every element drawn with a style, in drawing order.
    /// </summary>
    static string[] Labels(string style) => Host.Drawn.Where(d => d.style == style).Select(d => d.text).ToArray();

    /// <summary>
    /// Saves one star count for the first levels in map order: SetStars(10, 3) gives Level_1.1 to
    /// Level_2.5 three stars each.
    /// </summary>
    static void SetStars(int levels, int stars)
    {
        for (int i = 0; i < levels; i++)
            PlayerPrefs.SetInt(MenuScene.Level(i) + "Unlocked", stars);
    }

    [Fact]
    public void MainMenuFillsA2560WideScreen() => World.DrawsTwiceAsLarge(1280, 800, () => Start());

    [Fact]
    public void AndroidBackKeyQuits()
    {
        Start();
        // Escape does nothing on iPhone; on Android it is the back key and quits.
        Host.SetPlatform(RuntimePlatform.IPhonePlayer);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.False(Host.QuitRequested);
        Host.SetPlatform(RuntimePlatform.Android);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SettingsBarSlidesOutAndMutesAndUnmutesMusicAndSound()
    {
        MenuScene scene = Start();
        // The Music button is not drawn until the Settings bar is out.
        Assert.False(Host.Click("Music"));
        OpenBar("Settings");
        Assert.True(World.Heard(scene.sfx, scene.slideUp));
        Click("Music");
        Assert.True(scene.music.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("MuteMusic"));
        Click("SFX");
        Assert.True(scene.sfx.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("MuteSound"));
        // Muted music is drawn with the MusicMute style, and clicking it unmutes.
        Click("MusicMute");
        Assert.False(scene.music.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("MuteMusic"));

        // Starts over with only MuteSound saved, to check that Menu applies it at start.
        Host.Reset();
        World.Reset();
        PlayerPrefs.SetInt("MuteSound", 1);
        scene = Start();
        Assert.True(scene.sfx.mute);
        Assert.False(scene.music.mute);
        World.NoErrors();
    }

    [Fact]
    public void ControlsSettingsSaveTheChosenControls()
    {
        Start();
        OpenBar("Settings");
        Click("Controller");
        Host.Click(900, 200); // the button-controls half of the picture
        Host.Frame();
        Host.Click(512, 700); // OK
        Host.Frame(2);
        Assert.Equal(1, PlayerPrefs.GetInt("UseButtonControls"));
        Assert.NotNull(Host.Find("Logo"));
        World.NoErrors();
    }

    [Fact]
    public void DeleteClearsProgressAndReloadsTheMenuButNotOnIPhone()
    {
        PlayerPrefs.SetInt("TotalCoins", 300);
        Host.SetPlatform(RuntimePlatform.IPhonePlayer);
        Start();
        OpenBar("Settings");
        // On iPhone Delete leaves saved data alone; on Android it clears every pref and reloads
        // the Menu level, so time since load is near zero.
        Click("Delete");
        Assert.Equal(300, PlayerPrefs.GetInt("TotalCoins"));

        Host.SetPlatform(RuntimePlatform.Android);
        Click("Delete");
        Assert.False(PlayerPrefs.HasKey("TotalCoins"));
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Time.timeSinceLevelLoad < 0.1f);
    }

    [Fact]
    public void HelpPagesCycleAndCreditsScrollAndWrap()
    {
        Host.SetPlatform(RuntimePlatform.WindowsPlayer);
        MenuScene scene = Start();
        OpenBar("Options");
        Click("Help");
        Texture Page() => Host.Drawn.Where(d => d.kind == "Texture").ElementAt(1).image;
        Assert.Same(scene.menu.instructionTexs[0], Page());
        // Clicking the page steps through the three pages and wraps: 1, 2, then 0 again by i % 3.
        for (int i = 1; i <= 3; i++) {
            Host.Click(512, 700);
            Host.Frame(2);
            Assert.Same(scene.menu.instructionTexs[i % 3], Page());
        }
        Click("BackButton");
        Assert.NotNull(Host.Find("Logo"));

        Click("Info");
        float Top() => Host.Drawn.First(d => d.text == "Production by").rect.y;
        float start = Top();
        Host.SetAxis("Vertical", 1);
        Host.Frame(10);
        Assert.True(Top() < start - 50);
        bool wrapped = false;
        // Scrolling goes on until the credits jump down, which marks the wrap; the 300-frame cap
        // ends a run that never wraps.
        for (int i = 0; i < 300 && !wrapped; i++) {
            float before = Top();
            Host.Frame();
            wrapped = Top() > before;
        }
        Assert.True(wrapped, "the credits wrap round to the bottom");
        Assert.True(Top() > start + 300);
        Click("BackButton");
        Assert.NotNull(Host.Find("Logo"));
        World.NoErrors();
    }

    [Fact]
    public void LevelMapShowsSavedProgressAndCountsMedals()
    {
        // Stars 3, 2, 1 and 0 for the first four levels and no key for the fifth: a key at 0 is
        // unlocked and flashing without stars, a missing key leaves the button locked.
        PlayerPrefs.SetInt("Level_1.1Unlocked", 3);
        PlayerPrefs.SetInt("Level_1.1GoldenCarrot", 1);
        PlayerPrefs.SetInt("Level_1.2Unlocked", 2);
        PlayerPrefs.SetInt("Level_1.3Unlocked", 1);
        PlayerPrefs.SetInt("Level_1.4Unlocked", 0);
        PlayerPrefs.SetInt("TotalGoldenCarrots", 1);
        PlayerPrefs.SetInt("GoToMap", 3);
        MenuScene scene = Start();
        LevelButton[] b = scene.buttons;
        Assert.True(b[0].star3.enabled && b[0].goldenCarrot.enabled && !b[0].star1.enabled);
        Assert.True(b[1].star2.enabled && !b[1].goldenCarrot.enabled);
        Assert.True(b[2].star1.enabled && !b[2].flash.enabled);
        Assert.True(b[3].flash.enabled && !b[3].star1.enabled);
        Assert.Same(scene.unlocked, b[3].renderer.material);
        Assert.Same(scene.locked, b[4].renderer.material);
        Assert.False(b[4]); // a locked level's button is left without its script
        Assert.InRange(b[3].flash.material.color.a, 0, 0.5f);

        // GoToMap 3 puts the camera at z 10, over the third level's button, and is removed once
        // read.
        Assert.Equal(10, scene.menu.transform.position.z, 2);
        Assert.False(PlayerPrefs.HasKey("GoToMap"));
        Assert.Same(scene.mapMusic, scene.music.clip);
        // The first label counts gold medals and the fourth golden carrots, as the all-gold run
        // below shows with 20 and 20.
        Assert.Equal(new[] { "1", "1", "1", "1", "9%" }, Labels("InfoLabel"));
        Assert.Equal(0.75f, scene.map.transform.localScale.x, 3);

        // On Windows the Vertical axis scrolls the map, and the camera stops at z 0 and z 100.
        Host.SetPlatform(RuntimePlatform.WindowsPlayer);
        Host.SetAxis("Vertical", -1);
        Host.Run(3);
        Assert.Equal(0, scene.menu.transform.position.z, 2);
        Host.SetAxis("Vertical", 1);
        Host.Run(10);
        Assert.Equal(100, scene.menu.transform.position.z, 2);

        SetStars(20, 3);
        PlayerPrefs.SetInt("TotalGoldenCarrots", 20);
        PlayerPrefs.SetInt("GoToMap", 3);
        Start();
        Assert.Equal(new[] { "20", "0", "0", "20", "100%" }, Labels("InfoLabel"));
        World.NoErrors();
    }

    [Theory]
    [InlineData(3, true, true)]
    [InlineData(2, true, false)]
    [InlineData(3, false, false)]
    public void LevelDetailsOfferTheTimeTrialOnlyWithAGhostAndThreeStars(int stars, bool ghost, bool offered)
    {
        PlayerPrefs.SetInt("Level_1.1Unlocked", stars);
        PlayerPrefs.SetFloat("Level_1.1BestTime", 42.5f);
        PlayerPrefs.SetInt("Level_1.1BestScore", 3210);
        if (ghost)
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "Level_1.1.txt"), "1.00\n0|0|0");
        PlayerPrefs.SetInt("GoToMap", 1);
        MenuScene scene = Start(40);
        // With GoToMap 1 and 40 frames, the first level's button is under the middle of the
        // screen.
        Host.Click(512, 384); // on the level button under the middle of the screen
        Host.Frame(2);
        Assert.Equal(new[] { "Level 1" }, Labels("LevelName"));
        Assert.Contains(Host.Drawn, d => d.text == "Best Time: 42.50");
        Assert.Contains(Host.Drawn, d => d.text == "Best Score: 3210");
        Assert.Equal(offered, Host.Find("LockedButton") == null);

        Host.Click(512 - 125, 384 + 200); // Time Trial
        Host.Frame();
        Assert.Equal(offered ? "Level_1.1" : "Menu", Application.loadedLevelName);
        if (offered)
            Assert.Equal(1, PlayerPrefs.GetInt("TimeTrial"));
        else
            Assert.True(World.Heard(scene.sfx, scene.negative));
        World.NoErrors();
    }

    [Fact]
    public void LevelDetailsRaceLoadsTheLevelAndAClickElsewhereGoesBack()
    {
        PlayerPrefs.SetInt("Level_1.1GoldenCarrot", 1);
        PlayerPrefs.SetInt("GoToMap", 1);
        Start(40);
        Host.Click(512, 384);
        Host.Frame(2);
        Assert.NotNull(Host.Find("GoldCarrot"));
        // A click away from the details closes them back to the level select.
        Host.Click(10, 10);
        Host.Frame(2);
        Assert.NotNull(Host.Find("LevelSelect"));
        Host.Run(1);
        Host.Click(512, 384);
        Host.Frame(2);
        Host.Click(512 + 110, 384 + 200); // Race
        Host.Frame();
        Assert.Equal("Level_1.1", Application.loadedLevelName);
        Assert.Equal(0, PlayerPrefs.GetInt("TimeTrial"));
        World.NoErrors();
    }

    [Fact]
    public void CharacterSelectTurnsAndSavesOnlyUnlockedCharacters()
    {
        PlayerPrefs.SetInt("TotalCoins", 200);
        PlayerPrefs.SetInt("GoToMap", 1);
        MenuScene scene = Start();
        // 200 saved coins unlock one character, and its unlock sound plays once at start.
        Assert.Single(Host.Played(scene.sfx), scene.unlock);
        Click("Character");
        Assert.True(scene.characterCam.enabled);
        Assert.Equal(2.667f, scene.characterBackground.transform.localScale.x, 3);
        // Left arrow turns the turntable a quarter turn within about a second, to the next
        // character.
        Host.Press(KeyCode.LeftArrow);
        Host.Run(1.1f);
        Assert.Equal(90, scene.menu.characterTurntable.eulerAngles.y, 1);
        Assert.Contains(Host.Drawn, d => d.text == "Arnie Barnacle");
        Click("OKButton");
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterSelected"));
        Assert.False(scene.characterCam.enabled);

        Click("Character");
        // A leftward swipe turns on to a character still locked; OK refuses it with the negative
        // sound and keeps character 1.
        Host.Touch(new Touch { position = new Vector2(500, 400), deltaPosition = new Vector2(-20, 0), phase = TouchPhase.Moved });
        Host.Run(1.1f);
        Assert.Contains(Host.Drawn, d => d.text == "Find 5 golden carrots to unlock");
        Click("OKButton");
        Assert.True(World.Heard(scene.sfx, scene.negative));
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterSelected"));
        Click("BackButton");
        Click("Character");
        Assert.Contains(Host.Drawn, d => d.text == "Arnie Barnacle");
        World.NoErrors();
    }

    [Theory]
    [InlineData(199, 4, 9, false, false, false)]
    [InlineData(200, 5, 10, true, true, true)]
    public void CharactersUnlockAtTheirThresholdsWithTheSoundOnce(int coins, int carrots, int goldMedals, bool arnie, bool olof, bool gertie)
    {
        PlayerPrefs.SetInt("TotalCoins", coins);
        PlayerPrefs.SetInt("TotalGoldenCarrots", carrots);
        SetStars(goldMedals, 3);
        MenuScene scene = Start();
        Assert.Equal(new[] { arnie, olof, gertie }, new[] { "Arnie", "Olof", "Gertie" }.Select(c => PlayerPrefs.GetInt(c + "Unlocked") == 1));
        Assert.Equal((arnie ? 1 : 0) + (olof ? 1 : 0) + (gertie ? 1 : 0), Host.Played(scene.sfx).Count(c => c == scene.unlock));
        scene = Start();
        Assert.DoesNotContain(scene.unlock, Host.Played(scene.sfx));
    }

    [Fact]
    public void AchievementsUnlockOnceAndZoneScoresAreSent()
    {
        // 1000 coins earn both coin achievements; the ten levels reset to 3 stars count as gold
        // and all fifteen as at least bronze.
        PlayerPrefs.SetInt("TotalCoins", 1000);
        PlayerPrefs.SetInt("TotalGoldenCarrots", 5);
        PlayerPrefs.SetInt("Level_1.1BestScore", 100);
        PlayerPrefs.SetInt("Level_1.5BestScore", 50);
        PlayerPrefs.SetInt("Level_4.2BestScore", 7);
        SetStars(15, 1);
        SetStars(10, 3);
        Start();
        string[] unlocked = Host.Logs.Where(l => l.StartsWith("Swarm: achievement ")).Select(l => l.Substring(19)).ToArray();
        Assert.Equal(new[] { "1000coinstotal", "200coinstotal", "5goldcarrots", "win10goldmedals", "win15bronzemedals" }, unlocked);
        // Zone scores add each zone's best scores: 100 + 50 = 150 for zone 1.
        Assert.Contains("Swarm: score 150 to zone1score", Host.Logs);
        Assert.Contains("Swarm: score 7 to zone4score", Host.Logs);

        // A second start sends no achievement again, so the count stays at five.
        Start();
        Assert.Equal(5, Host.Logs.Count(l => l.StartsWith("Swarm: achievement ")));
        World.NoErrors();
    }

    [Fact]
    public void LeaderboardsAskGameCenterToSignInAndAchievementsWaitForALogin()
    {
        Start();
        OpenBar("Options");
        // Achievements wait for a leaderboard login, which never comes here; Leaderboards asks
        // Game Center to sign in and logs the view to Lumos.
        Click("Achievments");
        Assert.DoesNotContain("Swarm: show achievements", Host.Logs);
        Click("Leaderboards");
        Assert.Contains("GameCenter: authenticate local player", Host.Logs);
        Assert.Contains("Lumos: Viewing leaderboards without game center authentication", Host.Logs);
        World.NoErrors();
    }
}
