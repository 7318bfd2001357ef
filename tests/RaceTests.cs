/*
 * Checks the race flow around the player: the full start with protips, instruction pages, control
 * choice and countdown; the automatic start after ten seconds; the quick restart; the HUD with
 * score, race position and hide key; the pause menu; a wide-screen layout; and the back key. Tests
 * read the HUD through Host.Find on drawn style names, click by style or by screen point, and step
 * time with Host.Frame and Host.Run. RaceScene.Load takes the full start, while RaceScene.Quick
 * takes the restart path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    public RaceTests() => World.Reset();

    /// <summary>
    /// True when anything with this style name was drawn; countdown digits and control buttons are
    /// found this way.
    /// </summary>
    static bool Drawn(string style) => Host.Find(style) != null;

    [Fact]
    public void RaceStartsWithProtipsInstructionsControlsAndACountdown()
    {
        // The props callback runs after Build, so the two textures replace the empty default and
        // give two instruction pages.
        RaceScene scene = RaceScene.Load(props: s => s.gc.instructionTexs = new[] { new Texture2D(), new Texture2D() });
        Host.Frame(2);
        Assert.Equal("Cake Walk", Host.Find("LevelNameBig").text);
        Assert.StartsWith("Flip and land", Host.Find("Protip").text);
        // Time stays stopped while the protip shows.
        Assert.Equal(0, Time.timeScale);
        Host.Press(KeyCode.Space);
        Host.Frame(2);
        Host.Click(512, 650); // next instruction page
        Host.Frame();
        Assert.True(Host.Click("OKButton"));
        Host.Frame(2);
        Host.Click(700, 200); // the button-controls half of the controls picture
        Host.Frame();
        Host.Click(512, 650);
        Host.Frame(2);
        // Clicking the right half of the controls picture chose button controls, which are saved
        // as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("UseButtonControls"));
        Assert.True(Drawn("3"));
        Assert.Equal(0.55f, scene.cam.transform.position.x, 2);
        // The countdown shows "3", "2" and "1" 0.85 s apart, each with a beep on coinSound, then
        // plays the pistol and restores timeScale to 1.
        Host.Run(0.85f);
        Assert.True(Drawn("2"));
        Host.Run(0.85f);
        Assert.True(Drawn("1"));
        Assert.Equal(3, Host.Played(scene.coinSound).Count(c => c == scene.beep));
        Host.Run(0.85f);
        Assert.True(World.Heard(scene.coinSound, scene.pistol));
        Assert.Equal(1, Time.timeScale);
        // Music is expected to start 1.3 s after the pistol, not with it.
        Assert.Null(scene.musicSource.clip);
        Host.Run(1.3f);
        Assert.Same(scene.musicLoop, scene.musicSource.clip);
        Assert.True(Drawn("left") && Drawn("jump"));
        World.NoErrors();
    }

    [Fact]
    public void RaceStartsAfterTenSecondsWithoutAKey()
    {
        PlayerPrefs.SetInt("UseButtonControls", 0);
        RaceScene.Load();
        // With no key pressed, the protip is still up at 9.9 s and the countdown shows by 10.1 s.
        Host.Run(9.9f);
        Assert.True(Drawn("Protip"));
        Host.Run(0.2f);
        Assert.True(Drawn("3"));
    }

    [Fact]
    public void QuickRestartStartsAtOnceWithTheSavedControlsAndSound()
    {
        PlayerPrefs.SetInt("UseButtonControls", 0);
        PlayerPrefs.SetInt("MuteSound", 1);
        PlayerPrefs.SetInt("MuteMusic", 1);
        RaceScene scene = RaceScene.Quick();
        // The quick restart path consumes the flag that Quick set.
        Assert.False(PlayerPrefs.HasKey("QuickRestart"));
        Assert.Equal(1, Time.timeScale);
        Assert.Same(scene.musicLoop, scene.musicSource.clip);
        // The saved mute prefs are applied to every listed source on a quick restart.
        Assert.True(scene.playerAudio.mute && scene.gcAudio.mute && scene.coinSound.mute && scene.player.windSound.mute);
        Assert.True(scene.musicSource.mute);
        Assert.True(Drawn("jump"));
        Assert.False(Drawn("left"), "one-touch controls have no spin buttons");
        World.NoErrors();
    }

    [Fact]
    public void HudShowsScoreAndRacePositionAndRestarts()
    {
        RaceScene scene = RaceScene.Quick();
        Assert.Equal("0", Host.Find("Score").text);
        // At x 50 the player is ahead of every rival, so the HUD shows 1st.
        scene.player.transform.position = new Vector3(50, 0.6f, 0);
        Host.Frame();
        Assert.True(Drawn("1st"));
        // Rival tracks advance 4, 5 and 6 units per second from x 0, so the shown place depends on
        // elapsed time as well as on the player's x.
        scene.player.transform.position = new Vector3(-5, 0.6f, 0);
        Host.Run(1);
        Assert.True(Drawn("4th"));
        scene.player.transform.position = new Vector3(4.5f, 0.6f, 0);
        Host.Frame();
        Assert.True(Drawn("3rd"));

        Host.SetPlatform(RuntimePlatform.WindowsPlayer);
        // One H press leaves nothing drawn; a second press brings the HUD back with its restart
        // button.
        Host.Press(KeyCode.H);
        Host.Frame();
        Assert.Empty(Host.Drawn);
        Host.Press(KeyCode.H);
        Host.Frame();
        Assert.True(Host.Click("restart"));
        Host.Frame();
        // Restart goes through the quick restart flag and reloads the level.
        Assert.Equal(1, PlayerPrefs.GetInt("QuickRestart"));
        Assert.True(Time.timeSinceLevelLoad < 0.1f);
        World.NoErrors();
    }

    [Fact]
    public void PauseStopsTimeAndOffersResumeSoundMusicRetryAndMap()
    {
        // Level_1.3, so the pause screen shows level number 3 and going back to the map saves
        // GoToMap as 3.
        RaceScene scene = RaceScene.Quick("Level_1.3");
        Assert.True(Host.Click("pause"));
        Host.Frame(2);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("3", Host.Find("LevelNumber").text);
        Assert.True(Host.Click("SFX"));
        Host.Frame(2);
        Assert.True(scene.playerAudio.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("MuteSound"));
        Assert.True(Host.Click("Music"));
        Host.Frame(2);
        Assert.True(scene.musicSource.mute);
        // After music is muted its button is drawn with the MusicMute style; clicking it unmutes.
        Assert.True(Host.Click("MusicMute"));
        Host.Frame(2);
        Assert.False(scene.musicSource.mute);
        Host.Click(155, 270); // resume
        Host.Frame(2);
        Assert.Equal(1, Time.timeScale);

        Host.Click("pause");
        Host.Frame(2);
        Host.Click(322, 624); // retry
        Host.Frame(3);
        Assert.True(Time.timeSinceLevelLoad < 0.1f);
        Assert.Equal(1, Time.timeScale);
        Host.Click("pause");
        Host.Frame(2);
        Host.Click(517, 624); // back to the map
        Host.Frame();
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(3, PlayerPrefs.GetInt("GoToMap"));
        World.NoErrors();
    }

    [Fact]
    public void HudFillsA2048WideScreen() => World.DrawsTwiceAsLarge(1024, 768, () => RaceScene.Quick());

    [Fact]
    public void AndroidBackKeyQuitsARace()
    {
        RaceScene.Quick();
        // Escape stands for the Android back key and is expected to request a quit.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.QuitRequested);
    }
}
