// Stand-in for Unity 4's audio, animation, particles, renderers, materials, Resources and WWW: they keep their
// state (what played, what is playing, emission, colour) for the host to read; nothing is heard or rendered.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0, StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		internal List<AudioClip> played = new List<AudioClip> ();
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1;
		public float volume { get; set; } = 1;
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			// Unlike Unity, where isPlaying turns false once a non-looping clip ends, here it
			// stays true after Play until Stop is called; each Play with a clip also appends that
			// clip to played.
			isPlaying = clip;
			if (clip)
				played.Add (clip);
		}

		public void Stop () => isPlaying = false;
		public void PlayOneShot (AudioClip clip)
		{
			if (clip)
				played.Add (clip);
		}

		internal override void AfterClone () => played = new List<AudioClip> ();
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public float length { get; internal set; }
	}

	public class Animation : Behaviour
	{
		internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();
		internal List<string> played = new List<string> ();
		List<string> queue = new List<string> ();
		string current;
		float startTime;

		public AnimationState this [string name] {
			get {
				// Unity returns null for a name that has no state; this stub instead creates and
				// keeps a state of zero length, so any name can be played and Play returns true.
				if (!states.TryGetValue (name, out AnimationState state))
					states[name] = state = new AnimationState { name = name };
				return state;
			}
		}

		bool Running ()
		{
			while (current != null && Time.time - startTime >= this[current].length && queue.Count > 0) {
				startTime += this[current].length;
				current = queue[0];
				queue.RemoveAt (0);
			}
			return current != null && Time.time - startTime < this[current].length;
		}

		public bool isPlaying => Running ();
		public bool IsPlaying (string name) => Running () && current == name;
		public bool Play (string animation) => Play (animation, PlayMode.StopSameLayer);

		public bool Play (string animation, PlayMode mode)
		{
			queue.Clear ();
			current = animation;
			startTime = Time.time;
			played.Add (animation);
			return true;
		}

		public void CrossFade (string animation) => Play (animation);
		public void PlayQueued (string animation) => PlayQueued (animation, QueueMode.CompleteOthers);

		public void PlayQueued (string animation, QueueMode mode)
		{
			played.Add (animation);
			if (Running ())
				queue.Add (animation);
			else {
				current = animation;
				startTime = Time.time;
			}
		}

		public void Stop ()
		{
			current = null;
			queue.Clear ();
		}

		internal override void AfterClone ()
		{
			states = new Dictionary<string, AnimationState> (states);
			played = new List<string> ();
			queue = new List<string> ();
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }
		public Color startColor { get; set; } = Color.white;
		public float startSpeed { get; set; } = 5;
		public int particleCount { get; private set; }

		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
		public void Emit (int count) => particleCount += count;
	}

	public class Material : Object
	{
		public Material (string contents) => name = contents;

		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Renderer : Component
	{
		Material assigned;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unity's material getter hands out a per-renderer copy of the shared material; this stub
		/// returns the same object every time, creating one named Default-Material on first read.
		/// </summary>
		public Material material { get => assigned ?? (assigned = new Material ("Default-Material")); set => assigned = value; }
	}

	public class TextAsset : Object
	{
		public TextAsset (string text) => this.text = text;
		public string text { get; }
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public static class Resources
	{
		// The files under Resources/<path> shipped beside the game's assembly.
		public static Object[] LoadAll (string path, Type systemTypeInstance)
		{
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			var found = new List<Object> ();
			if (Directory.Exists (folder))
				foreach (string file in Directory.GetFiles (folder, "*", SearchOption.AllDirectories)) {
					string name = Path.GetFileNameWithoutExtension (file);
					if (systemTypeInstance == typeof(AudioClip) && Path.GetExtension (file).ToLowerInvariant () == ".wav")
						found.Add (new AudioClip { name = name, length = WavLength (File.ReadAllBytes (file)) });
					else if (systemTypeInstance == typeof(TextAsset) && Path.GetExtension (file) == ".txt")
						found.Add (new TextAsset (File.ReadAllText (file)) { name = name });
				}
			return found.ToArray ();
		}

		static float WavLength (byte[] wav)
		{
			int byteRate = BitConverter.ToInt32 (wav, 28);
			for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32 (wav, i + 4))
				if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
					return byteRate > 0 ? (float)BitConverter.ToInt32 (wav, i + 4) / byteRate : 0;
			return 0;
		}

		public static AsyncOperation UnloadUnusedAssets () => new AsyncOperation ();
	}

	public class WWW : IDisposable
	{
		public WWW (string url)
		{
			try {
				if (!url.StartsWith ("file://"))
					throw new IOException ("Couldn't resolve host");
				text = File.ReadAllText (url.Substring ("file://".Length));
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public string text { get; }
		public string error { get; }
		public void Dispose ()
		{
		}
	}
}
