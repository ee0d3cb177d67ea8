// Stand-in for the game engine's player loop and scene manager (UnityEngine), driven by a host
// program: it registers scene builders, steps frames on a simulated clock (nothing sleeps), and
// presses keys. Time, SceneManager and the life cycle messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Engine
	{
		internal class Invocation
		{
			public string method;
			public float time;
			public float repeat;
			public Invocation(string method, float time, float repeat) { this.method = method; this.time = time; this.repeat = repeat; }
		}

		class SceneEntry { public string name; public Action build; }

		// Seconds of one frame; FixedUpdate runs on Time.fixedDeltaTime of scaled time.
		public static float frameTime = 0.02f;
		// Where Debug and the stand-ins print; the host may point it elsewhere or at nothing.
		public static Action<string> log = Console.WriteLine;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<SceneEntry> scenes = new List<SceneEntry>();
		static readonly List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static bool building, inFrame;
		static object pendingScene;
		static float fixedAccumulator;
		internal static Scene activeScene = new Scene { name = "", buildIndex = -1 };

		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) {
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
			objects.Clear(); scenes.Clear(); toDestroy.Clear();
			keys.Clear(); keysDown.Clear(); keysUp.Clear();
			pendingScene = null; building = false; inFrame = false; fixedAccumulator = 0f;
			activeScene = new Scene { name = "", buildIndex = -1 };
			Time.time = 0; Time.deltaTime = 0; Time.unscaledTime = 0; Time.unscaledDeltaTime = 0;
			Time.timeScale = 1f; Time.frameCount = 0;
			PlayerPrefs.DeleteAll();
			Resources.Clear();
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
			Physics2D.Clear();
		}

		public static void RegisterScene(string name, Action build) { scenes.Add(new SceneEntry { name = name, build = build }); }

		public static void PressKey(KeyCode k) { if (keys.Add(k)) keysDown.Add(k); }
		public static void ReleaseKey(KeyCode k) { if (keys.Remove(k)) keysUp.Add(k); }
		internal static bool KeyDown(KeyCode k) => keysDown.Contains(k);
		internal static bool KeyUp(KeyCode k) => keysUp.Contains(k);

		// Takes an object out of the scene: an asset that Resources.Load and Instantiate copy.
		public static GameObject MakePrefab(GameObject go)
		{
			go.isAsset = true;
			go.transform.SetParent(null, true);
			return go;
		}

		internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed);

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void AddClones(List<GameObject> created)
		{
			objects.AddRange(created);
			if (building) return;
			foreach (GameObject g in created) if (g.activeInHierarchy) Wake(g);
		}

		internal static void ComponentAdded(Component c)
		{
			if (building || !(c is MonoBehaviour b) || !c.gameObject.activeInHierarchy || c.gameObject.isAsset) return;
			WakeBehaviour(b);
		}

		internal static void Activated(GameObject go)
		{
			if (building || go.isAsset) return;
			Wake(go);
		}

		static void Wake(GameObject go)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
				if (!go.activeInHierarchy) return;
				WakeBehaviour(b);
			}
		}

		static void WakeBehaviour(MonoBehaviour b)
		{
			if (b.destroyed) return;
			if (!b.awakened) {
				b.awakened = true;
				Messages.Send(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy) Messages.Send(b, "OnEnable");
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
				if (b.awakened && b.enabled) Messages.Send(b, "OnDisable");
				b.StopAllCoroutines();
			}
			Physics2D.ObjectGone(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (building || !(b is MonoBehaviour m) || !b.gameObject.activeInHierarchy || !m.awakened) return;
			Messages.Send(m, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyLater(Object o, float t)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (!inFrame && t <= 0f) { DestroyNow(o); return; }
			toDestroy.Add((o, Time.time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go) {
				foreach (Transform t in go.transform.Tree().Reverse().ToList()) {
					GameObject g = t.gameObject;
					bool wasActive = g.activeInHierarchy;
					foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) {
						if (wasActive && b.awakened && b.enabled) Messages.Send(b, "OnDisable");
						if (b.awakened) Messages.Send(b, "OnDestroy");
						b.StopAllCoroutines();
						b.CancelInvoke();
					}
					if (wasActive) Physics2D.ObjectGone(g);
					foreach (Component c in g.components) c.destroyed = true;
					g.destroyed = true;
				}
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				objects.RemoveAll(g => g.destroyed);
			} else if (o is Component c) {
				// Destroying a Transform silently does nothing in this stub, whereas Unity refuses
				// it with an error.
				if (c is Transform) return;
				if (c is MonoBehaviour b) {
					if (b.awakened && b.isActiveAndEnabled) Messages.Send(b, "OnDisable");
					if (b.awakened) Messages.Send(b, "OnDestroy");
					b.StopAllCoroutines();
					b.CancelInvoke();
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is Collider2D col) Physics2D.ColliderGone(col);
			} else {
				o.destroyed = true;
			}
		}

		internal static void LoadScene(object nameOrIndex)
		{
			if (inFrame) pendingScene = nameOrIndex;
			else DoLoad(nameOrIndex);
		}

		static void DoLoad(object nameOrIndex)
		{
			int index = nameOrIndex is int i ? i : scenes.FindIndex(s => s.name == (string)nameOrIndex);
			if (index < 0 || index >= scenes.Count) {
				Debug.LogError("Scene '" + nameOrIndex + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject g in objects.Where(g => g.transform.parentValue == null && !g.keepOnLoad && !g.isAsset).ToList())
				DestroyNow(g);
			// Pending timed Destroy calls are dropped on a scene load, even for objects kept with
			// DontDestroyOnLoad. Unity still carries those out later.
			toDestroy.Clear();
			activeScene = new Scene { name = scenes[index].name, buildIndex = index };
			int first = objects.Count;
			building = true;
			try {
				scenes[index].build();
			} finally {
				building = false;
			}
			foreach (GameObject g in objects.Skip(first).ToList())
				if (g.activeInHierarchy) Wake(g);
		}

		public static void Step(int frames = 1)
		{
			for (int n = 0; n < frames; n++) Frame();
		}

		public static void Run(float seconds)
		{
			float end = Time.unscaledTime + seconds - frameTime / 2;
			while (Time.unscaledTime < end) Frame();
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!condition()) {
				if (Time.unscaledTime >= end) return false;
				Frame();
			}
			return true;
		}

		static List<MonoBehaviour> ActiveBehaviours() =>
			objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		static void CallAll(string message)
		{
			foreach (MonoBehaviour b in ActiveBehaviours()) {
				if (!b.destroyed && b.started && b.isActiveAndEnabled) Messages.Send(b, message);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in ActiveBehaviours()) {
				if (b.destroyed || b.started || !b.awakened || !b.isActiveAndEnabled) continue;
				b.started = true;
				Messages.Send(b, "Start");
			}
		}

		static void Frame()
		{
			inFrame = true;
			try {
				Time.frameCount++;
				// Every frame lasts exactly frameTime here, whereas in Unity deltaTime follows the
				// real time each frame took.
				Time.unscaledDeltaTime = frameTime;
				Time.unscaledTime += frameTime;
				float scaled = frameTime * Time.timeScale;
				float frameStart = Time.time;
				RunStarts();
				fixedAccumulator += scaled;
				while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f) {
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					CallAll("FixedUpdate");
					Physics2D.Step(Time.fixedDeltaTime);
				}
				// Time.time only advances here, so during FixedUpdate it still holds the previous
				// frame's time. In Unity, Time.time inside FixedUpdate returns the fixed-step
				// time.
				Time.time = frameStart + scaled;
				Time.deltaTime = scaled;
				RunStarts();
				foreach (GameObject g in objects.Where(g => g.activeInHierarchy).ToList())
					foreach (Component c in g.components.ToList())
						if (!c.destroyed && (!(c is Behaviour be) || be.enabled)) c.Tick(scaled, frameTime);
				CallAll("Update");
				RunInvokes();
				RunCoroutines(false);
				CallAll("LateUpdate");
				Physics2D.CheckVisibility();
				RunCoroutines(true);
				keysDown.Clear(); keysUp.Clear();
				foreach ((Object obj, float time) d in toDestroy.ToList()) {
					if (d.time <= Time.time) { toDestroy.Remove(d); DestroyNow(d.obj); }
				}
			} finally {
				inFrame = false;
			}
			if (pendingScene != null) {
				object s = pendingScene;
				pendingScene = null;
				DoLoad(s);
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour b in ActiveBehaviours()) {
				foreach (Invocation i in b.invokes.ToList()) {
					if (b.destroyed || !b.invokes.Contains(i) || i.time > Time.time) continue;
					if (i.repeat > 0f) i.time = Math.Max(i.time + i.repeat, Time.time + 1e-4f);
					else b.invokes.Remove(i);
					Messages.Send(b, i.method);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			List<Coroutine> all = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.OfType<MonoBehaviour>().SelectMany(b => b.coroutines).ToList();
			// A coroutine resumed earlier in this frame that waits for its end goes on at this end
			List<object> waits = all.Select(c => c.waitingOn).ToList();
			for (int n = 0; n < all.Count; n++) {
				Coroutine c = all[n];
				object w = c.waitingOn;
				if (c.done || w != waits[n] || c.frame == Time.frameCount && !(endOfFrame && w is WaitForEndOfFrame)) continue;
				bool ready = endOfFrame ? w is WaitForEndOfFrame
					: w == null || (w is WaitForSeconds && c.resumeTime <= Time.time + 1e-5f)
					|| (w is Coroutine child && child.done);
				if (ready) Resume(c);
			}
		}

		internal static void Resume(Coroutine c)
		{
			if (c.done) return;
			c.frame = Time.frameCount;
			bool more = c.routine.MoveNext();
			if (c.done) return;
			if (!more) { Finish(c); return; }
			object y = c.routine.Current;
			if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
			c.waitingOn = y;
			if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.owner.coroutines.Remove(c);
			foreach (Coroutine waiter in objects.SelectMany(g => g.components).OfType<MonoBehaviour>()
				.SelectMany(b => b.coroutines).Where(x => x.waitingOn == c).ToList())
				if (waiter.owner.gameObject.activeInHierarchy) Resume(waiter);
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			c.owner.coroutines.Remove(c);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => Engine.activeScene;
		public static void LoadScene(string name) { Engine.LoadScene(name); }
		public static void LoadScene(int index) { Engine.LoadScene(index); }
	}
}
