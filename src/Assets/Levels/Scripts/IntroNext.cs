/*
 * Plays a timed intro: the scene fades in from black, three thunderclaps each pair a sound with a
 * brief white flash, then the screen fades to black and the next intro scene loads. The Start
 * coroutine drives the timeline by setting flags, OnGUI draws the full-screen boxes those flags
 * select, and Update loads the next scene once the final flag is set. Pressing any key shows a
 * Back button that leaves for the Menu scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class IntroNext : MonoBehaviour
{
	public GUISkin guiSkin;
	public Transform cam;
	public AudioClip thunderSound;
	private bool showBack;
	private bool sceneFadeIn;
	private bool sceneFadeInWhite;
	private bool sceneFadeOut;
	private bool sceneFadeOutWhite;
	private float fadeStart;
	private float endStartTime;
	private bool showNext;
	private int screenWidth;
	private int screenHeight;

	public virtual void Awake ()
	{
		// WaitForSeconds runs on scaled time, so a time scale left at 0 would stall the whole
		// timeline.
		Time.timeScale = 1.0F;

		useGUILayout = false;

		// For Retina...
		if (Screen.width == 2048) {
			screenWidth = 1024;
			screenHeight = 768;
		} else {
			screenWidth = Screen.width;
			screenHeight = Screen.height;
		}
	}

	public virtual IEnumerator Start ()
	{
		yield return new WaitForSeconds (2);
		// Each flash shows the white box for 0.1 s, then switches from the out flag to the in flag
		// together with the thunder sound.
		sceneFadeOutWhite = true;
		yield return new WaitForSeconds (0.1f);
		audio.PlayOneShot (thunderSound);
		sceneFadeInWhite = true;
		sceneFadeOutWhite = false;
		yield return new WaitForSeconds (0.1f);

		yield return new WaitForSeconds (0.3f);
		sceneFadeOutWhite = true;
		yield return new WaitForSeconds (0.1f);
		audio.PlayOneShot (thunderSound);
		sceneFadeInWhite = true;
		sceneFadeOutWhite = false;
		yield return new WaitForSeconds (0.1f);

		yield return new WaitForSeconds (1);
		sceneFadeOutWhite = true;
		yield return new WaitForSeconds (0.1f);
		audio.PlayOneShot (thunderSound);
		sceneFadeInWhite = true;
		sceneFadeOutWhite = false;
		yield return new WaitForSeconds (0.1f);

		yield return new WaitForSeconds (1);
		// Fade timing starts here: 0.5 s later the black box has alpha 0.5, and after 1 s it is
		// opaque just as showNext is set.
		fadeStart = Time.time;
		sceneFadeInWhite = false;
		sceneFadeOutWhite = false;

		sceneFadeOut = true;

		yield return new WaitForSeconds (1);

		showNext = true;
	}

	public virtual void Update ()
	{
		// The Back button stays visible from the first key press until it is clicked.
		if (Input.anyKeyDown)
			showBack = true;

		if (showNext)
			Application.LoadLevel ("IntroScene_Washup");
	}

	public virtual void OnGUI ()
	{
		GUI.skin = guiSkin;

		// For retina...
		if (Screen.width == 2048) {
			Vector3 scale = new Vector3 ();
			// Integer division: 2048 / 1024 gives a scale of 2, and a height of 1536 / 768 also
			// gives 2.
			scale.x = (Screen.width / screenWidth);
			scale.y = (Screen.height / screenHeight);
			scale.z = 1;
			GUI.matrix = Matrix4x4.TRS (new Vector3 (0, 0, 0), Quaternion.identity, scale);
		}

		///// Fade in
		if (Time.timeSinceLevelLoad < 1.0F) {
			float levelFade = 1.0F - Time.timeSinceLevelLoad;
			Color guiColor = GUI.color;
			guiColor.a = levelFade;
			GUI.color = guiColor;
			GUI.Box (new Rect (-5, -5, screenWidth + 10, screenHeight + 10), string.Empty, "Black");
		}
		// Alpha goes back to 1 so later boxes and the button are not drawn with leftover
		// transparency.
		Color beginColor = GUI.color;
		beginColor.a = 1;
		GUI.color = beginColor;


		///// Fade out
		if (sceneFadeOut) {
			// Check if we're in a fading mode
			float fadeTime = Time.time - fadeStart;
			Color guiColor = GUI.color;
			guiColor.a = fadeTime;
			GUI.color = guiColor;
			GUI.Box (new Rect (0, 0, screenWidth, screenHeight), string.Empty, "Black");

			// Make sure a new background isn't invoked with lag
			Color guiColor2 = GUI.color;
			guiColor2.a = 1;
			GUI.color = guiColor2;
		}
		if (sceneFadeOutWhite) {
			// Check if we're in a fading mode
			float fadeTime = Time.time - fadeStart;
			Color guiColor = GUI.color;
			guiColor.a = fadeTime;
			GUI.color = guiColor;
			GUI.Box (new Rect (0, 0, screenWidth, screenHeight), string.Empty, "White");

			// Make sure a new background isn't invoked with lag
			Color guiColor2 = GUI.color;
			guiColor2.a = 1;
			GUI.color = guiColor2;
		}


		///// Fade in
		if (sceneFadeIn) {
			// Check if we're in a fading mode
			float fadeTime = 1 - (Time.time - fadeStart);
			Color guiColor = GUI.color;
			guiColor.a = fadeTime;
			GUI.color = guiColor;
			GUI.Box (new Rect (-5, -5, screenWidth + 10, screenHeight + 10), string.Empty, "Black");

			// Make sure a new background isn't invoked with lag
			Color guiColor2 = GUI.color;
			guiColor2.a = 1;
			GUI.color = guiColor2;
		}
		if (sceneFadeInWhite) {
			// Check if we're in a fading mode
			float fadeTime = 1 - (Time.time - fadeStart);
			Color guiColor = GUI.color;
			guiColor.a = fadeTime;
			GUI.color = guiColor;
			GUI.Box (new Rect (-5, -5, screenWidth + 10, screenHeight + 10), string.Empty, "White");

			// Make sure a new background isn't invoked with lag
			Color guiColor2 = GUI.color;
			guiColor2.a = 1;
			GUI.color = guiColor2;
		}

		if (showBack) {
			// The button is a square 0.207 of the screen height, with a gap of 0.05 height to the
			// right and below. At 1024x768 it is about 159 pixels wide at (826.6, 570.6).
			if (GUI.Button (new Rect (screenWidth - screenHeight * 0.257f, screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), string.Empty, "Back")) {
				showBack = false;
				// Records 15 under the GoToMap key before switching to Menu.
				PlayerPrefs.SetInt ("GoToMap", 15);
				Application.LoadLevel ("Menu");
			}
		}
	}
}
