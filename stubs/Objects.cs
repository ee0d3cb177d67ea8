// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Transform, Behaviour. Objects live in the Engine's scene list; destroyed ones compare equal to
// null; Instantiate clones an object tree with its components and serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && IsNull(this));
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		/// <summary>
		/// Unity's ToString puts the type in parentheses after the name, but this stub returns the
		/// name alone.
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object o) { Engine.DestroyLater(o, 0f); }
		public static void Destroy(Object o, float t) { Engine.DestroyLater(o, t); }
		/// <summary>
		/// Unity applies this only to root objects and warns for a child, but this stub marks the
		/// root of whatever tree the object sits in, so that whole tree is kept.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, null, null, parent);

		public static T FindObjectOfType<T>() where T : Object =>
			Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool activeSelfValue = true;
		public string tag = "Untagged";
		public int layer;

		internal GameObject(bool bare) { }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy =>
			!destroyed && activeSelfValue && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			List<GameObject> tree = transform.Tree().Select(t => t.gameObject).ToList();
			List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
			activeSelfValue = value;
			for (int i = 0; i < tree.Count; i++) {
				bool now = tree[i].activeInHierarchy;
				if (now && !before[i]) Engine.Activated(tree[i]);
				else if (!now && before[i]) Engine.Deactivated(tree[i]);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform)) {
				if (type == typeof(RectTransform) && !(transform is RectTransform)) {
					Transform old = transform;
					RectTransform rt = new RectTransform { gameObject = this };
					rt.CopyFrom(old);
					components[0] = rt;
				}
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) =>
			transform.Tree().Where(t => includeInactive || ActiveBelow(t))
				.SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).OfType<T>().ToArray();
		// Active counting from this object down: its own and its parents' state are not asked.
		bool ActiveBelow(Transform t)
		{
			for (; t != transform; t = t.parentValue) if (!t.gameObject.activeSelfValue) return false;
			return true;
		}
		/// <summary>
		/// Unity's parameterless GetComponentInParent skips inactive objects, but this walk up the
		/// parents ignores active state and checks only that a component is not destroyed.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
				if (found != null) return found;
			}
			return default(T);
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				if (b.destroyed || !b.enabled) continue;
				MethodInfo m = Messages.Find(b.GetType(), method);
				if (m == null) continue;
				received = true;
				Messages.Call(b, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}

		/// <summary>
		/// Unity treats a name containing '/' as a path through the hierarchy, but here the whole
		/// string must equal one object's name, so "Canvas/Button" finds nothing unless an object
		/// has exactly that name.
		/// </summary>
		public static GameObject Find(string name) =>
			Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// Unity throws for a tag that is not defined in its tag list, but this stub has no tag
		/// list and returns an empty array.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string method) { gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { gameObject.SendMessage(method, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }

		// Engine components that change with time (animator, particles, audio, physics bodies).
		internal virtual void Tick(float deltaTime, float unscaledDeltaTime) { }
		// Called on a clone after its fields were copied from the original.
		internal virtual void Cloned(Component original) { }
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool enabledValue = true;
		public bool enabled
		{
			get => enabledValue;
			set {
				if (enabledValue == value) return;
				enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// The angles are kept as written, while Unity reads them back from a quaternion. So after
		/// setting z to -90, Unity reads 270, but here -90 stays until the eulerAngles setter
		/// normalizes it.
		/// </summary>
		public Vector3 localEulerAngles;

		internal void CopyFrom(Transform o)
		{
			parentValue = o.parentValue;
			children = o.children;
			foreach (Transform c in children) c.parentValue = this;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(o)] = this;
			localPosition = o.localPosition; localScale = o.localScale; localEulerAngles = o.localEulerAngles;
		}

		public Transform parent { get => parentValue; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		internal IEnumerable<Transform> Tree()
		{
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform t in c.Tree()) yield return t;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Vector3 worldScale = lossyScale;
			float worldZ = eulerAngles.z;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
				localEulerAngles = new Vector3(localEulerAngles.x, localEulerAngles.y, worldZ - (p != null ? p.eulerAngles.z : 0f));
				position = world;
			}
			bool isActive = gameObject.activeInHierarchy;
			if (isActive != wasActive) {
				foreach (Transform t in Tree()) {
					if (isActive) Engine.Activated(t.gameObject); else Engine.Deactivated(t.gameObject);
				}
			}
		}
		static float Div(float a, float b) => b == 0f ? a : a / b;

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed && !c.gameObject.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 lossyScale
		{
			get {
				Vector3 s = localScale;
				for (Transform p = parentValue; p != null; p = p.parentValue)
					s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
				return s;
			}
		}

		/// <summary>
		/// Rotation here is only about z. TransformPoint, InverseTransformPoint, right and
		/// SetParent use the z angle alone, and eulerAngles passes x and y straight through from
		/// the local angles, while Unity composes full 3D rotations up the hierarchy.
		/// </summary>
		static Vector3 Rotate(Vector3 v, float degrees)
		{
			if (degrees == 0f) return v;
			float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}

		public Vector3 TransformPoint(Vector3 local)
		{
			Vector3 scaled = new Vector3(local.x * localScale.x, local.y * localScale.y, local.z * localScale.z);
			Vector3 p = Rotate(scaled, localEulerAngles.z) + localPosition;
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 p = parentValue == null ? world : parentValue.InverseTransformPoint(world);
			Vector3 r = Rotate(p - localPosition, -localEulerAngles.z);
			return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
		}

		public Vector3 position
		{
			get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
			set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
		}

		public Vector3 eulerAngles
		{
			get {
				float z = localEulerAngles.z;
				for (Transform p = parentValue; p != null; p = p.parentValue) z += p.localEulerAngles.z;
				return new Vector3(localEulerAngles.x, localEulerAngles.y, Normalize(z));
			}
			set {
				float pz = 0f;
				for (Transform p = parentValue; p != null; p = p.parentValue) pz += p.localEulerAngles.z;
				localEulerAngles = new Vector3(value.x, value.y, Normalize(value.z - pz));
			}
		}
		static float Normalize(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

		public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
		public Vector3 right => Rotate(Vector3.right, eulerAngles.z);
	}

	public class RectTransform : Transform { }

	// Finds messages by name on a behaviour type, private ones and base types' too.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		public static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			cache[(type, name)] = m;
			return m;
		}
		public static object Call(MonoBehaviour b, MethodInfo m, object arg)
		{
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
			object result;
			try {
				result = m.Invoke(b, args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is IEnumerator routine) return b.StartCoroutine(routine);
			return result;
		}
		public static void Send(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m != null) Call(b, m, arg);
		}
	}

	// Object.Instantiate: copies a tree of objects, their components and serialized fields, with
	// references inside the tree pointed at the copies.
	internal static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> created = new List<GameObject>();
			GameObject root = CloneTree(source, map, created);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component c) ((Component)pair.Value).Cloned(c);
			if (parent != null) {
				root.transform.parentValue = parent;
				parent.children.Add(root.transform);
			}
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			Engine.AddClones(created);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> created)
		{
			GameObject copy = new GameObject(true) { name = source.name, tag = source.tag, layer = source.layer };
			copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			created.Add(copy);
			foreach (Component c in source.components) {
				if (c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) {
				if (child.gameObject.destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map, created);
				cc.transform.parentValue = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// Scripts keep only what the engine serializes: public and [SerializeField] fields.
					if (!IsEngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = f.GetValue(from);
					if (TryMap(v, f.FieldType, map, out object mapped)) f.SetValue(to, mapped);
				}
			}
		}

		/// <summary>
		/// Unity deep-copies fields that hold [Serializable] plain classes, but here such a field
		/// is left with the clone's own value. Inside an array or list, the same instance ends up
		/// shared by the original and the clone.
		/// </summary>
		static bool TryMap(object v, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = v;
			if (v == null) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) result = m; return true; }
			Type vt = v.GetType();
			if (vt.IsValueType || v is string) return true;
			if (v is Array a) {
				Array copy = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { TryMap(a.GetValue(i), vt.GetElementType(), map, out object e); copy.SetValue(e, i); }
				result = copy;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) { TryMap(e, null, map, out object me); list.Add(me); }
				result = list;
				return true;
			}
			// Other class values (events, runtime objects) are not serialized: the copy keeps its own.
			return false;
		}
	}
}
