// The host's part (not Unity API): what the Unity player would do around the game's scripts. It holds the level
// list and the level builder, runs frames, feeds keys, axes, touches and clicks, sets the screen size, the
// platform and the data folder, sends the physics engine's messages, reads what was drawn, played and logged,
// keeps prefabs out of the scene, and resets everything between tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static List<string> Levels { get; } = new List<string> ();
		public static Action<string> LevelBuilder { get; set; }
		public static bool QuitRequested { get; internal set; }
		public static IReadOnlyList<GUIDraw> Drawn => GUI.drawn;
		public static IReadOnlyList<string> Logs => Debug.logs;
		public static IReadOnlyList<string> Errors => Debug.errors;

		public static void Reset ()
		{
			foreach (GameObject go in Engine.scene.ToArray ())
				Engine.Leave (go);
			Engine.pendingAwake.Clear ();
			Engine.pendingStart.Clear ();
			Engine.coroutines.Clear ();
			Engine.invokes.Clear ();
			Engine.pendingDestroy.Clear ();
			Engine.pendingLevel = null;
			Levels.Clear ();
			LevelBuilder = null;
			QuitRequested = false;
			PlayerPrefs.DeleteAll ();
			Debug.logs.Clear ();
			Debug.errors.Clear ();
			GUI.drawn.Clear ();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = Time.fixedAccumulator = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Input.queuedDown.Clear ();
			Input.held.Clear ();
			Input.down.Clear ();
			Input.axes.Clear ();
			Input.queuedTouches = Input.touches = new Touch[0];
			Input.queuedClick = null;
			Input.mouseUp = false;
			Screen.width = 1024;
			Screen.height = 768;
			Application.platform = RuntimePlatform.Android;
			Application.loadedLevel = 0;
			Random.generator = new System.Random (0);
		}

		public static void SetScreen (int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void SetPlatform (RuntimePlatform platform) => Application.platform = platform;
		public static void SetPersistentDataPath (string folder) => Application.persistentDataPath = folder;

		// Loads a level now, as the player does at its start (level 0) or after Application.LoadLevel.
		public static void Load (int level) => Engine.LoadNow (level);

		public static void Frame (int count = 1)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Engine.Frame ();
		}

		public static void Run (float seconds) => Frame ((int)Math.Ceiling (seconds / Time.frameLength - 1e-3));

		// A prefab: kept out of the scene, it gets no messages and Find doesn't see it.
		public static GameObject Prefab (GameObject go)
		{
			Engine.Leave (go);
			return go;
		}

		public static void Press (KeyCode key) => Input.queuedDown.Add (key);

		public static void Hold (KeyCode key)
		{
			Input.queuedDown.Add (key);
			Input.held.Add (key);
		}

		public static void Release (KeyCode key) => Input.held.Remove (key);
		public static void SetAxis (string axisName, float value) => Input.axes[axisName] = value;
		public static void Touch (params Touch[] touches) => Input.queuedTouches = touches;

		// A click in the next frame at a screen point, in GUI coordinates (top-left origin).
		public static void Click (float x, float y) => Input.queuedClick = new Vector2 (x, y);

		// A click in the next frame on the middle of the visible part of the last thing drawn with that style.
		public static bool Click (string style)
		{
			GUIDraw d = ((List<GUIDraw>)GUI.drawn).FindLast (g => g.style == style && g.clip.width > 0 && g.clip.height > 0);
			if (d != null)
				Click (d.clip.x + d.clip.width / 2, d.clip.y + d.clip.height / 2);
			return d != null;
		}

		public static GUIDraw Find (string style) => ((List<GUIDraw>)GUI.drawn).FindLast (g => g.style == style);

		// A message from the physics engine (OnTriggerEnter, OnTriggerStay, ...), to every behaviour of the target.
		public static void Send (GameObject target, string message, Collider other)
		{
			foreach (Component c in target.components.ToArray ())
				if (c is MonoBehaviour b && !b.destroyed)
					Engine.Call (b, message, other);
		}

		// A collision message (OnCollisionEnter, OnCollisionStay, OnCollisionExit) with the other collider.
		public static void Collide (GameObject target, string message, Collider other)
		{
			foreach (Component c in target.components.ToArray ())
				if (c is MonoBehaviour b && !b.destroyed)
					Engine.Call (b, message, new Collision (other));
		}

		public static IReadOnlyList<AudioClip> Played (AudioSource source) => source.played;
		public static IReadOnlyList<string> Played (Animation animation) => animation.played;
		public static void SetClipLength (Animation animation, string clip, float length) => animation[clip].length = length;
	}
}
