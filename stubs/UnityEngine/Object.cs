// Stand-in for the engine's object model (see README.md): objects, game objects, components,
// transforms and the messages the scripts send. Only what the scripts call, plus the host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		[NonSerialized] internal readonly int id = ++lastId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public virtual string name { get => objectName; set => objectName = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t)
		{
			if (obj != null) Host.destroys.Add((obj, Time.time + t));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			// The clone is always made active here, while Unity gives the clone the original's
			// active state, so an inactive source yields an inactive clone in Unity.
			clone.active = true;
			foreach (var pair in map.ToList())
				if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var c in map.Values.OfType<Component>().ToList()) Host.Created(c);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name) { active = source.active, layer = source.layer, tag = source.tag };
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (var c in source.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType());
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children)
			{
				var childClone = CloneTree(child.gameObject, map);
				childClone.transform.parentT = clone.transform;
				clone.transform.children.Add(childClone.transform);
			}
			return clone;
		}

		// Copies the serialized fields (all but [NonSerialized]) of one object onto another, with
		// references into the cloned hierarchy pointed at their clones.
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			// Private fields are copied too, as long as they lack [NonSerialized], while Unity's
			// Instantiate copies only public or [SerializeField] fields and leaves other private
			// fields at their initial values.
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
					return array;
			}
			Type type = value.GetType();
			if (!type.IsClass || type == typeof(string) || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return value;
			object copy = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, copy, type, map);
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		string tagName = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		/// <summary>
		/// Any tag is accepted here, while Unity throws when the tag is not defined in its tag
		/// manager.
		/// </summary>
		public string tag { get => tagName; set => tagName = value; }
		public bool activeInHierarchy => active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		/// <summary>
		/// Only pending components are woken here, while Unity also sends OnEnable or OnDisable to
		/// the enabled behaviours of the object and of its active children.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			if (value && Host.inFrame) Host.AwakePending();
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type);
			Attach(c);
			Host.Created(c);
			return c;
		}
		public Component AddComponent(string className) => AddComponent(Host.FindType(className));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public Component GetComponent(string type)
		{
			Type t = Host.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			var found = new List<Component>();
			Collect(type, found);
			return found.ToArray();
		}

		void Collect(Type type, List<Component> found)
		{
			if (!activeInHierarchy) return;
			found.AddRange(components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
			foreach (var child in transform.children.ToList()) child.gameObject.Collect(type, found);
		}

		public bool CompareTag(string t) => tagName == t;

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) =>
			Host.Deliver(new[] { this }, methodName, value, options);

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			var targets = new List<GameObject>();
			for (Transform t = transform; t != null; t = t.parentT) targets.Add(t.gameObject);
			Host.Deliver(targets, methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value) =>
			Host.Deliver(GetComponentsInChildren(typeof(Transform)).Select(t => t.gameObject), methodName, value, SendMessageOptions.RequireReceiver);

		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public Collider collider => (Collider)GetComponent(typeof(Collider));
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public AudioSource audio => (AudioSource)GetComponent(typeof(AudioSource));
		public Animation animation => (Animation)GetComponent(typeof(Animation));
		public Light light => (Light)GetComponent(typeof(Light));
		public Camera camera => (Camera)GetComponent(typeof(Camera));
		public GUITexture guiTexture => (GUITexture)GetComponent(typeof(GUITexture));

		static IEnumerable<GameObject> Live => Host.objects.Where(o => o.activeInHierarchy).ToList();
		/// <summary>
		/// Only exact names are matched here, while Unity's Find also takes slash-separated paths
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Live.FirstOrDefault(o => o.name == name);
		public static GameObject FindWithTag(string tag) => Live.FirstOrDefault(o => o.tagName == tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(o => o.tagName == tag).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awoken, started;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		/// <summary>
		/// Only the getter is overridden, so setting name on a component changes the component's
		/// own field, not the game object's name as it would in Unity.
		/// </summary>
		public override string name => owner.name;

		public Component GetComponent(Type type) => owner.GetComponent(type);
		public Component GetComponent(string type) => owner.GetComponent(type);
		public Component[] GetComponentsInChildren(Type type) => owner.GetComponentsInChildren(type);
		public bool CompareTag(string t) => owner.CompareTag(t);
		public void SendMessage(string methodName) => owner.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => owner.SendMessageUpwards(methodName, value, options);

		public Rigidbody rigidbody => owner.rigidbody;
		public Collider collider => owner.collider;
		public Renderer renderer => owner.renderer;
		public AudioSource audio => owner.audio;
		public Animation animation => owner.animation;
		public Light light => owner.light;
		public Camera camera => owner.camera;
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		/// <summary>
		/// Only the flag is set here, while Unity sends OnEnable or OnDisable when a behaviour's
		/// enabled state changes on an active object.
		/// </summary>
		public bool enabled { get => isEnabled; set => isEnabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine);
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Host.FindMethod(GetType(), methodName, false);
			// A method that does not exist gives a NullReferenceException here, while Unity logs
			// that the coroutine couldn't be started.
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
	}

	public class Transform : Component
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = Normalized(value); }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

		static Quaternion Normalized(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n < 1e-6f ? Quaternion.identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public Transform parent
		{
			get => parentT;
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				parentT?.children.Remove(this);
				// World position and rotation are kept but local scale is left as it was, so the
				// world scale shifts with the new parent, whereas Unity's parent setter also keeps
				// world scale.
				parentT = value;
				value?.children.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		public Transform root => parentT == null ? this : parentT.root;

		public Vector3 position
		{
			get => parentT == null ? localPos : parentT.TransformPoint(localPos);
			set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentT == null ? localRot : parentT.rotation * localRot;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 s = lossyScale, p = Quaternion.Inverse(rotation) * (point - position);
			return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
		}

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) =>
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;

		public void Rotate(Vector3 eulerAngles) => localRotation = localRot * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);

		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition)
		{
			if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
		}
	}

	public abstract class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal double due = -1;
		internal Coroutine waitFor;
		internal int lastFrame = -1;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { Self }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
