// Test helpers: the host's level list and the game's levels built as the scenes hold them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
    // A fresh engine with the game's level list and an empty data folder.
    public static void Reset()
    {
        Host.Reset();
        // The index order matters: Splash is 0, Menu 1, Level_1.1 to Level_4.5 take 2 to 21, then
        // the intro and end scenes follow.
        Host.Levels.AddRange(new[] { "Splash", "Menu" });
        for (int zone = 1; zone <= 4; zone++)
            for (int level = 1; level <= 5; level++)
                Host.Levels.Add("Level_" + zone + "." + level);
        Host.Levels.AddRange(new[] { "IntroScene_Storm", "IntroScene_Washup", "EndScene", "EndSceneVolcano" });
        // The data folder is wiped each time so saved progress cannot carry over between tests.
        string data = Path.Combine(Path.GetTempPath(), "skate-tests");
        if (Directory.Exists(data))
            Directory.Delete(data, true);
        Directory.CreateDirectory(data);
        Host.SetPersistentDataPath(data);
    }

    /// <summary>
    /// Mono at 1000 samples a second, so a length of 1 gives 1000 samples.
    /// </summary>
    public static AudioClip Clip(string name, float length = 1) => AudioClip.Create(name, (int)(length * 1000), 1, 1000, false, false);

    public static bool Heard(AudioSource source, AudioClip clip) => Host.Played(source).Contains(clip);

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent;
        // Every GameObject already has a Transform, which AddComponent cannot add again, so it is
        // returned as is.
        return go.transform is T t ? t : go.AddComponent<T>();
    }

    // Loads a level by name with the given builder, as Application.LoadLevel would.
    public static void Load(string level, Action builder)
    {
        // Only the named level is built; any other level loaded later comes up empty.
        Host.LevelBuilder = name => { if (name == level) builder(); };
        Host.Load(Host.Levels.IndexOf(level));
    }

    public static void NoErrors() => Assert.Empty(Host.Errors);

    // A level started on a screen twice as wide and high draws the same screen, twice as large.
    public static void DrawsTwiceAsLarge(int width, int height, Action start)
    {
        Rect[][] drawn = new[] { 1, 2 }.Select(scale => {
            Reset();
            Host.SetScreen(width * scale, height * scale);
            start();
            return Host.Drawn.Select(d => d.rect).ToArray();
        }).ToArray();
        // An empty first run would let the comparison pass with nothing drawn.
        Assert.NotEmpty(drawn[0]);
        Assert.Equal(drawn[0].Select(r => new Rect(r.x * 2, r.y * 2, r.width * 2, r.height * 2)), drawn[1]);
    }
}
