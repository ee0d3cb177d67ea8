// Stand-in for the game engine's built-in components (UnityEngine): Camera, Renderer and
// SpriteRenderer, AudioSource (records what it plays; no sound), ParticleSystem (plays for its
// duration; nothing drawn) and Animator (parameters and named states from controller data that
// the host gives: AddState, AddTransition).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main =>
			Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
				.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, p.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		// In the main camera's view.
		public bool isVisible
		{
			get {
				Camera cam = Camera.main;
				if (cam == null || !gameObject.activeInHierarchy || !enabled) return false;
				Vector3 p = transform.position, c = cam.transform.position;
				return Math.Abs(p.x - c.x) <= cam.orthographicSize * cam.aspect && Math.Abs(p.y - c.y) <= cam.orthographicSize;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake;
		[NonSerialized] float playing = -1f;
		// What it played, newest last: host-only, for a run's report and the tests.
		[NonSerialized] public List<string> played = new List<string>();

		public bool isPlaying => playing >= 0f;
		public void Play()
		{
			if (clip == null) return;
			playing = 0f;
			played.Add(clip.name);
		}
		public void Stop() { playing = -1f; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) played.Add(c.name); }

		internal override void Tick(float dt, float unscaled)
		{
			if (playing < 0f) return;
			playing += dt;
			if (!loop && clip != null && playing >= clip.length) playing = -1f;
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake;
		[NonSerialized] float time = -1f;
		[NonSerialized] bool awoke;

		public bool isPlaying => time >= 0f;
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (time < 0f) time = 0f;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			time = -1f;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart || time < 0f) time = 0f;
			time += t;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Simulate(t, false, restart);
		}
		IEnumerable<ParticleSystem> Children() => gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

		internal override void Tick(float dt, float unscaled)
		{
			if (!awoke && playOnAwake && time < 0f) time = 0f;
			awoke = true;
			if (time < 0f) return;
			time += dt;
			if (!loop && time >= duration) time = -1f;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) => state == name;
	}

	public class Animator : Behaviour
	{
		class State { public string name; public float length; public bool loop; }
		class Transition { public string parameter; public bool? value; public string to; public string from; }

		[NonSerialized] List<State> states = new List<State>();
		[NonSerialized] List<Transition> transitions = new List<Transition>();
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] HashSet<string> triggers = new HashSet<string>();
		[NonSerialized] State current;
		[NonSerialized] float stateTime;

		// Controller data (host-only): the first state added is the entry state.
		public void AddState(string name, float length, bool loop = false)
		{
			states.Add(new State { name = name, length = length, loop = loop });
			if (current == null) current = states[0];
		}
		// A trigger, or a bool set true, leads to the state from any state.
		public void AddTransition(string parameter, string toState) { transitions.Add(new Transition { parameter = parameter, to = toState }); }
		// A bool set to this value leads to the state.
		public void AddTransition(string parameter, bool value, string toState) { transitions.Add(new Transition { parameter = parameter, value = value, to = toState }); }
		// A bool set to this value leads there from that one state only (walk to idle).
		public void AddTransition(string fromState, string parameter, bool value, string toState) { transitions.Add(new Transition { parameter = parameter, value = value, to = toState, from = fromState }); }

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			// A trigger plays its state again even when in it (the engine's transition to self)
			if (Go(transitions.FirstOrDefault(t => t.parameter == name && t.value == null), true)) triggers.Remove(name);
		}
		public void SetBool(string name, bool value)
		{
			// Only a change of the value leads anywhere
			if (GetBool(name) == value) return;
			bools[name] = value;
			Go(transitions.FirstOrDefault(t => t.parameter == name && (t.value == value || t.value == null && value) && (t.from == null || t.from == current?.name)), false);
		}
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

		bool Go(Transition t, bool again)
		{
			if (t == null) return false;
			if (current != null && current.name == t.to && !again) return true;
			Play(t.to);
			return true;
		}

		public void Play(string stateName)
		{
			current = states.FirstOrDefault(s => s.name == stateName) ?? new State { name = stateName, length = 1f };
			stateTime = 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			if (current == null) return new AnimatorStateInfo { state = "", length = 1f };
			float n = stateTime / Math.Max(current.length, 1e-4f);
			return new AnimatorStateInfo { state = current.name, normalizedTime = n, length = current.length };
		}
		public bool IsInTransition(int layer) => false;

		internal override void Tick(float dt, float unscaled) { stateTime += dt; }

		internal override void Cloned(Component original)
		{
			Animator a = (Animator)original;
			states = a.states; transitions = a.transitions;
			current = states.FirstOrDefault();
		}
	}
}
