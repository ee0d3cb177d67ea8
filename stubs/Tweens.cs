// Stand-in for the outside UI tween package (UITweener, TweenPosition, TweenScale, TweenAlpha,
// EventDelegate). A tween is a behaviour that, while enabled, moves its factor over `duration`
// on unscaled time, applies from→to, and at the end of its direction disables itself and calls its
// onFinished delegates with UITweener.current set to itself.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public object target => callback?.Target;
	public string methodName => callback?.Method.Name;
	public void Execute() { callback?.Invoke(); }

	// Two delegates are the same when they call the same method on the same target.
	public override bool Equals(object o) =>
		o is EventDelegate d && ReferenceEquals(d.target, target) && d.callback?.Method == callback?.Method;
	public override int GetHashCode() => (methodName ?? "").GetHashCode();

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
	public static void Add(List<EventDelegate> list, EventDelegate d) { if (!list.Contains(d)) list.Add(d); }
	public static bool Remove(List<EventDelegate> list, EventDelegate d) => list.Remove(d);
}

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	[NonSerialized] float factor;
	[NonSerialized] float direction = 1f;

	public float tweenFactor { get => factor; set => factor = Mathf.Clamp01(value); }
	float amountPerDelta => duration > 0f ? direction / duration : direction * 1000f;

	protected abstract void OnUpdate(float factor);
	public void Sample(float f) { OnUpdate(Mathf.Clamp01(f)); }

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		factor = Mathf.Clamp01(factor + amountPerDelta * delta);
		Sample(factor);
		if (direction > 0f && factor >= 1f || direction < 0f && factor <= 0f) {
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
		}
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = direction < 0f ? 1f : 0f;
		Sample(factor);
	}

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
}

// Fades the alpha of the object's UI graphic or sprite.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	[NonSerialized] float alpha = 1f;

	public float value
	{
		get => alpha;
		set {
			alpha = value;
			Graphic g = GetComponent<Graphic>();
			if (g != null) g.color = new Color(g.color.r, g.color.g, g.color.b, value);
			SpriteRenderer s = GetComponent<SpriteRenderer>();
			if (s != null) s.color = new Color(s.color.r, s.color.g, s.color.b, value);
		}
	}
	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }
}
