// Starts the game as the Unity player would, for its first two levels: the engine loads level 0 (the splash),
// runs frames until the splash loads level 1 (the menu), then runs a second of the menu and prints what the
// main menu drew. The host part comes from the engine stand-in (UnityEngine.Host).
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Host.Levels.AddRange(new[] { "Splash", "Menu" });
        for (int zone = 1; zone <= 4; zone++)
            for (int level = 1; level <= 5; level++)
                Host.Levels.Add("Level_" + zone + "." + level);
        Host.Levels.AddRange(new[] { "IntroScene_Storm", "IntroScene_Washup", "EndScene", "EndSceneVolcano" });
        Host.LevelBuilder = name => {
            if (name == "Splash")
                new GameObject("Splash").AddComponent<Splash>().background = new Texture2D();
            else if (name == "Menu")
                BuildMenu();
        };

        Host.Load(0);
        while (Application.loadedLevelName == "Splash")
            Host.Frame();
        Console.WriteLine("Level " + Application.loadedLevel + " (" + Application.loadedLevelName + ") loaded at " + Time.realtimeSinceStartup.ToString("f2") + " s");
        Host.Run(1);
        foreach (GUIDraw draw in Host.Drawn)
            Console.WriteLine(draw);
    }

    // The Menu level's main camera with Menu and what its Awake and Start read.
    static void BuildMenu()
    {
        var music = new GameObject("Music").AddComponent<AudioSource>();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        Menu menu = camera.AddComponent<Menu>();
        menu.guiSkin = new GUISkin();
        menu.music = music;
        menu.background = new Texture2D();
        menu.characterTurntable = new GameObject("Turntable").transform;
        menu.mapTop = new GameObject("MapTop").transform;
        menu.mapBottom = new GameObject("MapBottom").transform;
    }
}
