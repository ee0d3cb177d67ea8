// Stand-in for the game engine's 2D physics (UnityEngine): plain rigid bodies that integrate
// velocity with gravity, come to rest on top of solid colliders, and trigger messages
// (OnTriggerEnter2D/Stay2D/Exit2D) between overlapping colliders where one is a trigger.
// Colliders overlap by their bounding boxes. Also OnBecameInvisible for the main camera's view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		/// <summary>
		/// An unknown name is added as a new layer and its index returned, unlike Unity, which
		/// returns -1; so GetMask never drops an unknown name.
		/// </summary>
		public static int NameToLayer(string name)
		{
			int i = names.IndexOf(name);
			if (i >= 0 || string.IsNullOrEmpty(name)) return i;
			names.Add(name);
			return names.Count - 1;
		}
		public static int GetMask(params string[] layers) => layers.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
	}

	public class Rigidbody2D : Component
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool isKinematic;
		public bool simulated = true;
		[NonSerialized] internal Vector2 force;

		public void AddForce(Vector2 f, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) velocity += f / mass;
			else force += f;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 LocalSize => Vector2.zero;
		internal virtual Vector2 LocalCenter => offset;
		public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
		public Bounds bounds
		{
			get {
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.TransformPoint(LocalCenter);
				Vector2 size = LocalSize;
				return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 LocalSize => size;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		internal override Vector2 LocalSize =>
			new Vector2(points.Max(p => p.x) - points.Min(p => p.x), Math.Max(0.02f, points.Max(p => p.y) - points.Min(p => p.y)));
		internal override Vector2 LocalCenter =>
			offset + new Vector2((points.Max(p => p.x) + points.Min(p => p.x)) / 2, (points.Max(p => p.y) + points.Min(p => p.y)) / 2);
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<GameObject, bool> visible = new Dictionary<GameObject, bool>();

		internal static void Clear() { touching.Clear(); visible.Clear(); }

		static List<Collider2D> Colliders() =>
			Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>()
				.Where(c => c.enabled && !c.destroyed).ToList();

		/// <summary>
		/// Tests the circle against each collider's axis-aligned bounding box rather than its real
		/// shape as Unity does, and returns the first hit in object order.
		/// </summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			foreach (Collider2D c in Colliders()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				Bounds b = c.bounds;
				float dx = Math.Max(b.min.x - point.x, Math.Max(0, point.x - b.max.x));
				float dy = Math.Max(b.min.y - point.y, Math.Max(0, point.y - b.max.y));
				if (dx * dx + dy * dy <= radius * radius) return c;
			}
			return null;
		}
		public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircle(point, radius, ~0);

		internal static void Step(float dt)
		{
			List<Collider2D> colliders = Colliders();
			foreach (Rigidbody2D body in Engine.LiveObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null && b.simulated).ToList()) {
				if (!body.isKinematic) body.velocity += gravity(body) * dt + body.force / body.mass * dt;
				body.force = Vector2.zero;
				List<Collider2D> own = colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger).ToList();
				float bottomBefore = own.Count > 0 ? own.Min(c => c.bounds.min.y) : 0f;
				Transform t = body.transform;
				t.position = t.position + (Vector3)(body.velocity * dt);
				// Bodies only come to rest on the tops of solid colliders and pass through their
				// sides and undersides, unlike Unity, whose solver resolves contacts in every
				// direction.
				if (body.isKinematic || own.Count == 0 || body.velocity.y > 0f) continue;
				// Come to rest on the top of a solid collider that the body was above.
				Bounds mine = Union(own);
				foreach (Collider2D c in colliders) {
					if (c.isTrigger || c.attachedRigidbody == body) continue;
					Bounds o = c.bounds;
					if (mine.max.x < o.min.x || mine.min.x > o.max.x) continue;
					if (bottomBefore >= o.max.y - 0.05f && mine.min.y < o.max.y) {
						t.position = t.position + new Vector3(0, o.max.y - mine.min.y, 0);
						body.velocity = new Vector2(body.velocity.x, 0f);
						mine = Union(own);
					}
				}
			}
			Triggers(Colliders());
		}

		static Vector2 gravity(Rigidbody2D b) => Rigidbody2D.gravity * b.gravityScale;

		static Bounds Union(List<Collider2D> cs)
		{
			float minX = cs.Min(c => c.bounds.min.x), maxX = cs.Max(c => c.bounds.max.x);
			float minY = cs.Min(c => c.bounds.min.y), maxY = cs.Max(c => c.bounds.max.y);
			return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2), new Vector3(maxX - minX, maxY - minY));
		}

		static void Triggers(List<Collider2D> colliders)
		{
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			Dictionary<Collider2D, Rigidbody2D> bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody2D ra = bodies[a], rb = bodies[b];
					if (ra == null && rb == null || ra != null && ra == rb) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
				}
			}
			foreach ((Collider2D a, Collider2D b) p in now) {
				string message = touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Send(p.a, p.b, message);
				Send(p.b, p.a, message);
			}
			foreach ((Collider2D a, Collider2D b) p in touching.Where(p => !now.Contains(p)).ToList()) {
				Send(p.a, p.b, "OnTriggerExit2D");
				Send(p.b, p.a, "OnTriggerExit2D");
			}
			touching = now;
		}

		/// <summary>
		/// Messages go only to scripts on the collider's own object, while Unity also sends them to
		/// the object that holds the attached rigidbody.
		/// </summary>
		static void Send(Collider2D to, Collider2D other, string message)
		{
			if (to.destroyed || !to.gameObject.activeInHierarchy) return;
			foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
				if (!m.destroyed && m.isActiveAndEnabled) Messages.Send(m, message, other);
		}

		// A collider that leaves (deactivated, destroyed) ends its contacts with an exit message.
		internal static void ObjectGone(GameObject go)
		{
			foreach ((Collider2D a, Collider2D b) p in touching.Where(p => p.Item1.gameObject == go || p.Item2.gameObject == go).ToList()) {
				touching.Remove(p);
				Send(p.a, p.b, "OnTriggerExit2D");
				Send(p.b, p.a, "OnTriggerExit2D");
			}
		}

		internal static void ColliderGone(Collider2D c)
		{
			foreach ((Collider2D a, Collider2D b) p in touching.Where(p => p.Item1 == c || p.Item2 == c).ToList()) {
				touching.Remove(p);
				Send(p.a, p.b, "OnTriggerExit2D");
				Send(p.b, p.a, "OnTriggerExit2D");
			}
		}

		// OnBecameVisible / OnBecameInvisible: an object's position inside or outside the main
		// camera's view, for objects whose scripts have either message.
		internal static void CheckVisibility()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Vector3 c = cam.transform.position;
			float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
			foreach (GameObject g in Engine.LiveObjects().Where(g => g.activeInHierarchy).ToList()) {
				List<MonoBehaviour> listeners = g.components.OfType<MonoBehaviour>()
					.Where(m => Messages.Find(m.GetType(), "OnBecameInvisible") != null || Messages.Find(m.GetType(), "OnBecameVisible") != null).ToList();
				if (listeners.Count == 0) continue;
				Vector3 p = g.transform.position;
				// Compares the object's position with the main camera's orthographic rectangle,
				// with no renderer needed, where Unity judges renderer bounds against every
				// camera.
				bool inView = Math.Abs(p.x - c.x) <= w && Math.Abs(p.y - c.y) <= h;
				bool known = visible.TryGetValue(g, out bool was);
				visible[g] = inView;
				if (known && was == inView || !known && !inView) continue;
				foreach (MonoBehaviour m in listeners)
					if (!m.destroyed && m.isActiveAndEnabled) Messages.Send(m, inView ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}
}
