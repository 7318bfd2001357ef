// Stand-in for Unity 4's Time, Input, Screen, Application, PlayerPrefs, Debug and attributes: written from what
// the game's scripts call. The host (see Host) sets the input, the screen, the platform and the level list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Time
	{
		/// <summary>
		/// Every clock moves by a fixed 0.02 s per frame, so realtimeSinceStartup counts frames
		/// instead of wall-clock time as in Unity, and fixedDeltaTime cannot be set here, unlike
		/// Unity's.
		/// </summary>
		internal const float frameLength = 0.02f;
		internal static float fixedAccumulator;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime => frameLength;

		internal static void Advance ()
		{
			frameCount++;
			realtimeSinceStartup += frameLength;
			deltaTime = frameLength * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
	}

	public enum KeyCode
	{
		Space, Escape, LeftArrow, RightArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> queuedDown = new HashSet<KeyCode> (), held = new HashSet<KeyCode> (), down = new HashSet<KeyCode> ();
		internal static Dictionary<string, float> axes = new Dictionary<string, float> ();
		internal static Touch[] queuedTouches = new Touch[0];
		internal static Vector2? queuedClick;
		internal static bool mouseUp;
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static Vector3 mousePosition { get; internal set; }

		public static bool anyKeyDown => down.Count > 0 || mouseUp || Array.Exists (touches, t => t.phase == TouchPhase.Began);
		public static bool anyKey => anyKeyDown || held.Count > 0 || touches.Length > 0;
		public static int touchCount => touches.Length;
		public static Touch GetTouch (int index) => touches[index];
		public static bool GetKeyDown (KeyCode key) => down.Contains (key);
		public static bool GetKeyDown (string name) => Enum.TryParse (name, true, out KeyCode key) && GetKeyDown (key);
		/// <summary>
		/// Only "Jump", read from the Space key, is known here and any other name gives false,
		/// while Unity reads buttons from the project's Input Manager.
		/// </summary>
		public static bool GetButtonDown (string buttonName) => buttonName == "Jump" && GetKeyDown (KeyCode.Space);
		public static bool GetButton (string buttonName) => buttonName == "Jump" && (GetKeyDown (KeyCode.Space) || held.Contains (KeyCode.Space));
		public static bool GetMouseButtonUp (int button) => button == 0 && mouseUp;
		public static float GetAxis (string axisName) => axes.TryGetValue (axisName, out float v) ? v : 0;

		public static void ResetInputAxes ()
		{
			down.Clear ();
			axes.Clear ();
			mouseUp = false;
		}

		internal static void BeginFrame ()
		{
			down = queuedDown;
			queuedDown = new HashSet<KeyCode> ();
			touches = queuedTouches;
			queuedTouches = new Touch[0];
			mouseUp = queuedClick.HasValue;
			if (queuedClick is Vector2 p)
				mousePosition = new Vector3 (p.x, Screen.height - p.y, 0);
			GUI.click = queuedClick;
			queuedClick = null;
		}

		internal static void EndFrame ()
		{
			down.Clear ();
			mouseUp = false;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName => loadedLevel < Host.Levels.Count ? Host.Levels[loadedLevel] : "";
		public static bool isEditor => false;
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "unity-persistent-data");

		public static void LoadLevel (int index)
		{
			if (index >= 0 && index < Host.Levels.Count)
				Engine.pendingLevel = index;
			else
				Debug.LogError ($"Level {index} couldn't be loaded because it has not been added to the build settings.");
		}

		public static void LoadLevel (string name)
		{
			if (Host.Levels.Contains (name))
				Engine.pendingLevel = Host.Levels.IndexOf (name);
			else
				Debug.LogError ($"Level '{name}' couldn't be loaded because it has not been added to the build settings.");
		}

		public static void Quit () => Host.QuitRequested = true;
	}

	/// <summary>
	/// Values live only in this in-memory dictionary and are gone when the process ends, while
	/// Unity writes PlayerPrefs to persistent storage.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object> ();

		static T Get<T> (string key, T defaultValue) => values.TryGetValue (key, out object v) && v is T t ? t : defaultValue;
		public static int GetInt (string key, int defaultValue = 0) => Get (key, defaultValue);
		public static float GetFloat (string key, float defaultValue = 0) => Get (key, defaultValue);
		public static string GetString (string key, string defaultValue = "") => Get (key, defaultValue);
		public static void SetInt (string key, int value) => values[key] = value;
		public static void SetFloat (string key, float value) => values[key] = value;
		public static void SetString (string key, string value) => values[key] = value;
		public static bool HasKey (string key) => values.ContainsKey (key);
		public static void DeleteKey (string key) => values.Remove (key);
		public static void DeleteAll () => values.Clear ();
	}

	public static class Debug
	{
		internal static List<string> logs = new List<string> (), errors = new List<string> ();

		public static void Log (object message)
		{
			logs.Add (message?.ToString ());
			Console.WriteLine (message);
		}

		public static void LogError (object message) => LogError (message, null);

		public static void LogError (object message, Object context)
		{
			errors.Add (message?.ToString ());
			Console.Error.WriteLine ("Error: " + message);
		}

		/// <summary>
		/// Draws nothing, while Unity shows the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end)
		{
		}

		/// <summary>
		/// Does nothing, while Unity pauses the editor.
		/// </summary>
		public static void Break ()
		{
		}
	}
}
