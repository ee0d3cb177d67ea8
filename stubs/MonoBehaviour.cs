// Stand-in for the game engine's scripting base (UnityEngine.MonoBehaviour): coroutines, Invoke,
// yield instructions. The Engine steps them on its simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal bool done;
		internal object waitingOn;
		internal float resumeTime;
		internal int frame = -1;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awakened;
		[NonSerialized] internal bool started;
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
		[NonSerialized] internal List<Engine.Invocation> invokes = new List<Engine.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return StartCoroutine((IEnumerator)m.Invoke(this, args), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine, methodName = name };
			// Unity reports a coroutine started on an inactive object as an error, but this stub
			// only logs a warning and returns a Coroutine already marked done.
			if (!gameObject.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be started because " + gameObject.name + " is inactive");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Engine.Resume(c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList()) Engine.Stop(c);
		}
		public void StopCoroutine(Coroutine c) { if (c != null) Engine.Stop(c); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.Where(c => c.routine == routine).ToList()) Engine.Stop(c);
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList()) Engine.Stop(c);
		}

		public void Invoke(string methodName, float time) { invokes.Add(new Engine.Invocation(methodName, Time.time + time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new Engine.Invocation(methodName, Time.time + time, repeatRate)); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);
	}
}
