/*
 * Runs one race level. Awake freezes game time; Start reads saved settings and finds the player,
 * finish flag and light spinner; then the RaceCountDownTimer coroutine shows a pro tip, optional
 * instruction pages and a control-scheme chooser, counts down and sets game time running. Each
 * frame Update ranks up to four racers by straight-line progress to the flag, and OnGUI picks one
 * screen to draw from countDownTimer, showInstructions, showControlsMenu, paused and raceOver.
 * PlayerFinished converts the finish into a position, time bonus, saved unlocks and a leaderboard
 * post, then plays the trophy animations and starts ScoreTotaliser to count up the results screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


[Serializable]
public class GameController : MonoBehaviour {
	
/// <summary>
/// With isLastLevelMolten, this makes the results screen offer a Go button to an end scene instead
/// of the map button. It applies only to a 1st–3rd finish outside a ghost time trial.
/// </summary>
public bool isLastLevelSnake;
public bool isLastLevelMolten;
	
public GameObject ghost;
private PlayerController player;
/// <summary>
/// Prefix of the next level's "Unlocked" key. A top-three finish writes 0 under it only when the
/// key is absent, so a medal rank already stored there is kept. An empty string skips the write.
/// </summary>
public string nextLevelUnlocked;

public int levelIndex;
public string levelName;

/// <summary>
/// Leaderboard that PlayerFinished posts the race time to, in seconds, when the player is logged
/// in.
/// </summary>
public string timeLeaderboardID;
public string scoreLeaderboardID;
/// <summary>
/// Achievement unlocked only on a 1st-place finish while logged in.
/// </summary>
public string levelGoldID;

/// <summary>
/// Taken from Time.timeSinceLevelLoad at the finish. The results screen shows it and compares it
/// with previousBestTime.
/// </summary>
private float raceTime;
/// <summary>
/// raceTime in whole hundredths of a second, used for the time bonus 4000 - postTime, clamped to
/// 0..4000. For example, 25.00 s gives 2500, so the bonus is 1500.
/// </summary>
private int postTime;
/// <summary>
/// "1st", "2nd", "3rd" or "4th", or "N/A" in a ghost time trial. It stays null until PlayerFinished
/// runs.
/// </summary>
private string position;
/// <summary>
/// Set by the first PlayerFinished call, so later calls return at once.
/// </summary>
private bool raceOver;

private int score;
private int stuntScore;
/// <summary>
/// Coins collected this race, shown on the results screen. totalCoins is the saved running total,
/// loaded in Start and written back in OnDisable and PlayerFinished.
/// </summary>
private int coins;
private int totalCoins;
/// <summary>
/// Live rank from 1 to 4, rebuilt every frame by GetRacePosition and shown only outside ghost mode.
/// A value of 0 draws no rank badge.
/// </summary>
private int playerRacePosition;

/// <summary>
/// Slot 0 is treated as the player, because every rank compares against racePositions[0]. At least
/// four entries are needed: Start indexes slots 1–3, and GetRacePosition walks four.
/// </summary>
public Transform[] racers;
private Vector2 startPos;
private Vector2 endPos;
/// <summary>
/// Fraction of raceLength each racer has closed toward the flag, by straight-line distance. It is 0
/// at the start position and 1 at the flag.
/// </summary>
private float[] racePositions = new float[4];
private float raceLength;

private bool paused;
private bool ghostSpawned;
private bool ghostRecodingExists;
/// <summary>
/// Set to positive infinity when no best time is saved, so any finish counts as a personal best.
/// </summary>
private float previousBestTime;

/// <summary>
/// Starts at 1, and each AIFinished call adds one. The value when the player finishes becomes their
/// place.
/// </summary>
private int playerFinishPosition = 1;

public AudioSource coinSound;
/// <summary>
/// Time of the last coin pickup. A pickup within 1 s of it raises the coin sound's pitch.
/// </summary>
private float lastCoinCollectTime;
public AudioClip beep;
public AudioClip startingPistol;
public AudioClip barrierSmashSound;
public AudioClip coinAddScound;


private bool muteSound;
private bool muteMusic;

public GUISkin guiSkin;
private bool useTilt;
private bool jumpRotate;

/// <summary>
/// Opacity of the "+points" popup. AddScore sets it to 1, and DrawRaceHUD fades it out over 2 s.
/// </summary>
private float addPointsAlpha;
private string addPointsString;

private bool showPerfectLanding;
private bool showGoodLanding;

private bool showEndScreenButtons;
/// <summary>
/// endScoreTotaliser is the animated total on the results screen. endScorePhase counts from 0 to 5,
/// and each step reveals one more result row; 5 also allows the personal-best badge.
/// </summary>
private int endScoreTotaliser;
private int endScorePhase;

/// <summary>
/// 4 means the pre-race screens are up. 3, 2 and 1 show the countdown digits, 0 is the start, and
/// -1 comes 1.2 s later or straight away on a quick restart. OnGUI draws pro tips while it is above
/// 3 and countdown digits while it is above 0.
/// </summary>
private int countDownTimer = 4;

private int screenWidth;
private int screenHeight;

public TextAsset protipsText;
private string protipString;

public Texture2D oneTouchControls;
public Texture2D multiTouchControls;
/// <summary>
/// 1 selects on-screen button controls and 0 selects one-touch. The controls menu toggles it while
/// the player previews each picture.
/// </summary>
private int useButtonControls;
private bool showControlsMenu;

public Texture2D[] instructionTexs;
private int instructionIndex;
private bool showInstructions;

private LightSpin lightSpin;

private bool showTrouphy;
private Rect trouphyRect;
private Rect badLuckRect;

private bool hideHUD;

private AbstractLeaderboard leaderboardManager;

public bool winCheat;
	
/// <summary>
/// Setting timeScale to 0 holds physics and scaled time still until the countdown ends. Every GUI
/// call here uses an explicit Rect, so the GUILayout pass is switched off.
/// </summary>
public virtual void Awake()
{
    leaderboardManager = SwarmConnectLeaderboard.Instance;
    Time.timeScale = 0.0f;
    useGUILayout = false;
}

public virtual void Start()
{
    if (protipsText)
    {
        // A random line is picked only when the asset splits into more than one line. A
        // single-line asset leaves protipString null, so no tip is drawn. The reference is then
        // dropped.
        string[] protipsList = protipsText.text.Split('\n');
        if (protipsList.Length > 1)
            protipString = protipsList[UnityEngine.Random.Range(0, protipsList.Length)];
        protipsText = null;
    }

    // On these two wide screens the GUI is laid out at half resolution, and OnGUI scales it back
    // up. For example, 2048 becomes a logical 1024×768, and the scale is 2.
    if (Screen.width == 2048)
    {
        screenWidth = 1024;
        screenHeight = 768;
    }
    else if (Screen.width == 2560)
    {
        screenWidth = 1280;
        screenHeight = 800;
    }
    else
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    // Font sizes follow the logical height. At 768 the level name gets 768/26 = 29 (integer
    // division), the pro tip 59 and the big name 76.
    int levelFontSize = screenHeight / 26;
    guiSkin.GetStyle("LevelName").fontSize = levelFontSize;
    guiSkin.GetStyle("LevelNameShadow").fontSize = levelFontSize;
    guiSkin.GetStyle("LevelNumber").fontSize = levelFontSize;
    guiSkin.GetStyle("LevelNumberShadow").fontSize = levelFontSize;

    levelFontSize = screenHeight / 13;
    guiSkin.GetStyle("Protip").fontSize = levelFontSize;
    guiSkin.GetStyle("ProtipShadow").fontSize = levelFontSize;

    levelFontSize = screenHeight / 10;
    guiSkin.GetStyle("LevelNameBig").fontSize = levelFontSize;
    guiSkin.GetStyle("LevelNameBigShadow").fontSize = levelFontSize;

    totalCoins = PlayerPrefs.GetInt("TotalCoins");
    // The best time is saved per scene. A missing key reads as 0 and falls into the infinity case
    // below.
    previousBestTime = PlayerPrefs.GetFloat(Application.loadedLevelName + "BestTime");
    if (previousBestTime <= 0)
        previousBestTime = float.PositiveInfinity;
    // This needs an object tagged Player with a PlayerController and one tagged FinishFlag.
    // raceLength is the straight start-to-flag distance that GetRacePosition divides by.
    player = (PlayerController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof (PlayerController));

    startPos = player.gameObject.transform.position;
    endPos = GameObject.FindGameObjectWithTag("FinishFlag").transform.position;
    raceLength = Vector2.Distance(startPos, endPos);

    // A time trial uses a ghost only if a recording file for this scene exists. In that case the
    // three AI racers are destroyed and a ghost spawned on the player takes slot 1. Slots 2 and 3
    // then test false in GetRacePosition and are skipped.
    if (PlayerPrefs.GetInt("TimeTrial") == 1)
    {
        ghostRecodingExists = System.IO.File.Exists(Application.persistentDataPath + "/" + Application.loadedLevelName + ".txt");
        if (ghostRecodingExists)
        {
            ghostSpawned = true;
            Destroy(racers[1].gameObject);
            Destroy(racers[2].gameObject);
            Destroy(racers[3].gameObject);
            racers[1] =
                ((GameObject) Instantiate(ghost, player.transform.position, player.transform.rotation)).transform;
        }
    }

    // The restart buttons set this flag before reloading. It is used once here, and -1 makes
    // RaceCountDownTimer skip the tips, menus and countdown.
    if (PlayerPrefs.HasKey("QuickRestart"))
    {
        PlayerPrefs.DeleteKey("QuickRestart");
        countDownTimer = -1;
    }

    // A saved choice is applied directly: 1 turns off tilt and jump-rotate, and 0 turns both on.
    // Nulling the control textures keeps the controls menu from ever opening, since OnGUI and
    // RaceCountDownTimer both test oneTouchControls.
    if (PlayerPrefs.HasKey("UseButtonControls"))
    {
        useButtonControls = PlayerPrefs.GetInt("UseButtonControls");
        if (useButtonControls == 1)
        {
            useTilt = false;
            jumpRotate = false;
            player.SetJumpRotate(false);
        }
        else
        {
            useTilt = true;
            jumpRotate = true;
            player.SetJumpRotate(true);
        }
        oneTouchControls = null;
        multiTouchControls = null;
    }

    // Saved mute settings are applied after the player is found, because MuteSound calls into the
    // player.
    if (PlayerPrefs.GetInt("MuteSound") == 1)
        MuteSound(true);

    if (PlayerPrefs.GetInt("MuteMusic") == 1)
        MuteMusic(true);

    lightSpin = (LightSpin) GameObject.FindGameObjectWithTag("LightSpin").GetComponent(typeof (LightSpin));

    // The countdown times itself with real time, because game time is frozen at this point.
    StartCoroutine(RaceCountDownTimer());
}

public virtual void OnDisable()
{
    // Saves the coin total whenever this component is disabled, including when a new level loads.
    PlayerPrefs.SetInt("TotalCoins", totalCoins);
}

public virtual void Update()
{
    if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        Application.Quit();

    if (Application.platform == RuntimePlatform.WindowsPlayer && Input.GetKeyDown("h"))
        hideHUD = !hideHUD;

    // Refreshes playerRacePosition every frame for the HUD.
    GetRacePosition();
}

public virtual void OnGUI()
{
    // The h key toggles hiding the whole GUI, and only in the Windows player.
    if (hideHUD && Application.platform == RuntimePlatform.WindowsPlayer)
        return;
    
    GUI.skin = guiSkin;

    // Integer division gives a scale of exactly 2 on these widths, matching the half-size layout
    // chosen in Start.
    if (Screen.width == 2048 || Screen.width == 2560)
    {
        Vector3 scale;
        scale.x = Screen.width/screenWidth;
        scale.y = Screen.height/screenHeight;
        scale.z = 1;
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, scale);
    }

    // Only one screen is drawn per pass, in this order of precedence. countDownTimer stays at 4
    // while instructions or the controls menu are open, so those two checks keep the pro tip from
    // covering them.
    if (countDownTimer > 3 && !showInstructions && !showControlsMenu)
        DrawProTips();
    else if (showInstructions && instructionTexs.Length > 0)
        DrawInsructions();
    else if (showControlsMenu && oneTouchControls)
        DrawControlsMenu();
    else if (countDownTimer > 0)
        DrawCountDown();
    else if (paused)
        DrawPauseScreen();
    else
    {
        if (raceOver)
            DrawRaceOverScreen();
        else
            DrawRaceHUD();

        // The trophy animation is drawn over the race-over screen while TrouphyAnim has it
        // showing.
        if (showTrouphy)
            DrawTrophy();
    }
}

public virtual void DrawProTips()
{
    // Each label is drawn twice, a shadow first and the text on top; the tip gets four diagonal
    // shadows, giving an outline.
    GUI.Label(new Rect(5, screenHeight*0.090f + 5, screenWidth, 50), levelName,
              "LevelNameBigShadow");
    GUI.Label(new Rect(0, screenHeight*0.090f, screenWidth, 50), levelName, "LevelNameBig");
    if (!String.IsNullOrEmpty(protipString))
    {
        GUI.Label(new Rect(2, 2, screenWidth, screenHeight - 10), protipString,
                  "ProtipShadow");
        GUI.Label(new Rect(-2, -2, screenWidth, screenHeight - 10), protipString,
                  "ProtipShadow");
        GUI.Label(new Rect(-2, 2, screenWidth, screenHeight - 10), protipString,
                  "ProtipShadow");
        GUI.Label(new Rect(2, -2, screenWidth, screenHeight - 10), protipString,
                  "ProtipShadow");
        GUI.Label(new Rect(0, 0, screenWidth, screenHeight - 10), protipString, "Protip");
    }
}

public virtual void DrawCountDown()
{
    // The style names "3", "2" and "1" carry the digit artwork. At 0 or below nothing is drawn.
    if (countDownTimer == 3)
        GUI.Box(new Rect(screenWidth/2 - screenHeight*0.112f, screenHeight*0.3f, screenHeight*0.225f, screenHeight*0.323f), "", "3");
    else if (countDownTimer == 2)
        GUI.Box(new Rect(screenWidth/2 - screenHeight*0.112f, screenHeight*0.3f, screenHeight*0.225f, screenHeight*0.323f), "", "2");
    else if (countDownTimer == 1)
        GUI.Box(new Rect(screenWidth/2 - screenHeight*0.112f, screenHeight*0.3f, screenHeight*0.225f, screenHeight*0.323f), "", "1");
}

public virtual void DrawControlsMenu()
{
    // The picture shown is the scheme the player is previewing. Tapping the other half of the
    // upper 70% switches the preview, and the lower centre button confirms it. Confirming saves
    // the choice and closes the menu, which releases RaceCountDownTimer's wait.
    if (useButtonControls == 1)
    {
        GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), multiTouchControls, ScaleMode.ScaleToFit, true, 1.283f);
        if (GUI.Button(new Rect(0, 0, screenWidth*0.5f, screenHeight*0.7f), "", GUIStyle.none))
            useButtonControls = 0;
        if (
            GUI.Button(
                       new Rect(screenWidth/2 - screenHeight*0.15f, screenHeight*0.7f, screenHeight*0.3f, screenHeight*0.3f),
                       "", GUIStyle.none))
        {
            useTilt = false;
            jumpRotate = false;
            player.SetJumpRotate(false);
            Lumos.Event("Chose Button Controls");
            PlayerPrefs.SetInt("UseButtonControls", 1);
            showControlsMenu = false;
        }
    }
    else
    {
        GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), oneTouchControls, ScaleMode.ScaleToFit, true, 1.283f);
        if (GUI.Button(new Rect(screenWidth/2, 0, screenWidth*0.5f, screenHeight*0.7f), "", GUIStyle.none))
            useButtonControls = 1;
        if (
            GUI.Button(
                       new Rect(screenWidth/2 - screenHeight*0.15f, screenHeight*0.7f, screenHeight*0.3f, screenHeight*0.3f),
                       "", GUIStyle.none))
        {
            useTilt = false;
            jumpRotate = true;
            player.SetJumpRotate(true);
            Lumos.Event("Chose One-Touch Controls");
            PlayerPrefs.SetInt("UseButtonControls", 0);
            showControlsMenu = false;
        }
    }
}

public virtual void DrawInsructions()
{
    // The lower centre button steps through the pages, and after the last page the overlay closes.
    // The OK button closes it at once. Nulling the array is safe for OnGUI, because it reads
    // Length only while showInstructions is true.
    GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), instructionTexs[instructionIndex], ScaleMode.ScaleToFit, true, 1.283f);
    if (
        GUI.Button(
                   new Rect(screenWidth/2 - screenHeight*0.15f, screenHeight*0.7f, screenHeight*0.3f, screenHeight*0.3f),
                   "", GUIStyle.none))
    {
        instructionIndex++;
        if (instructionIndex >= instructionTexs.Length)
        {
            showInstructions = false;
            instructionTexs = null;
        }
    }
    if (GUI.Button(new Rect(screenWidth - 170, screenHeight - 170, 150, 150), "", "OKButton"))
    {
        showInstructions = false;
        instructionTexs = null;
    }
}

public virtual void DrawRaceHUD()
{
    // The left and right arrow boxes are drawn only when both tilt and jump-rotate are off, which
    // is the button scheme.
    if (!useTilt && !jumpRotate)
    {
        GUI.Box(new Rect(15, screenHeight - 145, 130, 130), "", "left");
        GUI.Box(new Rect(130, screenHeight - 145, 130, 130), "", "right");
    }
    GUI.Box(new Rect(screenWidth - 145, screenHeight - 145, 130, 130), "", "jump");
    // Restart sets the quick-restart flag, so the reloaded scene skips straight to racing.
    if (GUI.Button(new Rect(screenWidth - 100, 31, 91, 89), "", "restart"))
    {
        Lumos.Event("Restarted Race: " + Application.loadedLevelName, Time.timeSinceLevelLoad);
        PlayerPrefs.SetInt("QuickRestart", 1);
        Application.LoadLevel(Application.loadedLevel);
    }
    if (GUI.Button(new Rect(screenWidth - 200, 31, 93, 90), "", "pause"))
        Pause();

    if (showGoodLanding)
        GUI.Box(new Rect(screenWidth/2 - 175, 150, 350, 63), "", "GoodLanding");
    else if (showPerfectLanding)
        GUI.Box(new Rect(screenWidth/2 - 175, 150, 350, 63), "", "PerfectLanding");

    // In a ghost time trial the running time replaces the rank badge.
    if (!ghostSpawned)
    {
        if (playerRacePosition == 1)
            GUI.Box(new Rect(screenWidth/2 - 100, 31, 201, 114), "", "1st");
        else if (playerRacePosition == 2)
            GUI.Box(new Rect(screenWidth/2 - 100, 31, 201, 114), "", "2nd");
        else if (playerRacePosition == 3)
            GUI.Box(new Rect(screenWidth/2 - 100, 31, 201, 114), "", "3rd");
        else if (playerRacePosition == 4)
            GUI.Box(new Rect(screenWidth/2 - 100, 31, 201, 114), "", "4th");
    }
    else
    {
        GUI.Box(new Rect(5, 36, screenWidth, 120), Time.timeSinceLevelLoad.ToString("f1"), "TimeTrialShadow");
        GUI.Box(new Rect(0, 31, screenWidth, 120), Time.timeSinceLevelLoad.ToString("f1"), "TimeTrial");
    }

    GUI.Box(new Rect(34, 31, 107, 35), "", "ScoreText");
    GUI.Box(new Rect(39, 74, 300, 50), score.ToString(), "ScoreShadow");
    GUI.Box(new Rect(34, 70, 300, 50), score.ToString(), "Score");
    if (addPointsAlpha > 0)
    {
        // Loses half a unit of alpha per second, so a fresh popup fades out in 2 s. The alpha is
        // restored to 1 afterwards so later GUI calls draw opaque.
        addPointsAlpha -= Time.deltaTime/2;
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, addPointsAlpha);
        GUI.Box(new Rect(170, 70, 300, 50), addPointsString, "ScoreAdd");
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
    }
}

public virtual void DrawTrophy()
{
    // Any value other than the three podium strings, including "4th", shows the 4th badge plus the
    // falling bad-luck banner.
    switch (position)
    {
    case "1st":
        GUI.Box(trouphyRect, "", "1stBadgeBig");
        break;
    case "2nd":
        GUI.Box(trouphyRect, "", "2ndBadgeBig");
        break;
    case "3rd":
        GUI.Box(trouphyRect, "", "3rdBadgeBig");
        break;
    default:
        GUI.Box(trouphyRect, "", "4thBadgeBig");
        GUI.Box(badLuckRect, "", "BadLuck");
        break;
    }
}

public virtual void DrawPauseScreen()
{
    // Everything inside is offset by the group rectangle, so these positions are relative to a
    // point 7.8% down the screen.
    GUI.BeginGroup(new Rect(0, screenHeight*0.078f, screenWidth, screenHeight));
    GUI.Box(new Rect(screenWidth/2 - screenHeight*0.619f, 0, screenHeight*1.23811f, screenHeight*0.85f), "", "PauseScreen");
    GUI.Label(new Rect(-5, screenHeight*0.1f + 5, screenWidth, 0), levelName, "LevelNameShadow");
    GUI.Label(new Rect(-10, screenHeight*0.1f, screenWidth, 0), levelName, "LevelName");
    GUI.Label(new Rect(screenWidth/2 + screenHeight*0.33f + 5, screenHeight*0.17f + 5, 500, 0), levelIndex.ToString(), "LevelNumberShadow");
    GUI.Label(new Rect(screenWidth/2 + screenHeight*0.33f, screenHeight*0.17f, 500, 0), levelIndex.ToString(), "LevelNumber");

    // Two invisible hotspots resume the game through Pause: one near the top left of the panel and
    // one at the lower right.
    if (GUI.Button(new Rect(screenWidth/2 - screenHeight*0.6f, screenHeight*0.15f, screenHeight*0.27f, screenHeight*0.25f), "", GUIStyle.none))
        Pause();
    if (GUI.Button(new Rect(screenWidth*0.22f, screenHeight*0.55f, screenWidth*0.19f, screenHeight*0.37f), "", GUIStyle.none))
    {
        Lumos.Event("Race Retry");
        PlayerPrefs.SetInt("QuickRestart", 1);
        Application.LoadLevel(Application.loadedLevel);
    }
    if (GUI.Button(new Rect(screenWidth*0.41f, screenHeight*0.55f, screenWidth*0.19f, screenHeight*0.37f), "", GUIStyle.none))
    {
        // Tells the menu scene which level to centre the map on.
        PlayerPrefs.SetInt("GoToMap", levelIndex);
        Application.LoadLevel("Menu");
    }
    if (GUI.Button(new Rect(screenWidth*0.6f, screenHeight*0.55f, screenWidth*0.19f, screenHeight*0.37f), "", GUIStyle.none))
        Pause();

    // Each toggle applies the mute at once and saves it, so Start can reapply it on the next load.
    if (!muteSound)
    {
        if (GUI.Button(new Rect(screenWidth*0.5f - screenHeight*0.31f, screenHeight*0.27f, screenHeight*0.31f, screenHeight*0.31f), "", "SFX"))
        {
            MuteSound(true);
            PlayerPrefs.SetInt("MuteSound", 1);
        }
    }
    else
    {
        if (GUI.Button(new Rect(screenWidth*0.5f - screenHeight*0.31f, screenHeight*0.27f, screenHeight*0.31f, screenHeight*0.31f), "", "SFXMute"))
        {
            MuteSound(false);
            PlayerPrefs.SetInt("MuteSound", 0);
        }
    }
    if (!muteMusic)
    {
        if (GUI.Button(new Rect(screenWidth*0.5f, screenHeight*0.27f, screenHeight*0.31f, screenHeight*0.31f), "", "Music"))
        {
            MuteMusic(true);
            PlayerPrefs.SetInt("MuteMusic", 1);
        }
    }
    else
    {
        if (GUI.Button(new Rect(screenWidth*0.5f, screenHeight*0.27f, screenHeight*0.31f, screenHeight*0.31f), "", "MusicMute"))
        {
            MuteMusic(false);
            PlayerPrefs.SetInt("MuteMusic", 0);
        }
    }

    GUI.EndGroup();
}

public virtual void DrawRaceOverScreen()
{
    if (showEndScreenButtons)
    {
        GUI.BeginGroup(new Rect(10, 0, screenWidth, screenHeight));
        GUI.Box(new Rect(screenWidth/2 - screenHeight*0.591224f, 0, screenHeight*1.182448f, screenHeight), "", "RaceResults");
        // The podium badge appears only for 1st to 3rd. For "4th" and "N/A" no badge is drawn.
        if (position == "1st")
            GUI.Box(new Rect(screenWidth/2 - screenHeight*0.63f, screenHeight*0.02f, screenHeight*0.4f, screenHeight*0.4f),
                    "", "1stBadgeSmall");
        else if (position == "2nd")
            GUI.Box(new Rect(screenWidth/2 - screenHeight*0.63f, screenHeight*0.02f, screenHeight*0.4f, screenHeight*0.4f),
                    "", "2ndBadgeSmall");
        else if (position == "3rd")
            GUI.Box(new Rect(screenWidth/2 - screenHeight*0.63f, screenHeight*0.02f, screenHeight*0.4f, screenHeight*0.4f),
                    "", "3rdBadgeSmall");

        // Rows appear one by one as ScoreTotaliser advances endScorePhase, while the total below
        // counts up continuously.
        if (endScorePhase > 0) GUI.Box(new Rect(screenWidth*0.51f, screenHeight*0.25f, screenWidth/2, 0), position, "ResultsScore");
        if (endScorePhase > 1) GUI.Box(new Rect(screenWidth*0.51f, screenHeight*0.34f, screenWidth/2, 0), raceTime.ToString("f2") + "(sec)", "ResultsScore");
        if (endScorePhase > 2) GUI.Box(new Rect(screenWidth*0.51f, screenHeight*0.425f, screenWidth/2, 0), coins.ToString(), "ResultsScore");
        if (endScorePhase > 3) GUI.Box(new Rect(screenWidth*0.51f, screenHeight*0.51f, screenWidth/2, 0), stuntScore.ToString(), "ResultsScore");
        GUI.Box(new Rect(screenWidth*0.51f, screenHeight*0.643f, screenWidth/2, 0), endScoreTotaliser.ToString(), "TotalScore");

        // The personal-best badge shows only after the last tally phase and when this time is no
        // slower than the saved best. The saved best is infinity when none exists.
        if (previousBestTime >= raceTime && endScorePhase > 4)
            GUI.Box(new Rect(screenWidth/2 + screenHeight*0.591224f - 290, screenHeight*0.03f, 303, 200), "", "PersonalBest");


        if (GUI.Button(new Rect(screenWidth/2 - screenHeight*0.15f, screenHeight*0.7f, screenHeight*0.3f, screenHeight*0.3f),
                       "", GUIStyle.none))
        {
            Lumos.Event("Viewing Times Leaderboard");
            leaderboardManager.showLeaderboards();
        }
        if (
            GUI.Button(
                       new Rect(screenWidth/2 - screenHeight*0.45f, screenHeight*0.7f, screenHeight*0.3f, screenHeight*0.3f),
                       "", GUIStyle.none))
        {
            Lumos.Event("Race Retry");
            PlayerPrefs.SetInt("QuickRestart", 1);
            Application.LoadLevel(Application.loadedLevel);
        }
        // The right-hand slot is either the Go button to an end scene or, in the final else
        // branch, the invisible map button.
        if (isLastLevelSnake && position != "4th" && !ghostSpawned)
        {
            if (
                GUI.Button(
                           new Rect(screenWidth/2 + screenHeight*0.129f, screenHeight*0.77f, screenHeight*0.205f, screenHeight*0.205f),
                           "", "GoButton"))
            {
                Lumos.Event("View End Scene");
                Application.LoadLevel("EndScene");
            }
        }
        else if (isLastLevelMolten && position != "4th" && !ghostSpawned)
        {
            if (
                GUI.Button(
                           new Rect(screenWidth/2 + screenHeight*0.129f, screenHeight*0.77f, screenHeight*0.205f, screenHeight*0.205f),
                           "", "GoButton"))
            {
                Lumos.Event("View End Scene");
                Application.LoadLevel("EndSceneVolcano");
            }
        }
        else if (
            GUI.Button(
                       new Rect(screenWidth/2 + screenHeight*0.15f, screenHeight*0.7f, screenHeight*0.3f, screenHeight*0.3f),
                       "", GUIStyle.none))
        {
            PlayerPrefs.SetInt("GoToMap", levelIndex);
            Application.LoadLevel("Menu");
        }

        // Oscillates between alpha 0 and 0.4, because (sin + 1) spans 0..2 and is divided by 5. It
        // pulses a highlight over the Go button position.
        float flashAlpha = (Mathf.Sin(Time.time*3) + 1)/5;
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, flashAlpha);
        GUI.Box(new Rect(screenWidth/2 + screenHeight*0.129f, screenHeight*0.77f, screenHeight*0.205f, screenHeight*0.205f),
                "", "ButtonFlash");

        GUI.EndGroup();
    }
}

/// <summary>
/// Toggles between paused and running by switching timeScale between 0 and 1.
/// </summary>
public virtual void Pause()
{
    if (paused)
    {
        paused = false;
        Time.timeScale = 1;
    }
    else
    {
        paused = true;
        Time.timeScale = 0;
    }
}

/// <summary>
/// Applies the sound mute to the player, this object's audio source, the coin sound, every object
/// tagged Fan and an optional GoldenCarrot. Those objects are reached through SendMessage.
/// </summary>
public virtual void MuteSound(bool b)
{
    player.MuteSound(b);
    audio.mute = b;
    coinSound.mute = b;
    GameObject[] fans = GameObject.FindGameObjectsWithTag("Fan");
    for (int n = 0; n < fans.Length; n++)
        fans[n].SendMessage("MuteSound", b);
    GameObject goldenCarrot = GameObject.FindGameObjectWithTag("GoldenCarrot");
    if (goldenCarrot)
        goldenCarrot.SendMessage("MuteSound", b);
    muteSound = b;
}

public virtual void MuteMusic(bool b)
{
    // Needs an object tagged Music. The flag is kept so the pause screen shows the right toggle.
    GameObject.FindGameObjectWithTag("Music").SendMessage("MuteMusic", b);
    muteMusic = b;
}

public virtual IEnumerator RaceCountDownTimer()
{
    // Pitch is reset because CollectCoin raises the coin sound's pitch, and the same source plays
    // the countdown beeps.
    audio.pitch = 1;
    coinSound.pitch = 1;
    // On a quick restart time starts at once, and the camera and music get their start messages
    // without any countdown.
    if (countDownTimer == -1) //Quick Restart, just crack on!
    {
        Time.timeScale = 1;
        Camera.main.SendMessage("RaceStart");
        GameObject.FindGameObjectWithTag("Music").SendMessage("StartMusicLoop");
        showInstructions = false;
        showControlsMenu = false;
        yield break;
    }
    // Real time is used throughout, because WaitForSeconds would never finish while timeScale is
    // 0. The pro tip stays up for 10 s or until any key is pressed.
    float start = Time.realtimeSinceStartup;
    while (Time.realtimeSinceStartup - start < 10)
    {
        if (Input.anyKeyDown)
        {
            break;
        }
        yield return null;
    }

    if (instructionTexs.Length > 0)
        showInstructions = true;

    if (oneTouchControls && !PlayerPrefs.HasKey("UseButtonControls"))
        showControlsMenu = true;

    // Blocks until the player closes the instructions and the controls menu, both through
    // DrawInsructions and DrawControlsMenu.
    while (showInstructions || showControlsMenu)
        yield return null;

    // The camera is told the race starts before the digits appear; game time is still frozen.
    Camera.main.SendMessage("RaceStart");

    // Three beeps 0.8 s apart step the counter from 4 down to 1. The next decrement reaches 0 with
    // the pistol and releases game time.
    countDownTimer--;
    coinSound.PlayOneShot(beep);
    start = Time.realtimeSinceStartup;
    while (Time.realtimeSinceStartup - start < 0.8f)
        yield return null;
    countDownTimer--;
    coinSound.PlayOneShot(beep);
    start = Time.realtimeSinceStartup;
    while (Time.realtimeSinceStartup - start < 0.8f)
        yield return null;
    countDownTimer--;
    coinSound.PlayOneShot(beep);
    start = Time.realtimeSinceStartup;
    while (Time.realtimeSinceStartup - start < 0.8f)
        yield return null;
    countDownTimer--;
    coinSound.PlayOneShot(startingPistol);
    Time.timeScale = 1;

    // When winCheat is set, the player is placed on the object named FinishFlag as the race
    // starts.
    if (winCheat)
        player.transform.position = GameObject.Find("FinishFlag").transform.position;

    start = Time.realtimeSinceStartup;
    // The music loop starts 1.2 s after the pistol, and the counter then reaches -1.
    while (Time.realtimeSinceStartup - start < 1.2f)
        yield return null;
    GameObject.FindGameObjectWithTag("Music").SendMessage("StartMusicLoop");
    countDownTimer--;
}

public virtual void GetRacePosition()
{
    // Rank is the number of live racers whose progress is at least the player's. The player always
    // counts itself, so the leader gets 1, and a tie puts the player behind. For example, with
    // progress of 0.6 for the player and 0.7, 0.5 and 0.6 for the others, the rank is 3.
    playerRacePosition = 0;
    for (int n = 0; n < racePositions.Length; n++)
    {
        if (!racers[n])
            continue;
        // Progress = (raceLength - distance to flag) / raceLength. For example, with L = 100 and a
        // racer 40 from the flag, progress is 0.6. A racer farther away than the start gets a
        // negative value. Slot 0 is computed first, so the comparisons use this frame's player
        // value.
        racePositions[n] = (raceLength - Vector2.Distance(racers[n].position, endPos))/raceLength;
        if (racePositions[0] <= racePositions[n])
            playerRacePosition++;
    }
}

public virtual void AIFinished()
{
    // Each AI finishing before the player pushes the player's eventual place back by one.
    playerFinishPosition++;
}

public virtual IEnumerator PlayerFinished()
{
    if (raceOver)
        yield break;
    raceOver = true;
    raceTime = Time.timeSinceLevelLoad;
    // The time bonus is added to the running score first, then the place bonus: 1000, 500, 250, or
    // 0 for last. A ghost time trial always gets 1000.
    postTime = (int)(raceTime*100.0f);
    Debug.Log("Time: " + postTime);
    PlayerPrefs.SetInt("TotalCoins", totalCoins);
    Lumos.Event("Race Time: " + Application.loadedLevelName, raceTime);
    score += Mathf.Clamp(4000 - postTime, 0, 4000);
    if (!ghostSpawned)
    {
        if (playerFinishPosition == 1)
        {
            position = "1st";
            Lumos.Event("1st on: " + Application.loadedLevelName);
            player.RacePosition(1);
            // The scene's "Unlocked" value holds the best medal earned: 3 for gold, 2 for silver,
            // 1 for bronze. It is only ever raised.
            if (PlayerPrefs.GetInt(Application.loadedLevelName + "Unlocked") < 3)
                PlayerPrefs.SetInt(Application.loadedLevelName + "Unlocked", 3);
            if (nextLevelUnlocked.Length > 0 && !PlayerPrefs.HasKey(nextLevelUnlocked + "Unlocked"))
                PlayerPrefs.SetInt(nextLevelUnlocked + "Unlocked", 0);
            score += 1000;
            GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndGood");
        }
        else if (playerFinishPosition == 2)
        {
            position = "2nd";
            Lumos.Event("2nd on: " + Application.loadedLevelName);
            player.RacePosition(2);
            if (PlayerPrefs.GetInt(Application.loadedLevelName + "Unlocked") < 2)
                PlayerPrefs.SetInt(Application.loadedLevelName + "Unlocked", 2);
            if (nextLevelUnlocked.Length > 0 && !PlayerPrefs.HasKey(nextLevelUnlocked + "Unlocked"))
                PlayerPrefs.SetInt(nextLevelUnlocked + "Unlocked", 0);
            score += 500;
            GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndMedium");
        }
        else if (playerFinishPosition == 3)
        {
            position = "3rd";
            Lumos.Event("3rd on: " + Application.loadedLevelName);
            player.RacePosition(3);
            if (PlayerPrefs.GetInt(Application.loadedLevelName + "Unlocked") < 1)
                PlayerPrefs.SetInt(Application.loadedLevelName + "Unlocked", 1);
            if (nextLevelUnlocked.Length > 0 && !PlayerPrefs.HasKey(nextLevelUnlocked + "Unlocked"))
                PlayerPrefs.SetInt(nextLevelUnlocked + "Unlocked", 0);
            score += 250;
            GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndMedium");
        }
        else
        {
            position = "4th";
            Lumos.Event("Finished last on: " + Application.loadedLevelName);
            player.RacePosition(4);
            GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndBad");
        }
    }
    else
    {
        player.RacePosition(1);
        score += 1000;
        position = "N/A";
        Lumos.Event("Finished time trial: " + Application.loadedLevelName);
    }

    // The best score is saved per scene and only replaced by a higher one.
    if (PlayerPrefs.GetInt(Application.loadedLevelName + "BestScore") < score)
        PlayerPrefs.SetInt(Application.loadedLevelName + "BestScore", score);

    if (leaderboardManager.isLoggedIn())
    {
        // Single-frame yields separate the score post from the achievement unlock.
        yield return null;
        leaderboardManager.sendScore(raceTime, timeLeaderboardID);
        yield return null;
        if (position == "1st")
            leaderboardManager.unlockAchievement(levelGoldID);
    }

    // These waits use scaled time, which runs again at this point: the trophy shows 4 s after the
    // finish, and the results screen 2.5 s after that.
    yield return new WaitForSeconds(4);

    StartCoroutine(TrouphyAnim());

    if (position != "4th")
        player.VoiceOver(VoiceSample.Win, true);
    else
    {
        player.VoiceOver(VoiceSample.Lose, true);
        StartCoroutine(BadLuckAnim());
    }

    yield return new WaitForSeconds(2.5f);
    // Hides the trophy while TrouphyAnim is still in its shrink phase, then hands over to the
    // results screen.
    showTrouphy = false;
    showEndScreenButtons = true;
    StartCoroutine(ScoreTotaliser());
}

public virtual IEnumerator ScoreTotaliser()
{
    // The four components are rebuilt here for display: the place bonus, the time bonus, coins ×
    // 10 and the stunt score. They are counted up in that order.
    float endScoreAdd = 1;
    int positionScore;
    int timeScore = Mathf.Clamp(4000 - postTime, 0, 4000);
    int coinsScore = coins*10;

    if (position == "1st" || position == "N/A")
        positionScore = 1000;
    else if (position == "2nd")
        positionScore = 500;
    else if (position == "3rd")
        positionScore = 250;
    else
        positionScore = 0;
    yield return new WaitForSeconds(1);
    audio.clip = coinAddScound;
    audio.pitch = 1;
    audio.volume = 1;
    audio.loop = true;
    audio.Play();
    endScorePhase++;
    // The step starts at 1 and grows by 0.5 each frame, truncated to 1, 1, 2, 2, 3, 3 and so on.
    // Reaching 1000 takes 63 frames, and the value is then clamped back to the exact target, here
    // 1024 down to 1000. A zero component skips its loop.
    while (endScoreTotaliser < positionScore)
    {
        yield return null;
        endScoreTotaliser += (int)endScoreAdd;
        endScoreAdd += 0.5f;
    }
    endScoreTotaliser = positionScore;
    endScoreAdd = 1;
    audio.Stop();
    yield return new WaitForSeconds(1);
    endScorePhase++;
    audio.Play();
    // Same accelerating count for the time bonus, with the step reset to 1 after each phase.
    while (endScoreTotaliser < positionScore + timeScore)
    {
        yield return null;
        endScoreTotaliser += (int)endScoreAdd;
        endScoreAdd += 0.5f;
    }
    endScoreTotaliser = positionScore + timeScore;
    endScoreAdd = 1;
    audio.Stop();
    yield return new WaitForSeconds(1);
    endScorePhase++;
    audio.Play();
    // Same count for coins, at 10 points each.
    while (endScoreTotaliser < positionScore + timeScore + coinsScore)
    {
        yield return null;
        endScoreTotaliser += (int)endScoreAdd;
        endScoreAdd += 0.5f;
    }
    endScoreTotaliser = positionScore + timeScore + coinsScore;
    endScoreAdd = 1;
    audio.Stop();
    yield return new WaitForSeconds(1);
    endScorePhase++;
    audio.Play();
    // The last count, for stunt points.
    while (endScoreTotaliser < positionScore + timeScore + coinsScore + stuntScore)
    {
        yield return null;
        endScoreTotaliser += (int)endScoreAdd;
        endScoreAdd += 0.5f;
    }
    endScoreTotaliser = positionScore + timeScore + coinsScore + stuntScore;
    audio.Stop();
    yield return new WaitForSeconds(1);
    // Phase 5 shows the personal-best badge, and a win voice-over plays when this is a personal
    // best.
    endScorePhase++;
    if (previousBestTime >= raceTime)
        player.VoiceOver(VoiceSample.Win, true);
}

public virtual IEnumerator TrouphyAnim()
{
    // In a ghost time trial there is no trophy; PlayerFinished still moves on to the results.
    if (ghostSpawned)
        yield break;

    showTrouphy = true;

    // Starts as a zero-size rect at the screen centre. Over 0.5 s it grows toward 1.2 times the
    // screen height, settles to 0.85×0.9 by 2 s, then shrinks back to the centre until 4 s. Lerp
    // by deltaTime × k gives an easing whose feel depends on frame rate.
    trouphyRect = new Rect(screenWidth/2, screenHeight/2, 0, 0);

    lightSpin.ScaleUp();
    float start = Time.time;
    while (Time.time - start < 0.5f)
    {
        trouphyRect.x = Mathf.Lerp(trouphyRect.x, screenWidth/2 - screenHeight*0.6f, Time.deltaTime*10);
        trouphyRect.y = Mathf.Lerp(trouphyRect.y, -screenHeight*0.1f, Time.deltaTime*10);
        trouphyRect.width = Mathf.Lerp(trouphyRect.width, screenHeight*1.2f, Time.deltaTime*10);
        trouphyRect.height = Mathf.Lerp(trouphyRect.height, screenHeight*1.2f, Time.deltaTime*10);
        yield return null;
    }
    while (Time.time - start < 2)
    {
        trouphyRect.x = Mathf.Lerp(trouphyRect.x, screenWidth/2 - screenHeight*0.425f, Time.deltaTime*3);
        trouphyRect.y = Mathf.Lerp(trouphyRect.y, screenHeight/2 - screenHeight*0.45f, Time.deltaTime*3);
        trouphyRect.width = Mathf.Lerp(trouphyRect.width, screenHeight*0.85f, Time.deltaTime*3);
        trouphyRect.height = Mathf.Lerp(trouphyRect.height, screenHeight*0.9f, Time.deltaTime*3);
        yield return null;
    }
    lightSpin.ScaleDown();
    while (Time.time - start < 4)
    {
        trouphyRect.x = Mathf.Lerp(trouphyRect.x, screenWidth/2, Time.deltaTime*10);
        trouphyRect.y = Mathf.Lerp(trouphyRect.y, screenHeight/2, Time.deltaTime*10);
        trouphyRect.width = Mathf.Lerp(trouphyRect.width, 0, Time.deltaTime*10);
        trouphyRect.height = Mathf.Lerp(trouphyRect.height, 0, Time.deltaTime*10);
        yield return null;
    }

    showTrouphy = false;
}

public virtual IEnumerator BadLuckAnim()
{
    // The banner is 566×127 and starts fully above the screen, horizontally centred. Its rest
    // position is vertically centred, for example (768 - 127)/2 = 320 in integer math.
    badLuckRect = new Rect((screenWidth-566)/2, -127, 566, 127);
    float target = (screenHeight-127)/2;
    float speed = 0;
    while (badLuckRect.y < target)
    {
        // Falls with constant acceleration, gaining twice the screen height in speed each second,
        // until it reaches the centre line.
        speed += screenHeight*Time.deltaTime*2;
        badLuckRect.y = Mathf.MoveTowards(badLuckRect.y, target, speed*Time.deltaTime);
        yield return null;
    }
    // Reversing at half speed and nudging y just above the target makes one bounce. A negative
    // step in MoveTowards moves away from the target until gravity turns the speed positive again.
    speed = -speed*0.5f;
    badLuckRect.y += speed*Time.deltaTime;
    while (badLuckRect.y < target)
    {
        speed += screenHeight*Time.deltaTime*2;
        badLuckRect.y = Mathf.MoveTowards(badLuckRect.y, target, speed*Time.deltaTime);
        yield return null;
    }
}

public virtual void AddScore(int s)
{
    // Every score gain, whatever its source, restarts the "+points" popup at full opacity.
    score += s;
    addPointsAlpha = 1;
    addPointsString = "+" + s;
}

public virtual void AddStuntScore(int s)
{
    // Stunt points go into the running score and are also counted separately for the results
    // tally.
    AddScore(s);
    stuntScore += s;
}

public virtual void CollectCoin()
{
    // Each coin is worth 10 points and raises both this race's coin count and the saved total.
    AddScore(10);
    coins++;
    totalCoins++;
    // Coins within 1 s of each other climb in pitch by 0.02, up to 1.5. After a gap the pitch
    // resets to 0.9, so five quick coins play 0.9, 0.92, 0.94, 0.96 and 0.98.
    if ((Time.time - lastCoinCollectTime) < 1)
        coinSound.pitch = Mathf.Clamp(coinSound.pitch + 0.02f, 0.9f, 1.5f);
    else
        coinSound.pitch = 0.9f;
    coinSound.Play();

    lastCoinCollectTime = Time.time;
}

public virtual IEnumerator GoodLanding()
{
    // The good and perfect landing banners cancel each other, and each shows for 1 s of game time.
    showPerfectLanding = false;
    showGoodLanding = true;

    yield return new WaitForSeconds(1);

    showGoodLanding = false;
}

public virtual IEnumerator PerfectLanding()
{
    showPerfectLanding = true;
    showGoodLanding = false;

    yield return new WaitForSeconds(1);

    showPerfectLanding = false;
}

public virtual void PlayBarrierSmash()
{
    // Plays on this object's own audio source, so the sound mute set in MuteSound covers it.
    audio.PlayOneShot(barrierSmashSound);
}

/// <summary>
/// This and every handler below have empty bodies, so any player, score, achievement or challenge
/// event they receive has no effect on the race.
/// </summary>
public virtual void PlayerAuthenticated()
{
}

public virtual void PlayerFailedToAuthenticate(string error)
{
}

public virtual void PlayerLoggedOut()
{
}

public virtual void PlayerDataLoaded(List<GameCenterPlayer> players)
{
}

public virtual void LoadPlayerDataFailed(string error)
{
}

public virtual void ProfilePhotoLoaded(string path)
{
}

public virtual void ProfilePhotoFailed(string error)
{
}

public virtual void CategoriesLoaded(List<GameCenterLeaderboard> leaderboards)
{
}

public virtual void LoadCategoryTitlesFailed(string error)
{
}

public virtual void ScoresLoaded(List<GameCenterScore> scores)
{
}

public virtual void RetrieveScoresFailed(string error)
{
}

public virtual void RetrieveScoresForPlayerIdFailed(string error)
{
}

public virtual void ScoresForPlayerIdLoaded(List<GameCenterScore> scores)
{
}

public virtual void ReportScoreFinished(string category)
{
}

public virtual void ReportScoreFailed(string error)
{
}

public virtual void AchievementMetadataLoaded(List<GameCenterAchievementMetadata> achievementMetadata)
{
}

public virtual void RetrieveAchievementMetadataFailed(string error)
{
}

public virtual void ResetAchievementsFinished()
{
}

public virtual void ResetAchievementsFailed(string error)
{
}

public virtual void AchievementsLoaded(List<GameCenterAchievement> achievements)
{
}

public virtual void LoadAchievementsFailed(string error)
{
}

public virtual void ReportAchievementFinished(string identifier)
{
}

public virtual void ReportAchievementFailed(string error)
{
}

public virtual void LocalPlayerDidSelectChallengeEvent(GameCenterChallenge challenge)
{
}

public virtual void LocalPlayerDidCompleteChallengeEvent(GameCenterChallenge challenge)
{
}

public virtual void RemotePlayerDidCompleteChallengeEvent(GameCenterChallenge challenge)
{
}
}
