/*
 * Checks the splash screen and main menu by loading each level, advancing the host clock, and
 * reading the loaded level, the drawn rectangles and the objects found.
 */
using UnityEngine;
using Xunit;

public class SplashAndMenuTests
{
    public SplashAndMenuTests() => World.Reset();

    /// <summary>
    /// Builds the Splash level with a background texture and runs one frame so that its first draw
    /// is recorded.
    /// </summary>
    void LoadSplash()
    {
        World.Load("Splash", () => World.Add<Splash>("Splash").background = new Texture2D());
        Host.Frame();
    }

    [Fact]
    public void SplashShowsItsBackgroundThenLoadsTheMenuAfterThreeSeconds()
    {
        LoadSplash();
        Assert.Equal(new Rect(0, 0, 1024, 768), Assert.Single(Host.Drawn).rect);
        // The splash must still be up at 2.9 s and gone by 3.1 s. Index 1 is Menu in the level
        // list that World.Reset builds.
        Host.Run(2.9f);
        Assert.Equal("Splash", Application.loadedLevelName);
        Host.Run(0.2f);
        Assert.Equal(1, Application.loadedLevel);
        World.NoErrors();
    }

    [Fact]
    public void AnyKeyOnTheSplashLoadsTheMenuAtOnce()
    {
        LoadSplash();
        Host.Press(KeyCode.Space);
        Host.Frame();
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void PlayTakesTheMainMenuToTheMapWithTheMapMusic()
    {
        MenuScene scene = MenuScene.Load();
        Host.Run(0.5f);
        Assert.NotNull(Host.Find("Logo"));
        // Click reports whether the Play button was hit. Two frames later the map has replaced the
        // logo.
        Assert.True(Host.Click("PlayWhite"));
        Host.Frame(2);
        Assert.NotNull(Host.Find("LevelSelect"));
        Assert.Null(Host.Find("Logo"));
        Assert.Same(scene.mapMusic, scene.music.clip);
        Assert.True(scene.music.isPlaying);
        Assert.Equal(100, scene.menu.transform.position.z, 2);
        Assert.True(World.Heard(scene.sfx, scene.button));
        World.NoErrors();
    }
}
