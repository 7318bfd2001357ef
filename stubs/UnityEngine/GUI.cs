// Stand-in for Unity 4's immediate-mode GUI (GUI, GUISkin, GUIStyle, textures): what OnGUI draws is kept for the
// host as the screen, in screen coordinates; a host click makes the first enabled Button under it return true.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode
	{
		ScaleAndCrop, ScaleToFit
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class GUIStyle
	{
		public string name;
		public int fontSize;

		internal GUIStyle (string name) => this.name = name;

		public static GUIStyle none { get; } = new GUIStyle ("none");
		public static implicit operator GUIStyle (string name) => GUI.skin.GetStyle (name);
	}

	public class ScriptableObject : Object
	{
	}

	public class GUISkin : ScriptableObject
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle> ();

		public GUIStyle label => GetStyle ("label");

		public GUIStyle GetStyle (string styleName)
		{
			if (!styles.TryGetValue (styleName, out GUIStyle style))
				styles[styleName] = style = new GUIStyle (styleName);
			return style;
		}
	}

	// One thing that OnGUI drew this frame, for the host to read.
	public sealed class GUIDraw
	{
		public string kind;
		public Rect rect;
		public Rect clip;
		public string text;
		public string style;
		public Texture image;
		public Color color;
		public override string ToString () => $"{kind} {style} \"{text}\" {rect}";
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin ();
		static GUISkin currentSkin = defaultSkin;
		static readonly Stack<(Rect area, Rect clip)> groups = new Stack<(Rect, Rect)> ();
		internal static Vector2? click;
		internal static List<GUIDraw> drawn = new List<GUIDraw> ();
		public static bool enabled { get; set; } = true;
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get => currentSkin; set => currentSkin = value ?? defaultSkin; }

		internal static void BeginFrame () => drawn = new List<GUIDraw> ();

		internal static void BeginCall ()
		{
			enabled = true;
			color = Color.white;
			matrix = Matrix4x4.identity;
			skin = null;
			groups.Clear ();
		}

		static GUIDraw Draw (string kind, Rect rect, string text, GUIStyle style, Texture image = null)
		{
			Vector2 offset = groups.Count > 0 ? new Vector2 (groups.Peek ().area.x, groups.Peek ().area.y) : new Vector2 (0, 0);
			Vector3 a = matrix.MultiplyPoint3x4 (new Vector3 (rect.x + offset.x, rect.y + offset.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4 (new Vector3 (rect.x + offset.x + rect.width, rect.y + offset.y + rect.height, 0));
			Rect screen = new Rect (a.x, a.y, b.x - a.x, b.y - a.y);
			var d = new GUIDraw {
				kind = kind, rect = screen, clip = groups.Count > 0 ? Intersect (screen, groups.Peek ().clip) : screen,
				text = text, style = style?.name, image = image, color = color
			};
			drawn.Add (d);
			return d;
		}

		static Rect Intersect (Rect a, Rect b)
		{
			float x = Mathf.Clamp (a.x, b.x, b.x + b.width), y = Mathf.Clamp (a.y, b.y, b.y + b.height);
			float xMax = Mathf.Clamp (a.x + a.width, b.x, b.x + b.width), yMax = Mathf.Clamp (a.y + a.height, b.y, b.y + b.height);
			return new Rect (x, y, xMax - x, yMax - y);
		}

		public static void Box (Rect position, string text, GUIStyle style) => Draw ("Box", position, text, style);
		public static void Label (Rect position, string text) => Draw ("Label", position, text, skin.label);
		public static void Label (Rect position, string text, GUIStyle style) => Draw ("Label", position, text, style);
		public static void DrawTexture (Rect position, Texture image) => Draw ("Texture", position, null, null, image);

		/// <summary>
		/// scaleMode, alphaBlend and imageAspect are ignored and only the rectangle is recorded,
		/// while Unity uses them when drawing.
		/// </summary>
		public static void DrawTexture (Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) => Draw ("Texture", position, null, null, image);

		/// <summary>
		/// Returns true on the frame of a host click inside its clip and consumes that click, so
		/// later buttons miss it, while Unity returns true on mouse release after a press that
		/// began on the button.
		/// </summary>
		public static bool Button (Rect position, string text, GUIStyle style)
		{
			GUIDraw d = Draw ("Button", position, text, style);
			if (!enabled || !(click is Vector2 p) || !d.clip.Contains (p))
				return false;
			click = null;
			return true;
		}

		public static void BeginGroup (Rect position)
		{
			GUIDraw d = Draw ("Group", position, null, null);
			drawn.Remove (d);
			Rect parent = groups.Count > 0 ? groups.Peek ().area : new Rect ();
			groups.Push ((new Rect (parent.x + position.x, parent.y + position.y, position.width, position.height), d.clip));
		}

		public static void EndGroup () => groups.Pop ();
	}
}
