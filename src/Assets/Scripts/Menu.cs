/*
 * Runs the whole front-end scene from one MonoBehaviour: a state field picks which Draw method
 * OnGUI calls each GUI event, and buttons in those methods switch the state, move this object
 * along its z axis between the title view and a scrollable level map, and swap the music clip.
 * Start loads mute flags, the chosen character and unlock progress from PlayerPrefs, then spreads
 * achievement unlocks and zone score submissions to leaderboardManager over later frames. Level
 * objects on the map report back through ShowLevel and the Add*Medal methods, which fill the
 * counters shown in the map's sliding panel. Character selection spins a turntable in 90 degree
 * steps through the SpinLeft and SpinRight coroutines, and the remaining public methods are
 * callbacks whose names match Game Center events and alert buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu controller; its drawing and most of its input handling happen inside OnGUI, so the state
/// field must be set before the next GUI event to change what is shown.
/// </summary>
[System.Serializable]
public class Menu : MonoBehaviour {
	
	/// <summary>
	/// Selects the Draw method in OnGUI; starts at the enum's default value and is switched only by
	/// button handlers, GoToMap and ShowLevel.
	/// </summary>
	private MenuState state;
	public GUISkin guiSkin;
	
	public Transform mapTop;
	public Transform mapBottom;
	/// <summary>
	/// Stores whether the map view may be scrolled; set by GoToMap, MoveToMap and MoveToSky.
	/// </summary>
	private float targetZ;
	
	private bool canSwipe;
	/// <summary>
	/// When false, OnGUI returns before drawing anything.
	/// </summary>
	private bool showIcons = true;
	
	/// <summary>
	/// Per-frame z offset applied to this object while the map is shown; decays toward zero in
	/// DrawSinglePlayerMap.
	/// </summary>
	private float inertia;
	
	/// <summary>
	/// Map level markers in order; GoToMap(i) reads element i - 1, so a stored level number of 1
	/// maps to the first element.
	/// </summary>
	public GameObject[] levelButtons;
	/// <summary>
	/// True when a recording file named after the level exists in persistentDataPath; with stars
	/// above 2 it enables the second play button in DrawLevelDetails.
	/// </summary>
	private bool ghostRecodingExists;
	/// <summary>
	/// Integer read from the "&lt;level&gt;Unlocked" key in ShowLevel.
	/// </summary>
	private int stars;
	private float bestTime;
	private int bestScore;
	private string levelTitle;
	/// <summary>
	/// Scene name passed to Application.LoadLevel; also the prefix for the level's PlayerPrefs keys
	/// and recording file name.
	/// </summary>
	private string levelToLoad;
	private bool hasGoldenCarrot;
	
	public AudioClip buttonSound;
	public AudioClip negativeButtonSound;
	
	public AudioClip slideUpSound;
	public AudioClip slideDownSound;
	
	public AudioClip characterUnlockSound;
	
	public AudioSource music;
	
	private bool arnieUnlocked;
	private bool olofUnlocked;
	private bool gertieUnlocked;
	
	public Camera characterCam;
	public Transform characterTurntable;
	/// <summary>
	/// Index 0 to 3 of the character facing the camera; the turntable yaw is this index times 90
	/// degrees.
	/// </summary>
	private int selectedCharacterIndex;
	/// <summary>
	/// Index saved by the last OK press, restored when the character screen is left with Back.
	/// </summary>
	private int lastSelectedCharacter;
	public GameObject[] characterModels;
	
	private bool showInfo;
	public Texture2D[] characterBios;
	
	/// <summary>
	/// Guards the spin coroutines so only one runs at a time, and hides the character screen's
	/// buttons while set.
	/// </summary>
	private bool spinning = false;
	
	/// <summary>
	/// Filled only by AddGoldMedal, AddSilverMedal and AddBronzeMedal; nothing here reads them from
	/// storage.
	/// </summary>
	private int goldMedals;
	private int silverMedals;
	private int bronzeMedals;
	
	private int totalGoldenCarrots;
	
	private int zone1Scores;
	private int zone2Scores;
	private int zone3Scores;
	private int zone4Scores;
	
	/// <summary>
	/// Target rectangle the left settings bar eases toward; height 0 collapses it.
	/// </summary>
	private Rect leftBarTarget;
    private Rect leftBarRect;
	private bool muteMusic;
	private bool muteSound;
	
	private Rect rightBarTarget;
	private Rect rightBarRect;
	
	public Texture background;
	
	private int screenWidth;
	private int screenHeight;
	
	public Texture2D oneTouchControls;
	public Texture2D multiTouchControls;
	/// <summary>
	/// 1 means multi-touch buttons, 0 one-touch, matching the "UseButtonControls" key.
	/// </summary>
	private int useButtonControls;
	
	public Texture2D[] instructionTexs;
	private int instructionIndex;

    /// <summary>
    /// Vertical offset of the credits text inside its group; wraps between -2000 and 410.
    /// </summary>
    private float creditsY;
    private float creditsInertia;

    public AudioClip titleMusic;
    public AudioClip mapMusic;
	
	public Texture2D loadingTexture;
	/// <summary>
	/// Time of the last handled click; map raycasts are ignored for half a second after it so the
	/// tap that changed screens cannot also open a level.
	/// </summary>
	private float lastClick;
	
	/// <summary>
	/// Completion text computed once in Start, e.g. "30%".
	/// </summary>
	private string percentageComplete;
	
	/// <summary>
	/// Current x of the sliding stats panel, eased toward infoBoxTarget; at -190 only 45 of its 235
	/// pixels are on screen.
	/// </summary>
	float infoBoxX = -190;
	int infoBoxTarget = -190;
	
	// Achievements
	bool achievementsLoaded = false;
	/// <summary>
	/// Progress values filled by AchievementsLoaded: 100 for completed achievements, otherwise the
	/// reported percentComplete.
	/// </summary>
	float achievement1000coinstotal;
	float achievement200coinstotal;
	float achievement5goldcarrots;
	float achievement15goldcarrots;
	float achievement20goldcarrots;
	float achievementwin10goldmedals;
	float achievementwin15goldmedals;
	float achievementwin20goldmedals;
	float achievementwin15silvermedals;
	float achievementwin15bronzemedals;
	
	/// <summary>
	/// The skin's "label" style, resized in Start and used for the detail and loading text.
	/// </summary>
	private GUIStyle detailsGuiStyle;
	/// <summary>
	/// Set only by the second play button in DrawLevelDetails; makes OnGUI draw a loading label on
	/// top.
	/// </summary>
	private bool loadLevelBool;
	public AbstractLeaderboard leaderboardManager;
	
	/// <summary>
	/// Initialises the leaderboard service once, resets the global time scale and caches the label
	/// style. Time.timeScale persists across scene loads, so resetting it keeps every
	/// deltaTime-based ease and the spin coroutines moving; useGUILayout = false skips the
	/// GUILayout pass, which is safe because every control here uses explicit rectangles.
	/// </summary>
	public virtual void Awake () {
		leaderboardManager = SwarmConnectLeaderboard.Instance;
		if (!leaderboardManager.isInitialized())
			leaderboardManager.init(0, "YOUR_SWARM_APP_KEY");
		Time.timeScale = 1;
		Resources.UnloadUnusedAssets();
		useGUILayout = false;
		detailsGuiStyle = guiSkin.GetStyle("label");
	}
	
	/// <summary>
	/// Restores saved settings in the first frame, then spreads the rest of startup over later
	/// frames with yield return null between steps.
	/// </summary>
	public virtual IEnumerator Start () {
		// The editor unlocks every character so all of them can be tested.
		if (Application.isEditor) {
			UnlockArnie();
			UnlockOlof();
			UnlockGertie();
		}
		float percentage = 0;
		
		// The two largest screen widths are laid out at half size and scaled back up in OnGUI,
		// e.g. 2048 wide becomes a 1024x768 layout drawn at scale 2; other screens use their real
		// pixel size.
		if (Screen.width == 2048) {
			screenWidth = 1024;
			screenHeight = 768;
		}
		else if (Screen.width == 2560) {
			screenWidth = 1280;
			screenHeight = 800;
		}
		else {
			screenWidth = Screen.width;
			screenHeight = Screen.height;
		}
		
		// Scale GUI font sizes based on the screen height of the device
		int fontSize = screenHeight / 16;
		detailsGuiStyle.fontSize = fontSize;
		guiSkin.GetStyle("LevelName").fontSize = fontSize;
		guiSkin.GetStyle("LevelNameShadow").fontSize = fontSize;
		guiSkin.GetStyle("LevelNumber").fontSize = fontSize;
		guiSkin.GetStyle("LevelNumberShadow").fontSize = fontSize;
		guiSkin.GetStyle("InfoLabel").fontSize = fontSize;
		guiSkin.GetStyle("LabelShadow").fontSize = fontSize;
		
		// A missing key reads as 0, so sound and music start unmuted on a fresh install.
		if (PlayerPrefs.GetInt("MuteSound") == 1) {
			muteSound = true;
			audio.mute = true;
		}
		else {
			muteSound = false;
			audio.mute = false;
		}
		if (PlayerPrefs.GetInt("MuteMusic") == 1) {
			muteMusic = true;
			music.mute = true;
		}
		else {
			muteMusic = false;
			music.mute = false;
		}
		
		// Both bars start collapsed: height 0 at 90 percent of the screen height, so the eased
		// rectangle and its target begin equal and nothing moves until a toggle.
		leftBarTarget = new Rect(screenHeight * 0.078f, screenHeight * 0.9f, screenHeight * 0.151f, 0);
		leftBarRect = new Rect(screenHeight * 0.078f, screenHeight * 0.9f, screenHeight * 0.151f, 0);
		
		rightBarTarget = new Rect(screenWidth - (screenHeight * 0.230f), screenHeight * 0.9f, screenHeight * 0.151f, 0);
		rightBarRect = new Rect(screenWidth - (screenHeight * 0.230f), screenHeight * 0.9f, screenHeight * 0.151f, 0);
		
		// A positive "GoToMap" value jumps straight to the map at that level marker; the key is
		// deleted afterwards so it applies to one scene load only.
		int goToMap = PlayerPrefs.GetInt("GoToMap");
		if (goToMap > 0) {
			GoToMap(goToMap);
			PlayerPrefs.DeleteKey("GoToMap");
		}
		
		selectedCharacterIndex = PlayerPrefs.GetInt("CharacterSelected");
		lastSelectedCharacter = selectedCharacterIndex;
		// Turns the turntable so the saved character faces the camera; each index adds 90 degrees
		// of yaw.
		if (selectedCharacterIndex == 0) {
			characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 0, characterTurntable.eulerAngles.z);
		}
		else if (selectedCharacterIndex == 1) {
			characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 90, characterTurntable.eulerAngles.z);
		}
		else if (selectedCharacterIndex == 2) {
			characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 180, characterTurntable.eulerAngles.z);
		}
		else if (selectedCharacterIndex == 3) {
			characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 270, characterTurntable.eulerAngles.z);
		}
		
		useButtonControls = PlayerPrefs.GetInt("UseButtonControls");
		
		// Golden carrots count one point each toward the completion percentage.
		totalGoldenCarrots = PlayerPrefs.GetInt("TotalGoldenCarrots");
		percentage += totalGoldenCarrots;
		if (totalGoldenCarrots >= 5)
			UnlockOlof();
		
		var totalCoins = PlayerPrefs.GetInt("TotalCoins");
		if (totalCoins >= 200)
			UnlockArnie();
		
		// The medal counters are filled only by the Add*Medal methods, so this yield gives other
		// objects a frame to call them before the percentage is computed.
		yield return null;
		
		percentage += goldMedals * 3;
		percentage += silverMedals * 2;
		percentage += bronzeMedals;
		// Gold counts 3, silver 2, bronze 1, plus carrots, out of 80: 5 carrots, 4 gold, 3 silver
		// and 1 bronze give 24, so "30%".
		percentageComplete = (percentage / 80f * 100f).ToString("f0") + "%";
		
		// Each achievement is reported at most once: the PlayerPrefsX flag is set right after the
		// unlock call, and only clearing prefs resets it. A frame is yielded between checks.
		if (!PlayerPrefsX.GetBool("1000coinstotal", false)) {
			if (totalCoins >= 1000) {
				leaderboardManager.unlockAchievement("1000coinstotal");
				PlayerPrefsX.SetBool("1000coinstotal", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("200coinstotal", false)) {
			if (totalCoins >= 200) {
				leaderboardManager.unlockAchievement("200coinstotal");
				PlayerPrefsX.SetBool("200coinstotal", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("5goldcarrots", false)) {
			if (totalGoldenCarrots >= 5) {
				leaderboardManager.unlockAchievement("5goldcarrots");
				PlayerPrefsX.SetBool("5goldcarrots", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("15goldcarrots", false)) {
			if (totalGoldenCarrots >= 15) {
				leaderboardManager.unlockAchievement("15goldcarrots");
				PlayerPrefsX.SetBool("15goldcarrots", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("20goldcarrots", false)) {
			if (totalGoldenCarrots >= 20) {
				leaderboardManager.unlockAchievement("20goldcarrots");
				PlayerPrefsX.SetBool("20goldcarrots", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("win10goldmedals", false)) {
			if (goldMedals >= 10) {
				leaderboardManager.unlockAchievement("win10goldmedals");
				PlayerPrefsX.SetBool("win10goldmedals", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("win15goldmedals", false)) {
			if (goldMedals >= 15) {
				leaderboardManager.unlockAchievement("win15goldmedals");
				PlayerPrefsX.SetBool("win15goldmedals", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("win20goldmedals", false)) {
			if (goldMedals >= 20) {
				leaderboardManager.unlockAchievement("win20goldmedals");
				PlayerPrefsX.SetBool("win20goldmedals", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("win15silvermedals", false)) {
			// Gold medals count toward the silver target, and in the next check all three medal
			// kinds count toward the bronze target.
			if ((silverMedals + goldMedals) >= 15) {
				leaderboardManager.unlockAchievement("win15silvermedals");
				PlayerPrefsX.SetBool("win15silvermedals", true);
			}
		}
		yield return null;
		if (!PlayerPrefsX.GetBool("win15bronzemedals", false)) {
			if ((bronzeMedals + silverMedals + goldMedals) >= 15) {
				leaderboardManager.unlockAchievement("win15bronzemedals");
				PlayerPrefsX.SetBool("win15bronzemedals", true);
			}
		}
		yield return null;
		
		// Each zone total is the sum of its five levels' best scores, with missing keys adding 0,
		// sent every time this scene starts.
		zone1Scores = PlayerPrefs.GetInt("Level_1.1BestScore");
		zone1Scores += PlayerPrefs.GetInt("Level_1.2BestScore");
		zone1Scores += PlayerPrefs.GetInt("Level_1.3BestScore");
		zone1Scores += PlayerPrefs.GetInt("Level_1.4BestScore");
		zone1Scores += PlayerPrefs.GetInt("Level_1.5BestScore");
		leaderboardManager.sendScore(zone1Scores, "zone1score");
		yield return null;
		
		zone2Scores = PlayerPrefs.GetInt("Level_2.1BestScore");
		zone2Scores += PlayerPrefs.GetInt("Level_2.2BestScore");
		zone2Scores += PlayerPrefs.GetInt("Level_2.3BestScore");
		zone2Scores += PlayerPrefs.GetInt("Level_2.4BestScore");
		zone2Scores += PlayerPrefs.GetInt("Level_2.5BestScore");
		leaderboardManager.sendScore(zone2Scores, "zone2score");
		yield return null;
		
		zone3Scores = PlayerPrefs.GetInt("Level_3.1BestScore");
		zone3Scores += PlayerPrefs.GetInt("Level_3.2BestScore");
		zone3Scores += PlayerPrefs.GetInt("Level_3.3BestScore");
		zone3Scores += PlayerPrefs.GetInt("Level_3.4BestScore");
		zone3Scores += PlayerPrefs.GetInt("Level_3.5BestScore");
		leaderboardManager.sendScore(zone3Scores, "zone3score");
		yield return null;
		
		zone4Scores = PlayerPrefs.GetInt("Level_4.1BestScore");
		zone4Scores += PlayerPrefs.GetInt("Level_4.2BestScore");
		zone4Scores += PlayerPrefs.GetInt("Level_4.3BestScore");
		zone4Scores += PlayerPrefs.GetInt("Level_4.4BestScore");
		zone4Scores += PlayerPrefs.GetInt("Level_4.5BestScore");
		leaderboardManager.sendScore(zone4Scores, "zone4score");
	}
	
	#region ========== MONO FUNCTIONS ==========
	
	public virtual void Update () {
        // The Android back key maps to Escape; it quits from every menu state.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
	}
	
	/// <summary>
	/// Draws the screen for the current state. Runs once per GUI event, so the easing and scrolling
	/// code inside the Draw methods advances on each call.
	/// </summary>
	public virtual void OnGUI () {
		if (!showIcons)
			return;
		
		GUI.enabled = true;
		
		// Firstly let's make sure the GUI is at the correct sizing
		if (Screen.width == 2048 || Screen.width == 2560) {
			Vector3 correctScale = default(Vector3);
			correctScale.x = Screen.width / screenWidth;
			correctScale.y = Screen.height / screenHeight;
			correctScale.z = 1;
			GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, correctScale);
		}
		
		GUI.skin = guiSkin;
		switch (state) {
		case MenuState.MainMenu:
			DrawMainMenu();
			break;
		case MenuState.SinglePlayerMap:
			DrawSinglePlayerMap();
			break;
		case MenuState.Settings:
			DrawSettings();
			break;
		case MenuState.Credits:
			DrawCredits();
			break;
		case MenuState.CharacterSelect:
			DrawCharacterSelect();
			break;
		case MenuState.LevelDetails:
			DrawLevelDetails();
			break;
		case MenuState.HelpScreen:
			DrawHelpScreen();
			break;
		}
		
		if (loadLevelBool) {
			// Drawn after the state's screen so it sits on top of it.
			GUI.Label(new Rect((screenWidth / 2) - ((screenHeight / 3) * 0.2f), (screenHeight / 2) + ((screenHeight / 3) * 0.2f), 180, 180), "Loading...", detailsGuiStyle);
		}
	}
	
	#endregion ========== MONO FUNCTIONS ==========
	
	#region ========== STATE DEPENDENT GUI METHODS ==========
	
	/// <summary>
	/// Title screen: logo, pulsing play button, and two bars that slide open from the bottom
	/// corners.
	/// </summary>
	public virtual void DrawMainMenu () {
		GUI.enabled = true;
		
		GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), image: background, scaleMode: ScaleMode.ScaleAndCrop, alphaBlend: false, imageAspect: 1.333f);
		
		// A layout width of 1024 covers both 1024-wide screens and 2048-wide ones halved in Start.
		if (screenWidth == 1024)
			GUI.Box(new Rect(screenWidth * 0.025f, screenHeight * 0.03f, screenHeight * 0.5091f, screenHeight * 0.4479f), string.Empty, "Logo");
		else		
			GUI.Box(new Rect(screenWidth * 0.06f, screenHeight * 0.0781f, screenHeight * 0.5091f, screenHeight * 0.4479f), string.Empty, "Logo");
		
		// The plain play icon is drawn first and the white button over it with pulsing alpha,
		// giving a glow.
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.118f), screenHeight * 0.7f, screenHeight * 0.236f, screenHeight * 0.236f), string.Empty, "Play");
		
		// Alpha is (sin(6t) + 1) / 3, so it swings between 0 and 2/3; the colour is reset to
		// opaque right after the button so later controls are not faded.
		var alpha = Mathf.Sin(Time.time * 6) + 1;
		alpha /= 3;
		var c = GUI.color;
		c.a = alpha;
		GUI.color = c;
		if (GUI.Button(new Rect((screenWidth / 2) - (screenHeight * 0.118f), screenHeight * 0.7f, screenHeight * 0.236f, screenHeight * 0.236f), string.Empty, "PlayWhite")) {
			state = MenuState.SinglePlayerMap;
			// MoveToMap places the view at the top of the map and starts the map music; lastClick
			// and the input reset stop this same tap from hitting a level marker.
			MoveToMap();
			audio.PlayOneShot(buttonSound);
			
			lastClick = Time.time;
			Input.ResetInputAxes();
		}
		alpha = 1;
		c = GUI.color;
		c.a = alpha;
		GUI.color = c;
		
		#region ========== SETTINGS ==========
		
		// Eases y and height toward the target each call, so opening moves y from 0.9h toward 0
		// while the height grows to 0.9h, and the group's clipping reveals the buttons from the
		// bottom up.
		leftBarRect.y = Mathf.Lerp(leftBarRect.y, leftBarTarget.y, Time.deltaTime * 6);
		leftBarRect.height = Mathf.Lerp(leftBarRect.height, leftBarTarget.height, Time.deltaTime * 6);
		
		GUI.BeginGroup(leftBarRect);
		
		// Buttons are square, one bar width wide, spaced 1.04 widths apart inside the group.
		var rect = new Rect(0, screenHeight * 0.1f, leftBarRect.width, leftBarRect.width);
		// Each toggle saves its flag at once, so the choice holds across scenes; the muted variant
		// uses a different skin style.
		if (!muteMusic) {
			if (GUI.Button(rect, string.Empty, "Music")) {
				PlayerPrefs.SetInt("MuteMusic", 1);
				muteMusic = true;
				music.mute = true;
				audio.PlayOneShot(negativeButtonSound);
			}
		}
		else {
			if (GUI.Button(rect, string.Empty, "MusicMute")) {
				PlayerPrefs.SetInt("MuteMusic", 0);
				muteMusic = false;
				music.mute = false;
				audio.PlayOneShot(buttonSound);
			}
		}
		rect.y += leftBarRect.width * 1.04f;
		if (!muteSound) {
			if (GUI.Button(rect, string.Empty, "SFX")) {
				PlayerPrefs.SetInt("MuteSound", 1);
				muteSound = true;
				audio.mute = true;
				audio.PlayOneShot(negativeButtonSound);
			}
		}
		else {
			if (GUI.Button(rect, string.Empty, "SFXMute")) {
				PlayerPrefs.SetInt("MuteSound", 0);
				muteSound = false;
				audio.mute = false;
				audio.PlayOneShot(buttonSound);
			}
		}
		
		rect.y += leftBarRect.width * 1.04f;
		if (GUI.Button(rect, string.Empty, "Controller")) {
			state = MenuState.Settings;
			audio.PlayOneShot(buttonSound);
		}
		
		rect.y += leftBarRect.width * 1.04f;
		if (GUI.Button(rect, string.Empty, "Delete")) {
			audio.PlayOneShot(buttonSound);
			// On iPhone this button plays its sound and does nothing else; elsewhere it wipes all
			// PlayerPrefs and reloads the scene.
			if (Application.platform != RuntimePlatform.IPhonePlayer) {
				PlayerPrefs.DeleteAll();
				Application.LoadLevel(Application.loadedLevel);
			}
		}
		
		GUI.EndGroup();
		
		if (GUI.Button(new Rect(screenHeight * 0.05f, screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "Settings")) {
			// A target y above 0 means the bar is closed, so the press opens it; otherwise it
			// closes.
			if (leftBarTarget.y > 0) {
				leftBarTarget = new Rect(screenHeight * 0.078f, 0, screenHeight * 0.151f, screenHeight * 0.9f);
				audio.PlayOneShot(slideUpSound);	
			}
			else {
				leftBarTarget = new Rect(screenHeight * 0.078f, screenHeight * 0.9f, screenHeight * 0.151f, 0);
				audio.PlayOneShot(slideDownSound);
			}
		}
		
		#endregion ========== SETTINGS ==========
		
        #region ========== Menu ==========
		
		// Same easing as the left bar; only y and height are eased toward the target.
		rightBarRect.y = Mathf.Lerp(rightBarRect.y, rightBarTarget.y, Time.deltaTime * 6);
		rightBarRect.height = Mathf.Lerp(rightBarRect.height, rightBarTarget.height, Time.deltaTime * 6);
		
		GUI.BeginGroup(rightBarRect);
		var rect2 = new Rect(0, screenHeight * 0.1f, rightBarRect.width, rightBarRect.width);
		if (GUI.Button(rect2, string.Empty, "Achievments")) {
			// The achievement view opens only for a logged-in player; the sound plays either way.
			if (leaderboardManager.isLoggedIn()) {
				leaderboardManager.showAchievements();
				
				Lumos.Event("Viewing achievements");
			}
			audio.PlayOneShot(buttonSound);
		}
		
		rect2.y += rightBarRect.width * 1.04f;
		if (GUI.Button(rect2, string.Empty, "Help")) {
			state = MenuState.HelpScreen;
			audio.PlayOneShot(negativeButtonSound);
		}
		
		rect2.y += rightBarRect.width * 1.04f;
		if (GUI.Button(rect2, string.Empty, "Info")) {
			state = MenuState.Credits;
			audio.PlayOneShot(buttonSound);
		}
		
		rect2.y += rightBarRect.width * 1.04f;
		if (GUI.Button(rect2, string.Empty, "Leaderboards")) {
			if (leaderboardManager.isLoggedIn()) {
				leaderboardManager.showLeaderboards();
				
				Lumos.Event("Viewing leaderboards");
			}
			else {
				// Not logged in: asks the platform to authenticate instead of showing the
				// leaderboards.
				GameCenterBinding.authenticateLocalPlayer();
				
				Lumos.Event("Viewing leaderboards without game center authentication");
			}
			audio.PlayOneShot(buttonSound);
		}
		
		GUI.EndGroup();
		
		if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "Options")) {
			
			if (rightBarTarget.y > 0) {
				rightBarTarget = new Rect(screenWidth - (screenHeight * 0.078f), 0, screenHeight * 0.151f, screenHeight * 0.9f);
				audio.PlayOneShot(slideUpSound);	
			}
			else {
				rightBarTarget = new Rect(screenWidth - (screenHeight * 0.078f), screenHeight * 0.9f, screenHeight * 0.151f, 0);
				audio.PlayOneShot(slideDownSound);
			}
		}
		
		GUI.enabled = true;
		
        #endregion ========== Menu ==========
	}
	
	/// <summary>
	/// Map screen: scrolls this object along z from keys or touch drags, raycasts taps to level
	/// markers, and draws the back, character and stats panel controls.
	/// </summary>
	public virtual void DrawSinglePlayerMap () {
		Ray ray = default(Ray);
		RaycastHit hit = default(RaycastHit);
		
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			// Off mobile, the vertical axis sets the scroll speed directly, so the map stops when
			// the key is released.
			inertia = Input.GetAxis("Vertical") / 2;
		}
		
		if (Input.GetMouseButtonUp(0)) {  // If there has been a MouseUp event
			// The half second guard after lastClick keeps the tap that opened the map, or closed a
			// dialog, from selecting a level.
			if (Time.time - lastClick > 0.5f) {
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				if (Physics.Raycast(ray, out hit, Mathf.Infinity)) // Send out a raycast from the finger point and store the output in hit
				{
					Debug.Log(" You just hit " + hit.collider.gameObject.name);
					// Every collider the ray can hit needs a Click receiver, since SendMessage
					// requires one by default.
					hit.collider.SendMessage("Click");
					lastClick = Time.time;
				}
			}
		}
		
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase != TouchPhase.Ended) {
			if (Input.GetTouch(0).phase != TouchPhase.Canceled) {
				// Converts the drag to world units per frame: dragging 96 pixels on a 768 tall
				// screen gives an inertia of -0.25, and upward drags move toward lower z.
				inertia = -2 * Input.GetTouch(0).deltaPosition.y / screenHeight;
			}
			}
		}
		
		// How much is the object's position clamped relative to the top and bottom boundaries
		var clampedZ = Mathf.Clamp(transform.position.z + inertia, mapBottom.position.z + 2.75f, mapTop.position.z - 2.75f);
		transform.position = new Vector3(transform.position.x, transform.position.y, clampedZ);
		
		// Keeps a fraction (1 - deltaTime) of the speed each call, so a released swipe glides to a
		// stop.
		inertia = Mathf.Lerp(inertia, 0, Time.deltaTime); // Inertia for the map decreases over time
		
        if (GUI.Button(new Rect(screenHeight * 0.05f, screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "BackButton")) {
            state = MenuState.MainMenu;
			MoveToSky();
            audio.PlayOneShot(negativeButtonSound);
        }
		if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "Character")) {
			state = MenuState.CharacterSelect;
			audio.PlayOneShot(buttonSound);
			// The character screen renders through its own camera, so the map camera is turned off
			// until OK or Back turns it on again.
			characterCam.enabled = true;
			camera.enabled = false;
			
			// Re-aims the turntable from the stored index, which also discards any partial turn
			// left from an earlier visit.
			if (selectedCharacterIndex == 0) {
				characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 0, characterTurntable.eulerAngles.z);
			}
			else if (selectedCharacterIndex == 1) {
				characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 90, characterTurntable.eulerAngles.z);
			}
			else if (selectedCharacterIndex == 2) {
				characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 180, characterTurntable.eulerAngles.z);
			}
			else if (selectedCharacterIndex == 3) {
				characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 270, characterTurntable.eulerAngles.z);
			}
			
			// The model is played only when it has an Animation component.
			if (characterModels[selectedCharacterIndex].animation)
				characterModels[selectedCharacterIndex].animation.Play("Win_Anim", PlayMode.StopAll);
		}
		
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.35f), screenHeight * 0.02f, screenHeight * 0.7f, screenHeight * 0.19f), string.Empty, "LevelSelect");
		
		#region ========== LEVEL INFORMATION WINDOW ==========
		
		// The group scrolls horizontally with infoBoxX while every child keeps fixed pixel
		// coordinates.
		GUI.BeginGroup(new Rect(infoBoxX, screenHeight * 0.15f, screenWidth, screenHeight));
		
        GUI.Box(new Rect(0, 0, 235, 418), string.Empty, "SlidingPanel");
		
		GUI.Box(new Rect(25, 38, 45, 45), string.Empty, "GoldMedal");
		GUI.Label(new Rect(25 + 60, 38 - 3, 200, 45), goldMedals.ToString(), "LabelShadow");
		GUI.Label(new Rect(25 + 55, 38 - 8, 200, 45), goldMedals.ToString(), "InfoLabel");
		
		GUI.Box(new Rect(25, 38 + 60, 45, 45), string.Empty, "SilverMedal");
		GUI.Label(new Rect(25 + 60, 38 + 60 - 3, 200, 45), silverMedals.ToString(), "LabelShadow");
		GUI.Label(new Rect(25 + 55, 38 + 60 - 8, 200, 45), silverMedals.ToString(), "InfoLabel");
		
		GUI.Box(new Rect(25, 38 + (60 * 2), 45, 45), string.Empty, "BronzeMedal");
		GUI.Label(new Rect(25 + 60, 38 + (60 * 2) - 3, 200, 45), bronzeMedals.ToString(), "LabelShadow");
		GUI.Label(new Rect(25 + 55, 38 + (60 * 2) - 8, 200, 45), bronzeMedals.ToString(), "InfoLabel");
		
		GUI.Box(new Rect(25 + 2, 38 + (60 * 3), 45, 45), string.Empty, "GoldCarrot");
		GUI.Label(new Rect(25 + 60, 38 + (60 * 3) - 3, 200, 45), totalGoldenCarrots.ToString(), "LabelShadow");
		GUI.Label(new Rect(25 + 55, 38 + (60 * 3) - 8, 200, 45), totalGoldenCarrots.ToString(), "InfoLabel");
		
		
		GUI.Label(new Rect(55, 330, 200, 45), percentageComplete, "LabelShadow");
		GUI.Label(new Rect(50, 325, 200, 45), percentageComplete, "InfoLabel");
		
		// An invisible button over the panel's visible edge toggles the target, and the Lerp after
		// the group slides the panel between -190 and 0.
		if (GUI.Button(new Rect(160, 110, 80, 120), string.Empty, GUIStyle.none)) {
			if (infoBoxTarget == -190) {
				infoBoxTarget = 0;
			}
			else {
				infoBoxTarget = -190;
			}
		}
		
		GUI.EndGroup();
		
		#endregion ========== LEVEL INFORMATION WINDOW ==========
		
		infoBoxX = Mathf.Lerp(infoBoxX, infoBoxTarget, Time.deltaTime * 6);
	}
	
	/// <summary>
	/// Control settings: shows a picture of the current scheme; tapping one half previews the other
	/// scheme and the bottom-centre button saves the scheme shown.
	/// </summary>
	public virtual void DrawSettings () {
		GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), image: background, scaleMode: ScaleMode.ScaleAndCrop, alphaBlend: false, imageAspect: 1.333f);
		
		if (useButtonControls == 1) {
			GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), image: multiTouchControls, scaleMode: ScaleMode.ScaleToFit, alphaBlend: true, imageAspect: 1.283f);
			if (GUI.Button(new Rect((screenWidth / 2) - (screenHeight * 0.15f), screenHeight * 0.7f, screenHeight * 0.3f, screenHeight * 0.3f), string.Empty, GUIStyle.none)) {
				PlayerPrefs.SetInt("UseButtonControls", 1);
				state = MenuState.MainMenu;
				audio.PlayOneShot(buttonSound);
			}
			// Tapping the left half while showing multi-touch switches the preview only; nothing
			// is saved until the centre button is pressed.
			if (GUI.Button(new Rect(0, 0, screenWidth * 0.5f, screenHeight * 0.7f), string.Empty, GUIStyle.none)) {
				useButtonControls = 0;
			}
		}
		else {
			GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), image: oneTouchControls, scaleMode: ScaleMode.ScaleToFit, alphaBlend: true, imageAspect: 1.283f);
			if (GUI.Button(new Rect((screenWidth / 2) - (screenHeight * 0.15f), screenHeight * 0.7f, screenHeight * 0.3f, screenHeight * 0.3f), string.Empty, GUIStyle.none)) {
				PlayerPrefs.SetInt("UseButtonControls", 0);
				state = MenuState.MainMenu;
				audio.PlayOneShot(buttonSound);
			}
			if (GUI.Button(new Rect(screenWidth / 2, 0, screenWidth * 0.5f, screenHeight * 0.7f), string.Empty, GUIStyle.none)) {
				useButtonControls = 1;
			}
		}
	}
	
	/// <summary>
	/// Character screen: swipes or arrow keys start spins, dots show the index, and the name, lock
	/// state and OK button depend on the index.
	/// </summary>
	public virtual void DrawCharacterSelect () {
		// Select your character via swipe
		if (Input.touchCount > 0) {
			// Touch y is measured from the bottom, so swipes in the lowest 160 pixels, where the
			// buttons sit, are ignored.
			if (Input.GetTouch(0).position.y > 160) {
				if (Input.GetTouch(0).phase == TouchPhase.Moved) {
					if (Input.GetTouch(0).deltaPosition.x < -10) {
						// A spin can be started on every frame of a drag; the spinning guard makes
						// the extra starts end at once.
						StartCoroutine(SpinLeft());
					}
					else if (Input.GetTouch(0).deltaPosition.x > 10) {
						StartCoroutine(SpinRight());
					}
				}
			}
		}
		
		// Select your character via arrow keys
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			StartCoroutine(SpinLeft());
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			StartCoroutine(SpinRight());
		}
		
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.35f), screenHeight * 0.02f, screenHeight * 0.7f, screenHeight * 0.19f), string.Empty, "CharacterSelectTitle");
		
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.11f), screenHeight * 0.95f, screenHeight * 0.03f, screenHeight * 0.03f), string.Empty, "GreyDot");
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.05f), screenHeight * 0.95f, screenHeight * 0.03f, screenHeight * 0.03f), string.Empty, "GreyDot");
		GUI.Box(new Rect((screenWidth / 2) + (screenHeight * 0.01f), screenHeight * 0.95f, screenHeight * 0.03f, screenHeight * 0.03f), string.Empty, "GreyDot");
		GUI.Box(new Rect((screenWidth / 2) + (screenHeight * 0.07f), screenHeight * 0.95f, screenHeight * 0.03f, screenHeight * 0.03f), string.Empty, "GreyDot");
		
		// The white dot steps 0.06h per index over the four grey dots, e.g. index 2 sits at centre
		// + 0.01h.
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.11f) + ((screenHeight * 0.06f) * selectedCharacterIndex), screenHeight * 0.95f, screenHeight * 0.03f, screenHeight * 0.03f), string.Empty, "WhiteDot");
		
		// While the turntable turns, only the title and dots are drawn, so OK cannot save a
		// half-turned choice.
		if (spinning)
			return;
		
		// The bio covers the screen and closes on the next key or touch press.
		if (showInfo) {
			GUI.DrawTexture(new Rect((screenWidth / 2) - (screenHeight * 0.645f), -20, screenHeight * 1.3f, screenHeight * 0.98f), characterBios[selectedCharacterIndex]);
			if (Input.anyKeyDown) {
				showInfo = false;
			}
		}
		else {
			// Index 0 has no unlock check, so it can always be chosen.
			if (selectedCharacterIndex == 0) {
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2) + 5, screenHeight - 100, 400, 80), "Iko Disko", "CharacterNameShadow");
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2), screenHeight - 105, 400, 80), "Iko Disko", "CharacterName");
				
		        if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "OKButton")) {
					audio.PlayOneShot(buttonSound);
					PlayerPrefs.SetInt("CharacterSelected", selectedCharacterIndex);
					characterCam.enabled = false;
					camera.enabled = true;
					state = MenuState.SinglePlayerMap;
					
					Lumos.Event("Picked The Bunny");
					lastSelectedCharacter = selectedCharacterIndex;
					
					lastClick = Time.time;
				}
			}
			else if (selectedCharacterIndex == 1) {
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2) + 5, screenHeight - 100, 400, 80), "Arnie Barnacle", "CharacterNameShadow");
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2), screenHeight - 105, 400, 80), "Arnie Barnacle", "CharacterName");
						
				if (arnieUnlocked) {
			        if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "OKButton")) {
						audio.PlayOneShot(buttonSound);
						PlayerPrefs.SetInt("CharacterSelected", selectedCharacterIndex);
						characterCam.enabled = false;
						camera.enabled = true;
						state = MenuState.SinglePlayerMap;
						Lumos.Event("Picked The Octo");
						lastSelectedCharacter = selectedCharacterIndex;
						
						lastClick = Time.time;
					}
				}
				else {
					// A locked character shows its requirement and a padlock, and OK only plays
					// the negative sound.
					GUI.Box(new Rect(screenWidth * 0.05f, screenHeight * 0.3f, 300, 100), "Get 200 coins to unlock", "UnlockText");
					GUI.Box(new Rect((screenWidth / 2) - (100 / 2), (screenHeight / 2) - (124 / 2) + 2, 100, 124), string.Empty, "Padlock");
					if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "OKButton")) {
						audio.PlayOneShot(negativeButtonSound);
					}
				}
			}
			else if (selectedCharacterIndex == 2) {
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2) + 5, screenHeight - 100, 400, 80), "Olof Blackaxe", "CharacterNameShadow");
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2), screenHeight - 105, 400, 80), "Olof Blackaxe", "CharacterName");
				if (olofUnlocked) {
			        if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "OKButton")) {
						audio.PlayOneShot(buttonSound);
						PlayerPrefs.SetInt("CharacterSelected", selectedCharacterIndex);
						characterCam.enabled = false;
						camera.enabled = true;
						state = MenuState.SinglePlayerMap;
						Lumos.Event("Picked The Bison");
						lastSelectedCharacter = selectedCharacterIndex;
						
						lastClick = Time.time;
					}
				}
				else {
					GUI.Box(new Rect(screenWidth * 0.05f, screenHeight * 0.3f, 300, 100), "Find 5 golden carrots to unlock", "UnlockText");
					GUI.Box(new Rect((screenWidth / 2) - (100 / 2), (screenHeight / 2) - (124 / 2) + 2, 100, 124), string.Empty, "Padlock");
					if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "OKButton")) {
						audio.PlayOneShot(negativeButtonSound);
					}
				}
			}
			else if (selectedCharacterIndex == 3) {
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2) + 5, screenHeight - 100, 400, 80), "Gert Hammerback", "CharacterNameShadow");
				GUI.Box(new Rect((screenWidth / 2) - (400 / 2), screenHeight - 105, 400, 80), "Gert Hammerback", "CharacterName");
				if (gertieUnlocked) {
			        if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "OKButton")) {
						audio.PlayOneShot(buttonSound);
						PlayerPrefs.SetInt("CharacterSelected", selectedCharacterIndex);
						characterCam.enabled = false;
						camera.enabled = true;
						state = MenuState.SinglePlayerMap;
						Lumos.Event("Picked The Alien");
						lastSelectedCharacter = selectedCharacterIndex;
						
						lastClick = Time.time;
					}
				}
				else {
					GUI.Box(new Rect(screenWidth * 0.05f, screenHeight * 0.3f, 300, 100), "Get 10 gold medals to unlock", "UnlockText");
					GUI.Box(new Rect((screenWidth / 2) - (100 / 2), (screenHeight / 2) - (124 / 2) + 2, 100, 124), string.Empty, "Padlock");
					if (GUI.Button(new Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "OKButton")) {
						audio.PlayOneShot(negativeButtonSound);
					}
				}			
			}
			
			if (GUI.Button(new Rect(screenWidth * 0.25f, screenHeight * 0.65f, 94, 94), string.Empty, "InfoButton")) {
				if (showInfo == true) {
					showInfo = false;
				}
				else {
					showInfo = true;
				}
			}
						
		    // Back drops an unsaved choice by restoring the last saved index; the turntable is
		    // re-aimed from it the next time this screen opens.
		    if (GUI.Button(new Rect(screenHeight * 0.05f, screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "BackButton")) {
				audio.PlayOneShot(negativeButtonSound);
				selectedCharacterIndex = lastSelectedCharacter;
				characterCam.enabled = false;
				camera.enabled = true;
				state = MenuState.SinglePlayerMap;
				
				lastClick = Time.time;
		    }
	    }
	}
	
	/// <summary>
	/// Credits screen: a scrolling text group over a fixed panel, with a back button.
	/// </summary>
	public virtual void DrawCredits () {
		GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), image: background, scaleMode: ScaleMode.ScaleAndCrop, alphaBlend: false, imageAspect: 1.333f);
		
		// Credits Background
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.6094f), screenHeight * 0.054f, screenHeight * 1.2189f, screenHeight * 0.8919f), string.Empty, "Credits");
		
		// The group clips the scrolling content vertically to 0.6h.
		GUI.BeginGroup(new Rect((screenWidth / 2) - (screenHeight * 0.45f), screenHeight * 0.24f, 20000, screenHeight * 0.6f));
		GUI.Label(new Rect(0, creditsY, 0, 60), "Production by");
		GUI.Box(new Rect(0, creditsY + 50, screenHeight * 0.8f, screenHeight * 0.4f), string.Empty, "ValtaVelPlayLogo");
		GUI.Box(new Rect(0, creditsY + 360, screenHeight * 0.8f, screenHeight * 0.222f), string.Empty, "ValtaVelLogo");
		GUI.Label(new Rect(0, creditsY + 800, 0, 1000), "Music\nSam Carter\nAlex Morgan\n\nVoiceover\nChris Lane\n\nSFX\nJordan Reed\n\n\nSpecial thanks");
		GUI.Box(new Rect(130, creditsY + 1500, 300, 150), string.Empty, "LiverpoolLogo");
		GUI.EndGroup();

		if (GUI.Button(new Rect(screenHeight * 0.05f, screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "BackButton")) {
			state = MenuState.MainMenu;
			audio.PlayOneShot(negativeButtonSound);
		}
		
		// Off mobile the vertical axis sets the scroll speed, times 10 pixels per call.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			creditsInertia = Input.GetAxis("Vertical") * 10;
		}

		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase != TouchPhase.Ended) {
			if (Input.GetTouch(0).phase != TouchPhase.Canceled) {
			// Half the drag distance becomes the speed: dragging 20 pixels up sets it to 10,
			// moving the text up 10 pixels.
			creditsInertia = (screenHeight * 0.5f) * Input.GetTouch(0).deltaPosition.y / screenHeight;
			}
			}
		}
		// Eases the speed toward 1, so with no input the credits creep upward by about a pixel per
		// call.
		creditsInertia = Mathf.Lerp(creditsInertia, 1, Time.deltaTime);
		creditsY -= creditsInertia;
		
		// Wraps the scroll so content that leaves one end returns from the other.
		if (creditsY < -2000) {
			creditsY = 410;
		}
		if (creditsY > 410) {
			creditsY = -2000;
		}
	}
	
	/// <summary>
	/// Level dialog opened by ShowLevel: shows the stored best time, score and carrot, and loads
	/// the level in normal or time trial mode.
	/// </summary>
	public virtual void DrawLevelDetails () {
		// Black box slightly larger than the screen so its edges are fully covered.
		GUI.Box(new Rect(0 - 10, 0 - 10, screenWidth + 20, screenHeight + 20), string.Empty, "Black");
		GUI.Box(new Rect((screenWidth / 2) - (screenHeight * 0.433f), (screenHeight / 2) - (screenHeight * 0.433f), screenHeight * 0.918f, screenHeight * 0.866f), string.Empty, "LevelDetails");
		
		GUI.Box(new Rect(5, (screenHeight / 2) - ((screenHeight / 3) * 1.030f), screenWidth, 0), levelTitle, "LevelNameShadow");
		GUI.Box(new Rect(0, (screenHeight / 2) - ((screenHeight / 3) * 1.030f + 5), screenWidth, 0), levelTitle, "LevelName");
		
		GUI.Label(new Rect((screenWidth / 2) - ((screenHeight / 3) * 0.7f), (screenHeight / 2) - ((screenHeight / 3) * 0.700f), 0, 0), "Best Time: " + bestTime.ToString("f2"), detailsGuiStyle);
		GUI.Label(new Rect((screenWidth / 2) - ((screenHeight / 3) * 0.7f), (screenHeight / 2) - ((screenHeight / 3) * 0.400f), 0, 0), "Best Score: " + bestScore, detailsGuiStyle);
		
		GUI.Label(new Rect((screenWidth / 2) - ((screenHeight / 3) * 0.7f), (screenHeight / 2) - ((screenHeight / 3) * 0.100f), 0, 0), "Golden Carrot:", detailsGuiStyle);
		GUI.Label(new Rect((screenWidth / 2) + ((screenHeight / 3) * 0.5f), (screenHeight / 2) - ((screenHeight / 3) * 0.100f), 70, 70), string.Empty, "CarrotShadow");
		
		if (hasGoldenCarrot)
			GUI.Label(new Rect((screenWidth / 2) + ((screenHeight / 3) * 0.5f) - 1, (screenHeight / 2) - ((screenHeight / 3) * 0.100f + 1), 70, 70), string.Empty, "GoldCarrot");
		
		// Normal play: the "TimeTrial" key tells the loaded level which mode to run.
		if (GUI.Button(new Rect((screenWidth / 2) + 20, (screenHeight / 2) + 110, 180, 180), string.Empty, GUIStyle.none)) {
			PlayerPrefs.SetInt("TimeTrial", 0);
			
			Application.LoadLevel(levelToLoad);
		}
		
		
		// The second button needs both a recording file and a value above 2; otherwise a locked
		// button is drawn in its place.
		if (ghostRecodingExists && (stars > 2)) {
			if (GUI.Button(new Rect((screenWidth / 2) - 215, (screenHeight / 2) + 110, 180, 180), string.Empty, GUIStyle.none)) {
				loadLevelBool = true;
				Debug.Log("clicked");
				PlayerPrefs.SetInt("TimeTrial", 1);
				
				Application.LoadLevel(levelToLoad);
			}
		}
		else {
			if (GUI.Button(new Rect((screenWidth / 2) - (screenHeight * 0.283f), screenHeight * 0.65f, screenHeight * 0.26f, screenHeight * 0.26f), string.Empty, "LockedButton")) {
				audio.PlayOneShot(negativeButtonSound);
			}
		}
		
		// Full-screen invisible button drawn after the others, so it receives only taps they did
		// not use and closes the dialog back to the map.
		if (GUI.Button(new Rect(0, 0, screenWidth, screenHeight), string.Empty, GUIStyle.none)) {
			state = MenuState.SinglePlayerMap;
			audio.PlayOneShot(negativeButtonSound);
			
			lastClick = Time.time;
			Input.ResetInputAxes();
		}
	}
	
	/// <summary>
	/// Help screen: a pager over instructionTexs with a back button.
	/// </summary>
	public virtual void DrawHelpScreen () {
		GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), image: background, scaleMode: ScaleMode.ScaleAndCrop, alphaBlend: false, imageAspect: 1.333f);
		
		GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), image: instructionTexs[instructionIndex], scaleMode: ScaleMode.ScaleToFit, alphaBlend: true, imageAspect: 1.283f);
		
		if (GUI.Button(new Rect((screenWidth / 2) - (screenHeight * 0.15f), screenHeight * 0.7f, screenHeight * 0.3f, screenHeight * 0.3f), string.Empty, GUIStyle.none)) {
			// Advances and wraps to the first image after the last one.
			instructionIndex++;
			if (instructionIndex >= instructionTexs.Length) {
				instructionIndex = 0;
			}
		}
		if (GUI.Button(new Rect(screenHeight * 0.05f, screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "BackButton")) {
			state = MenuState.MainMenu;
			audio.PlayOneShot(buttonSound);
		}
	}
	
	#endregion ========== STATE DEPENDENT GUI METHODS ==========
	
	#region ========== FUNCTIONS ==========
	
	/// <summary>
	/// Turns the turntable +90 degrees and moves to the next index, wrapping 3 to 0. The target is
	/// computed before the turn, the rotation slerps toward it for one second and then snaps
	/// exactly, and only then is the new model's win animation started and the spinning guard
	/// cleared.
	/// </summary>
	public virtual IEnumerator SpinLeft () {
		if (spinning)
			yield break;
		
		spinning = true;
		
		selectedCharacterIndex++;
		if (selectedCharacterIndex > 3) {
			selectedCharacterIndex = 0;
		}
		
		var target = Quaternion.Euler(characterTurntable.eulerAngles + new Vector3(0, 90, 0));
		var startTime = Time.time;
		while (Time.time - startTime < 1) {
			yield return null;
			characterTurntable.rotation = Quaternion.Slerp(characterTurntable.rotation, target, Time.deltaTime * 6);
		}
		characterTurntable.rotation = target;
		
		if (characterModels[selectedCharacterIndex].animation)
			characterModels[selectedCharacterIndex].animation.Play("Win_Anim", PlayMode.StopAll);
		
		spinning = false;
		
	}
	
	/// <summary>
	/// Mirror of SpinLeft: -90 degrees and the previous index, wrapping 0 to 3.
	/// </summary>
	public virtual IEnumerator SpinRight () {
		if (spinning)
			yield break;
		
		spinning = true;
		
		selectedCharacterIndex--;
		if (selectedCharacterIndex < 0) {
			selectedCharacterIndex = 3;
		}
		
		var target = Quaternion.Euler(characterTurntable.eulerAngles - new Vector3(0, 90, 0));
		var startTime = Time.time;
		while (Time.time - startTime < 1) {
			yield return null;
			characterTurntable.rotation = Quaternion.Slerp(characterTurntable.rotation, target, Time.deltaTime * 6);
		}
		characterTurntable.rotation = target;
		
		if (characterModels[selectedCharacterIndex].animation)
			characterModels[selectedCharacterIndex].animation.Play("Win_Anim", PlayMode.StopAll);
		spinning = false;
	}
	
	/// <summary>
	/// Opens the map centred on level marker i, counted from 1, and starts the map music; its z is
	/// not clamped here, but the next map frame clamps it.
	/// </summary>
	public virtual void GoToMap (int i) {
		canSwipe = true;
		showIcons = true;
		state = MenuState.SinglePlayerMap;
		// i of 0 or below, or above the marker count, is outside the array range.
		var temp = levelButtons[i - 1].transform.position.z;
		transform.position = new Vector3(transform.position.x, transform.position.y, temp);
		music.clip = mapMusic;
		music.Play();
		
		lastClick = Time.time;
	}
	
	/// <summary>
	/// Moves the view to the top end of the map's clamp range and starts the map music.
	/// </summary>
	public virtual void MoveToMap () {
		canSwipe = false;
		showIcons = false;
		var newZ = mapTop.position.z - 2.75f;
		transform.position = new Vector3(transform.position.x, transform.position.y, newZ);
		canSwipe = true;
		showIcons = true;
		music.clip = mapMusic;
		music.Play();
	}
	
	/// <summary>
	/// Returns the view to z = 0 for the title screen and clears any remaining map scroll speed, so
	/// the map does not drift when reopened.
	/// </summary>
	public virtual void MoveToSky () {
		canSwipe = false;
		showIcons = false;
		inertia = 0;
		var newZ = 0;
		transform.position = new Vector3(transform.position.x, transform.position.y, newZ);
		showIcons = true;
		music.clip = titleMusic;
		music.Play();
	}
	
	/// <summary>
	/// Marks the character usable for this session; the sound plays only when the saved flag is not
	/// yet 1, so later launches unlock silently.
	/// </summary>
	public virtual void UnlockArnie () {
		arnieUnlocked = true;
		if (PlayerPrefs.GetInt("ArnieUnlocked") != 1) {
			audio.PlayOneShot(characterUnlockSound);
		}
		PlayerPrefs.SetInt("ArnieUnlocked", 1);
	}
	
	public virtual void UnlockOlof () {
		olofUnlocked = true;
		if (PlayerPrefs.GetInt("OlofUnlocked") != 1) {
			audio.PlayOneShot(characterUnlockSound);
		}
		PlayerPrefs.SetInt("OlofUnlocked", 1);
	}
	
	public virtual void UnlockGertie () {
		gertieUnlocked = true;
		if (PlayerPrefs.GetInt("GertieUnlocked") != 1) {
			audio.PlayOneShot(characterUnlockSound);
		}
		PlayerPrefs.SetInt("GertieUnlocked", 1);
	}
	
	/// <summary>
	/// Called with scene name, display title and a carrot flag ("1" means the carrot is shown as
	/// collected); ignored unless the map is showing, so taps cannot open the dialog over other
	/// screens.
	/// </summary>
	public virtual void ShowLevel (string[] data) {
		if (state != MenuState.SinglePlayerMap)
			return;
		
		levelToLoad = data[0];
		
		// A recording is looked up as "<scene name>.txt" in persistentDataPath.
		ghostRecodingExists = System.IO.File.Exists(Application.persistentDataPath + "/" + levelToLoad + ".txt");
		stars = PlayerPrefs.GetInt(levelToLoad + "Unlocked");
		levelTitle = data[1];
		bestTime = PlayerPrefs.GetFloat(levelToLoad + "BestTime");
		bestScore = PlayerPrefs.GetInt(levelToLoad + "BestScore");
		
		if (data[2] == "1") {
			hasGoldenCarrot = true;
		}
		else {
			hasGoldenCarrot = false;
		}
		
		state = MenuState.LevelDetails;
		audio.PlayOneShot(buttonSound);
		
		lastClick = Time.time;
	}
	
	/// <summary>
	/// Reaching 10 gold medals unlocks the character at index 3; later calls repeat the unlock
	/// without its sound.
	/// </summary>
	public virtual void AddGoldMedal () {
		goldMedals++;
		
		if (goldMedals >= 10)
			UnlockGertie();
	}
	
	public virtual void AddSilverMedal () {
		silverMedals++;
	}
	
	public virtual void AddBronzeMedal () {
		bronzeMedals++;
	}
	
	/// <summary>
	/// After authentication, requests the achievement list, which arrives in AchievementsLoaded,
	/// and the leaderboard titles.
	/// </summary>
	public virtual void PlayerAuthenticated() {
		GameCenterBinding.getAchievements();
		GameCenterBinding.loadLeaderboardTitles();
	}
	
	public virtual void PlayerFailedToAuthenticate(string error) {}
	public virtual void PlayerLoggedOut() {}
	
	public virtual void PlayerDataLoaded(List<GameCenterPlayer> players) {}
	public virtual void LoadPlayerDataFailed(string error) {}
	
	public virtual void ProfilePhotoLoaded(string path) {}
	public virtual void ProfilePhotoFailed(string error) {}
	
	public virtual void CategoriesLoaded(List<GameCenterLeaderboard> leaderboards) {}
	public virtual void LoadCategoryTitlesFailed(string error) {}
	
	public virtual void ScoresLoaded(List<GameCenterScore> scores) {}
	public virtual void RetrieveScoresFailed(string error) {}
	
	public virtual void RetrieveScoresForPlayerIdFailed(string error) {}
	public virtual void ScoresForPlayerIdLoaded(List<GameCenterScore> scores) {}
	
	public virtual void ReportScoreFinished(string category) {}
	public virtual void ReportScoreFailed(string error) {}
	
	public virtual void AchievementMetadataLoaded(List<GameCenterAchievementMetadata> achievementMetadata) {}
	public virtual void RetrieveAchievementMetadataFailed(string error) {}
	
	public virtual void ResetAchievementsFinished() {}
	public virtual void ResetAchievementsFailed(string error) {}
	
	/// <summary>
	/// Copies the progress of each known achievement identifier into its field; identifiers not
	/// listed are ignored.
	/// </summary>
	public virtual void AchievementsLoaded(List<GameCenterAchievement> achievements) {
		achievementsLoaded = true;
		for (int i = 0; i < achievements.Count; i++) {
			var str = achievements[i].identifier;
			if (str == "1000coinstotal") {
				if (achievements[i].completed) 
					achievement1000coinstotal = 100;
				else
					achievement1000coinstotal = achievements[i].percentComplete;
			}
			else if (str == "200coinstotal") {
				if (achievements[i].completed) 
					achievement200coinstotal = 100;
				else
					achievement200coinstotal = achievements[i].percentComplete;
			}
			else if (str == "5goldcarrots") {
				if (achievements[i].completed) 
					achievement5goldcarrots = 100;
				else
					achievement5goldcarrots = achievements[i].percentComplete;
			}
			else if (str == "15goldcarrots") {
				if (achievements[i].completed) 
					achievement15goldcarrots = 100;
				else
					achievement15goldcarrots = achievements[i].percentComplete;
			}
			else if (str == "20goldcarrots") {
				if (achievements[i].completed) 
					achievement20goldcarrots = 100;
				else
					achievement20goldcarrots = achievements[i].percentComplete;
			}
			else if (str == "win10goldmedals") {
				if (achievements[i].completed) 
					achievementwin10goldmedals = 100;
				else
					achievementwin10goldmedals = achievements[i].percentComplete;
			}
			else if (str == "win15goldmedals") {
				if (achievements[i].completed) 
					achievementwin15goldmedals = 100;
				else
					achievementwin15goldmedals = achievements[i].percentComplete;
			}
			else if (str == "win20goldmedals") {
				if (achievements[i].completed) 
					achievementwin20goldmedals = 100;
				else
					achievementwin20goldmedals = achievements[i].percentComplete;
			}
			else if (str == "win15silvermedals") {
				if (achievements[i].completed) 
					achievementwin15silvermedals = 100;
				else
					achievementwin15silvermedals = achievements[i].percentComplete;
			}
			else if (str == "win15bronzemedals") {
				if (achievements[i].completed) 
					achievementwin15bronzemedals = 100;
				else
					achievementwin15bronzemedals = achievements[i].percentComplete;
			}
		}
	}
	/// <summary>
	/// Requests the achievement list again immediately after a failure.
	/// </summary>
	public virtual void LoadAchievementsFailed(string error) {
		GameCenterBinding.getAchievements();
	}
	
	public virtual void ReportAchievementFinished(string identifier) {}
	public virtual void ReportAchievementFailed(string error) {}
	
	public virtual void LocalPlayerDidSelectChallengeEvent(GameCenterChallenge challenge) {}
	public virtual void LocalPlayerDidCompleteChallengeEvent(GameCenterChallenge challenge) {}
	public virtual void RemotePlayerDidCompleteChallengeEvent(GameCenterChallenge challenge) {}
	
	/// <summary>
	/// Handles an alert button label. "Delete" wipes prefs and reloads after one frame; a "Use ..."
	/// label selects and saves that character.
	/// </summary>
	public virtual IEnumerator AlertButtonClicked (string s) {
		Debug.Log("alertButtonClicked " + s);
		if (s == "Delete") {
			PlayerPrefs.DeleteAll();
			yield return null;
			Application.LoadLevel(Application.loadedLevel);
			yield break;
		}
		
		if (s == "Use Arnie") {
			selectedCharacterIndex = 1;
			PlayerPrefs.SetInt("CharacterSelected", selectedCharacterIndex);
		}
		else if (s == "Use Olof") {
			selectedCharacterIndex = 2;
			PlayerPrefs.SetInt("CharacterSelected", selectedCharacterIndex);
		}
		else if (s == "Use Gertie") {
			selectedCharacterIndex = 3;
			PlayerPrefs.SetInt("CharacterSelected", selectedCharacterIndex);
		}
		
		// For index 1 to 3 the turntable yaw is set to index times 90 degrees.
		if (selectedCharacterIndex == 1) {
			characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 90, characterTurntable.eulerAngles.z);
		}
		else if (selectedCharacterIndex == 2) {
			characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 180, characterTurntable.eulerAngles.z);
		}
		else if (selectedCharacterIndex == 3) {
			characterTurntable.eulerAngles = new Vector3(characterTurntable.eulerAngles.x, 270, characterTurntable.eulerAngles.z);
		}
	}
	
	#endregion ========== FUNCTIONS ==========
}
