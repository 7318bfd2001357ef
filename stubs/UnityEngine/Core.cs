// Stand-in for Unity 4's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform)
// with the engine's frame loop, messages, coroutines, Destroy and Instantiate: written from what the game's
// scripts call, not from Unity's sources. It holds no game logic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool IsNull (Object o) => ReferenceEquals (o, null) || o.destroyed;
		public static implicit operator bool (Object o) => !IsNull (o);
		public static bool operator == (Object a, Object b) => IsNull (a) || IsNull (b) ? IsNull (a) && IsNull (b) : ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object o) => o is Object other ? this == other : o == null && IsNull (this);
		public override int GetHashCode () => base.GetHashCode ();
		public override string ToString () => name;

		public static void Destroy (Object obj, float t = 0) => Engine.Destroy (obj, t);
		public static Object Instantiate (Object original) => Engine.Instantiate (original, null, null);
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate (original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool inScene;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name) : this (name, true)
		{
		}

		internal GameObject (string name, bool join)
		{
			this.name = name;
			Attach (new Transform ());
			if (join)
				Engine.Join (this);
		}

		public Transform transform => (Transform)components[0];
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public Collider collider => GetComponent<Collider> ();
		public Renderer renderer => GetComponent<Renderer> ();
		public AudioSource audio => GetComponent<AudioSource> ();
		public Animation animation => GetComponent<Animation> ();
		public Camera camera => GetComponent<Camera> ();

		internal Component Attach (Component c)
		{
			c.go = this;
			components.Add (c);
			if (inScene && c is MonoBehaviour b)
				Engine.pendingAwake.Add (b);
			return c;
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof(T));
		public Component AddComponent (Type type) => Attach ((Component)Activator.CreateInstance (type));
		public T GetComponent<T> () where T : Component => (T)GetComponent (typeof(T));
		public Component GetComponent (Type type) => components.Find (c => type.IsInstanceOfType (c) && !c.destroyed);
		public bool CompareTag (string t) => tag == t;
		public void SendMessage (string methodName) => Engine.SendMessage (this, methodName, null);
		public void SendMessage (string methodName, object value) => Engine.SendMessage (this, methodName, value);

		/// <summary>
		/// Matches the whole name only, while Unity also accepts a path with '/' separators.
		/// </summary>
		public static GameObject Find (string name) => Engine.scene.Find (g => g.name == name);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) => Engine.scene.Find (g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.scene.FindAll (g => g.tag == tag).ToArray ();
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public Rigidbody rigidbody => go.rigidbody;
		public Collider collider => go.collider;
		public Renderer renderer => go.renderer;
		public AudioSource audio => go.audio;
		public Animation animation => go.animation;
		public Camera camera => go.camera;

		public T GetComponent<T> () where T : Component => go.GetComponent<T> ();
		public Component GetComponent (Type type) => go.GetComponent (type);
		public bool CompareTag (string t) => go.CompareTag (t);
		public void SendMessage (string methodName) => go.SendMessage (methodName);
		public void SendMessage (string methodName, object value) => go.SendMessage (methodName, value);

		// After Instantiate's field copy: state that must not be shared with the original.
		internal virtual void AfterClone ()
		{
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled only flips this flag, which Behaviours reads to skip Update and OnGUI;
		/// no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object wait;
		internal float resumeAt;
		internal int startFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine (IEnumerator routine) => Engine.StartCoroutine (this, routine, null);
		public Coroutine StartCoroutine_Auto (IEnumerator routine) => Engine.StartCoroutine (this, routine, null);
		public Coroutine StartCoroutine (string methodName) => Engine.StartCoroutine (this, methodName, null);
		public Coroutine StartCoroutine (string methodName, object value) => Engine.StartCoroutine (this, methodName, value);
		public void StopCoroutine (string methodName) => Engine.coroutines.ForEach (c => c.done |= c.owner == this && c.methodName == methodName);
		public void StopAllCoroutines () => Engine.coroutines.ForEach (c => c.done |= c.owner == this);
		public void Invoke (string methodName, float time) => Engine.invokes.Add ((this, methodName, Time.time + time));

		internal override void AfterClone ()
		{
			awoken = false;
			started = false;
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform> ();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value);
		}

		public Quaternion rotation {
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler (value); }
		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale);
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation (Vector3.up, value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild (int index) => children[index];
		internal List<Transform> Children => children;

		public Transform parent {
			get => parentTransform;
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = p;
				rotation = r;
				localScale = value == null ? s : Divide (s, value.lossyScale);
			}
		}

		static Vector3 Divide (Vector3 a, Vector3 b) => new Vector3 (b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale (localScale, p);
			return parentTransform == null ? inParent : parentTransform.TransformPoint (inParent);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint (p);
			return Divide (Quaternion.Inverse (localRotation) * (inParent - localPosition), localScale);
		}

		public void Rotate (Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler (eulerAngles);
		public void Translate (Vector3 translation) => position += rotation * translation;

		public void DetachChildren ()
		{
			foreach (Transform child in children.ToArray ())
				child.parent = null;
		}

		internal override void AfterClone ()
		{
			parentTransform = null;
			children = new List<Transform> ();
		}

		internal void SetParentKeepLocal (Transform p)
		{
			parentTransform = p;
			p.children.Add (this);
		}
	}

	// The engine's own state and loop, driven one frame at a time by the host (see Host).
	static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour> ();
		internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static List<(Object obj, float due)> pendingDestroy = new List<(Object, float)> ();
		internal static int? pendingLevel;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		internal static void Join (GameObject go)
		{
			go.inScene = true;
			scene.Add (go);
			foreach (Component c in go.components)
				if (c is MonoBehaviour b)
					pendingAwake.Add (b);
		}

		internal static void Leave (GameObject go)
		{
			go.inScene = false;
			scene.Remove (go);
			pendingAwake.RemoveAll (b => b.go == go);
			foreach (Transform child in go.transform.Children)
				Leave (child.gameObject);
		}

		internal static void FlushAwake ()
		{
			while (pendingAwake.Count > 0) {
				MonoBehaviour[] batch = pendingAwake.ToArray ();
				pendingAwake.Clear ();
				foreach (MonoBehaviour b in batch) {
					if (b.destroyed || !b.go.inScene || b.awoken)
						continue;
					b.awoken = true;
					Call (b, "Awake", null);
					pendingStart.Add (b);
				}
			}
		}

		static MethodInfo Find (Type type, string name)
		{
			if (methods.TryGetValue ((type, name), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters ().Length <= 1)
						found = m;
			return methods[(type, name)] = found;
		}

		// Calls a message on one behaviour, as Unity does; returns whether it has such a method.
		internal static bool Call (MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Find (b.GetType (), name);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters ();
			object[] args = null;
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				if (arg == null ? pt.IsValueType : !pt.IsInstanceOfType (arg)) {
					Debug.LogError ($"Failed to call function {name} of class {b.GetType ().Name}: the argument {(arg == null ? "null" : arg.GetType ().Name)} is not {pt.Name}");
					return true;
				}
				args = new[] { arg };
			}
			try {
				if (m.Invoke (b, args) is IEnumerator routine)
					StartCoroutine (b, routine, null);
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException);
			}
			return true;
		}

		internal static void SendMessage (GameObject go, string name, object arg)
		{
			bool received = false;
			if (go.inScene)
				foreach (Component c in go.components.ToArray ())
					if (c is MonoBehaviour b && !b.destroyed)
						received |= Call (b, name, arg);
			if (!received)
				Debug.LogError ($"SendMessage {name} has no receiver!");
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName, startFrame = Time.frameCount };
			coroutines.Add (c);
			Step (c);
			return c;
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, string methodName, object arg)
		{
			MethodInfo m = Find (owner.GetType (), methodName);
			if (m == null || m.ReturnType != typeof(IEnumerator)) {
				Debug.LogError ($"Coroutine '{methodName}' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters ().Length == 1 ? new[] { arg } : null;
			return StartCoroutine (owner, (IEnumerator)m.Invoke (owner, args), methodName);
		}

		static void Step (Coroutine c)
		{
			try {
				if (!c.routine.MoveNext ()) {
					c.done = true;
					return;
				}
				c.wait = c.routine.Current;
				if (c.wait is WaitForSeconds w)
					c.resumeAt = Time.time + w.seconds;
			} catch (Exception e) {
				Debug.LogError (e);
				c.done = true;
			}
		}

		static bool Ready (Coroutine c) => c.wait switch {
			WaitForSeconds _ => Time.time >= c.resumeAt,
			Coroutine other => other.done,
			_ => true
		};

		static IEnumerable<MonoBehaviour> Behaviours ()
		{
			foreach (GameObject go in scene.ToArray ())
				foreach (Component c in go.components.ToArray ())
					if (c is MonoBehaviour b && b.started && b.enabled && !b.destroyed && go.inScene)
						yield return b;
		}

		static void Broadcast (string message)
		{
			foreach (MonoBehaviour b in Behaviours ())
				if (!b.destroyed)
					Call (b, message, null);
		}

		internal static void Frame ()
		{
			Time.Advance ();
			Input.BeginFrame ();
			FlushAwake ();
			MonoBehaviour[] starting = pendingStart.ToArray ();
			pendingStart.Clear ();
			foreach (MonoBehaviour b in starting)
				if (!b.destroyed) {
					b.started = true;
					Call (b, "Start", null);
				}
			// With the fixed 0.02 s frame and timeScale 1, exactly one FixedUpdate runs each
			// frame, and at timeScale 0.5 one runs every other frame; in Unity the count follows
			// the real frame time instead.
			for (Time.fixedAccumulator += Time.deltaTime; Time.fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0; Time.fixedAccumulator -= Time.fixedDeltaTime)
				Broadcast ("FixedUpdate");
			Broadcast ("Update");
			foreach (Coroutine c in coroutines.ToArray ())
				if (!c.done && c.startFrame != Time.frameCount && Ready (c))
					Step (c);
			coroutines.RemoveAll (c => c.done || c.owner.destroyed);
			foreach (var due in invokes.FindAll (i => i.due <= Time.time)) {
				invokes.Remove (due);
				if (!due.owner.destroyed && !Call (due.owner, due.method, null))
					Debug.LogError ($"Trying to Invoke method: {due.owner.GetType ().Name}.{due.method} couldn't be called.");
			}
			Broadcast ("LateUpdate");
			GUI.BeginFrame ();
			// OnGUI runs once per frame for each started, enabled behaviour, while Unity calls it
			// once per GUI event, at least a layout and a repaint pass each frame.
			foreach (MonoBehaviour b in Behaviours ()) {
				GUI.BeginCall ();
				Call (b, "OnGUI", null);
			}
			foreach (var d in pendingDestroy.FindAll (d => d.due <= Time.time)) {
				pendingDestroy.Remove (d);
				DestroyNow (d.obj);
			}
			if (pendingLevel is int level) {
				pendingLevel = null;
				LoadNow (level);
			}
			Input.EndFrame ();
		}

		/// <summary>
		/// Every root object is destroyed with its children, and this stub has no counterpart of
		/// Unity's DontDestroyOnLoad to keep one across the load.
		/// </summary>
		internal static void LoadNow (int level)
		{
			foreach (GameObject go in scene.ToArray ())
				if (go.transform.parent == null)
					DestroyNow (go);
			pendingDestroy.Clear ();
			pendingStart.Clear ();
			invokes.Clear ();
			Application.loadedLevel = level;
			Time.timeSinceLevelLoad = 0;
			Host.LevelBuilder?.Invoke (Application.loadedLevelName);
			FlushAwake ();
		}

		internal static void Destroy (Object obj, float t)
		{
			if (obj)
				pendingDestroy.Add ((obj, Time.time + t));
		}

		static void DestroyNow (Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.Children.ToArray ())
					DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ())
					if (!(c is Transform))
						DestroyNow (c);
				go.transform.parent?.Children.Remove (go.transform);
				go.transform.destroyed = true;
				go.destroyed = true;
				Leave (go);
			} else if (obj is Component c && !(c is Transform)) {
				// A behaviour that has woken gets OnDisable only, while Unity follows it with
				// OnDestroy, which this stub never sends.
				if (c is MonoBehaviour b && b.awoken && !b.destroyed) {
					Call (b, "OnDisable", null);
					coroutines.ForEach (r => r.done |= r.owner == b);
					invokes.RemoveAll (i => i.owner == b);
				}
				c.destroyed = true;
				c.go.components.Remove (c);
			} else
				obj.destroyed = true;
		}

		internal static Object Instantiate (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object> ();
			GameObject copy = Clone (source, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component c)
					Remap (c, map);
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			JoinTree (copy);
			FlushAwake ();
			return map[original];
		}

		static void JoinTree (GameObject go)
		{
			Join (go);
			foreach (Transform child in go.transform.Children)
				JoinTree (child.gameObject);
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject Clone (GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (source.name, false) { tag = source.tag, layer = source.layer };
			copy.components.Clear ();
			map[source] = copy;
			foreach (Component c in source.components) {
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// and the copy shares reference fields such as lists with the original; Unity's
				// Instantiate copies only serialized fields and gives serialized lists their own
				// copies.
				var cc = (Component)memberwiseClone.Invoke (c, null);
				cc.AfterClone ();
				cc.go = copy;
				copy.components.Add (cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.Children)
				Clone (child.gameObject, map).transform.SetParentKeepLocal (copy.transform);
			return copy;
		}

		// References that pointed inside the original now point at the copy's counterparts; arrays are copied.
		static void Remap (Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType (); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue (c);
					if (v is Object o && map.TryGetValue (o, out Object mapped))
						f.SetValue (c, mapped);
					else if (v is Array a) {
						var arr = (Array)a.Clone ();
						for (int i = 0; i < arr.Length; i++)
							if (arr.GetValue (i) is Object e && map.TryGetValue (e, out Object me))
								arr.SetValue (me, i);
						f.SetValue (c, arr);
					}
				}
		}
	}
}
