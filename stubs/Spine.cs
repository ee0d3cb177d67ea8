// Stand-in for the outside skeleton-animation runtime (Spine, Spine.Unity): a skeleton with its
// colour and alpha, animation lengths from host data (1 s when unknown), and an animation state
// whose tracks play, queue and fire the Start event. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string name;
		public float duration;
	}

	public class SkeletonData
	{
		readonly Dictionary<string, float> durations = new Dictionary<string, float>();
		// Host data: the length of a named animation.
		public void AddAnimation(string name, float duration) { durations[name] = duration; }
		public Animation FindAnimation(string name) =>
			new Animation { name = name, duration = durations.TryGetValue(name, out float d) ? d : 1f };
	}

	public class Skeleton
	{
		public float r = 1f, g = 1f, b = 1f, a = 1f;
		public SkeletonData data;
		public Skeleton(SkeletonData data) { this.data = data; }
		public float A { get => a; set => a = value; }
		public void SetColor(Color c) { r = c.r; g = c.g; b = c.b; a = c.a; }
		public Color GetColor() => new Color(r, g, b, a);
		public void SetToSetupPose() { }
		public void SetBonesToSetupPose() { }
	}

	public class TrackEntry
	{
		public Animation Animation;
		public bool Loop;
		public float Delay;
		public float Time;
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public event StartEndDelegate Start;

		readonly SkeletonData data;
		readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
		readonly Dictionary<int, List<TrackEntry>> queued = new Dictionary<int, List<TrackEntry>>();

		public AnimationState(SkeletonData data) { this.data = data; }

		public TrackEntry GetCurrent(int track) => current.TryGetValue(track, out TrackEntry e) ? e : null;

		public TrackEntry SetAnimation(int track, string name, bool loop)
		{
			if (queued.ContainsKey(track)) queued[track].Clear();
			TrackEntry e = new TrackEntry { Animation = data.FindAnimation(name), Loop = loop };
			Begin(track, e);
			return e;
		}

		public TrackEntry AddAnimation(int track, string name, bool loop, float delay)
		{
			TrackEntry e = new TrackEntry { Animation = data.FindAnimation(name), Loop = loop, Delay = delay };
			if (!current.ContainsKey(track)) { Begin(track, e); return e; }
			if (!queued.ContainsKey(track)) queued[track] = new List<TrackEntry>();
			queued[track].Add(e);
			return e;
		}

		void Begin(int track, TrackEntry e)
		{
			current[track] = e;
			Start?.Invoke(this, track);
		}

		public void Update(float delta)
		{
			foreach (int track in current.Keys.ToList()) {
				TrackEntry e = current[track];
				e.Time += delta;
				if (!queued.TryGetValue(track, out List<TrackEntry> next) || next.Count == 0) continue;
				float end = (e.Loop ? 0f : e.Animation.duration) + next[0].Delay;
				if (e.Time >= end) {
					TrackEntry n = next[0];
					next.RemoveAt(0);
					Begin(track, n);
				}
			}
		}
	}
}

namespace Spine.Unity
{

	// A skeleton on a GameObject, played by its own animation state.
	public class SkeletonAnimation : MonoBehaviour
	{
		[System.NonSerialized] public Skeleton skeleton = new Skeleton(new SkeletonData());
		[System.NonSerialized] public AnimationState state;
		public string AnimationName => state.GetCurrent(0)?.Animation.name;

		public SkeletonAnimation() { state = new AnimationState(skeleton.data); }

		internal override void Tick(float deltaTime, float unscaledDeltaTime) { state.Update(deltaTime); }
		internal override void Cloned(Component original)
		{
			skeleton = new Skeleton(((SkeletonAnimation)original).skeleton.data);
			state = new AnimationState(skeleton.data);
		}
	}

	// A skeleton on a GameObject, played by the engine's Animator.
	public class SkeletonAnimator : MonoBehaviour
	{
		[System.NonSerialized] public Skeleton skeleton = new Skeleton(new SkeletonData());

		internal override void Cloned(Component original) { skeleton = new Skeleton(((SkeletonAnimator)original).skeleton.data); }
	}
}

namespace Spine.Unity.Modules
{
	// The runtime's optional modules; the scripts name the namespace and use none of its members.
	public class SkeletonRenderSeparator : MonoBehaviour { }
}
