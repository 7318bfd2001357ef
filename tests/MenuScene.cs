// The Menu level as the scene holds it: the main camera with Menu looking down on the level map, the music, the
// map's ends, a level button per level and the character select camera, turntable and models.
using UnityEngine;

/// <summary>
/// Builds the Menu level as its scene holds it and keeps the objects the tests check; Load returns
/// it once World.Load has built the level.
/// </summary>
class MenuScene
{
    public Menu menu;
    public AudioSource sfx, music;
    /// <summary>
    /// Named clips from World.Clip, so a test can tell which sound or music was played.
    /// </summary>
    public AudioClip button = World.Clip("button"), negative = World.Clip("negative"), slideUp = World.Clip("slideUp"),
        slideDown = World.Clip("slideDown"), unlock = World.Clip("unlock"), titleMusic = World.Clip("title"), mapMusic = World.Clip("map");
    public Camera characterCam;
    public MapScale map;
    public CharacterSelectBG characterBackground;
    /// <summary>
    /// The same 20 buttons that Menu gets as menu.levelButtons, kept with their LevelButton
    /// scripts.
    /// </summary>
    public LevelButton[] buttons = new LevelButton[20];
    public Material locked = new Material("Locked"), unlocked = new Material("Unlocked");

    /// <summary>
    /// Turns a button index 0 to 19 into its level name, five levels per zone: 7 gives 7/5+1 = 2
    /// and 7%5+1 = 3, so Level_2.3.
    /// </summary>
    public static string Level(int i) => "Level_" + (i / 5 + 1) + "." + (i % 5 + 1);

    public static MenuScene Load()
    {
        var scene = new MenuScene();
        World.Load("Menu", scene.Build);
        return scene;
    }

    void Build()
    {
        music = World.Add<AudioSource>("Music");
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera looks straight down on the map from 10 above; the map tests read its z as the
        // scroll position.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.transform.position = new Vector3(0, 10, 0);
        cam.AddComponent<Camera>();
        sfx = cam.AddComponent<AudioSource>();
        menu = cam.AddComponent<Menu>();
        menu.guiSkin = new GUISkin();
        menu.music = music;
        menu.buttonSound = button;
        menu.negativeButtonSound = negative;
        menu.slideUpSound = slideUp;
        menu.slideDownSound = slideDown;
        menu.characterUnlockSound = unlock;
        menu.titleMusic = titleMusic;
        menu.mapMusic = mapMusic;
        menu.background = new Texture2D();
        menu.oneTouchControls = new Texture2D();
        menu.multiTouchControls = new Texture2D();
        menu.instructionTexs = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
        menu.characterBios = new[] { new Texture2D(), new Texture2D(), new Texture2D(), new Texture2D() };
        menu.mapTop = World.Add<Transform>("MapTop");
        // The map's two ends; the tests expect the camera to stop at z 0 and z 100 between them.
        menu.mapTop.position = new Vector3(0, 0, 102.75f);
        menu.mapBottom = World.Add<Transform>("MapBottom");
        menu.mapBottom.position = new Vector3(0, 0, -2.75f);
        characterCam = World.Add<Camera>("Character Camera");
        // Starts off; choosing Character in the menu turns it on.
        characterCam.enabled = false;
        menu.characterCam = characterCam;
        menu.characterTurntable = World.Add<Transform>("Turntable");
        characterBackground = World.Add<CharacterSelectBG>("CharacterBackground");
        characterBackground.transform.localScale = new Vector3(1, 1, 2);
        menu.characterModels = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            menu.characterModels[i] = new GameObject("Character" + i);
            // Models sit under the turntable, so turning it turns them.
            menu.characterModels[i].transform.parent = menu.characterTurntable;
            menu.characterModels[i].AddComponent<Animation>();
        }
        map = World.Add<MapScale>("Map");
        menu.levelButtons = new GameObject[20];
        for (int i = 0; i < 20; i++) {
            string level = Level(i);
            LevelButton b = World.Add<LevelButton>("Button " + level);
            // Buttons are 5 apart along z from 0, so the twentieth sits at 95; the collider lets a
            // click on the map reach a button.
            b.transform.position = new Vector3(0, 0, 5 * i);
            b.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
            b.gameObject.AddComponent<Renderer>();
            b.levelToLoad = level;
            b.levelTitle = "Level " + (i + 1);
            b.lockedLevelMat = locked;
            b.unlockedLevelMat = unlocked;
            b.star1 = World.Add<Renderer>("Star1", b.transform);
            b.star2 = World.Add<Renderer>("Star2", b.transform);
            b.star3 = World.Add<Renderer>("Star3", b.transform);
            b.goldenCarrot = World.Add<Renderer>("Carrot", b.transform);
            b.flash = World.Add<Renderer>("Flash", b.transform);
            b.flash.gameObject.AddComponent<LevelFlash>();
            // Only the first level starts unlocked; the others follow the saved stars.
            b.startUnlocked = i == 0;
            buttons[i] = b;
            menu.levelButtons[i] = b.gameObject;
        }
    }
}
