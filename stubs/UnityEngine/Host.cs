// Stand-in for the engine's host side (see README.md): levels, the frame loop, messages and
// coroutines. The example and the tests play the engine's part through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> pendingAwake = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
		static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static bool inFrame;
		static int pendingLoad = -1;
		static GameObject hovered;

		public static List<string> Shown { get; } = new List<string>();
		public static List<string> Log { get; } = new List<string>();
		public static bool Quit { get; internal set; }

		public static void AddLevel(string name, Action build) => levels.Add((name, build));

		public static void Reset()
		{
			foreach (var o in objects.ToList()) DestroyNow(o);
			objects.Clear();
			pendingAwake.Clear();
			coroutines.Clear();
			destroys.Clear();
			levels.Clear();
			Shown.Clear();
			Log.Clear();
			Quit = false;
			pendingLoad = -1;
			hovered = null;
			Time.Reset();
			Input.Set("");
			Input.Set("");
			Physics.Reset();
			Screen.SetResolution(1024, 768, false);
			Application.loadedLevel = 0;
		}

		public static void Frame(string input)
		{
			inFrame = true;
			Time.Advance();
			Input.Set(input);
			AwakePending();
			StartPending();
			// Physics.Step runs exactly once per frame here, while Unity's fixed-timestep loop may
			// run physics zero or several times in one frame.
			Physics.Step();
			ForEachBehaviour("Update");
			StepCoroutines();
			ForEachBehaviour("LateUpdate");
			MouseMessages();
			Shown.Clear();
			GUI.BeginFrame();
			ForEachBehaviour("OnGUI");
			DoDestroys();
			inFrame = false;
			if (pendingLoad >= 0)
			{
				int level = pendingLoad;
				pendingLoad = -1;
				LoadNow(level);
			}
		}

		internal static void LoadLevel(int index)
		{
			if (index < 0 || index >= levels.Count)
			{
				Error("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (inFrame) pendingLoad = index;
			else LoadNow(index);
		}

		internal static int LevelIndex(string name) => levels.FindIndex(l => l.name == name);

		static void LoadNow(int index)
		{
			foreach (var o in objects.ToList()) DestroyNow(o);
			pendingAwake.Clear();
			coroutines.Clear();
			destroys.Clear();
			hovered = null;
			Application.loadedLevel = index;
			levels[index].build();
		}

		internal static void Error(string message) => Log.Add("Error: " + message);
		internal static void Error(Exception e) => Error(e.GetType().Name + ": " + e.Message);

		// Life cycle -----------------------------------------------------------------------------

		internal static void Created(Component c)
		{
			pendingAwake.Add(c);
			if (inFrame) AwakePending();
		}

		internal static void AwakePending()
		{
			foreach (var c in pendingAwake.ToList())
			{
				if (c.destroyed) { pendingAwake.Remove(c); continue; }
				if (!c.gameObject.activeInHierarchy || !pendingAwake.Remove(c)) continue;
				c.awoken = true;
				if (c is MonoBehaviour mb)
				{
					Call(mb, "Awake", null, false);
					if (mb.enabled) Call(mb, "OnEnable", null, false);
				}
			}
		}

		static void StartPending()
		{
			List<MonoBehaviour> due;
			while ((due = Behaviours().Where(b => !b.started).ToList()).Count > 0)
				foreach (var b in due)
				{
					b.started = true;
					Call(b, "Start", null, false);
				}
		}

		static List<MonoBehaviour> Behaviours() => objects.ToList()
			.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components.ToList())
			.OfType<MonoBehaviour>()
			.Where(b => !b.destroyed && b.awoken && b.enabled)
			.ToList();

		static void ForEachBehaviour(string message)
		{
			foreach (var b in Behaviours())
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, message, null, false);
		}

		static void MouseMessages()
		{
			GameObject now = Input.hover == null ? null
				: objects.FirstOrDefault(o => o.activeInHierarchy && o.name == Input.hover && o.GetComponent(typeof(Collider)) != null);
			if (hovered != now)
			{
				if (hovered != null) Deliver(new[] { hovered }, "OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
				hovered = now;
				if (now != null) Deliver(new[] { now }, "OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
			}
			// OnMouseUp goes to whichever collider is hovered at release, whereas Unity sends it
			// to the collider the button went down on, even when the button is released elsewhere.
			if (hovered != null && Input.GetMouseButtonUp(0)) Deliver(new[] { hovered }, "OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Neither this nor DestroyNow sends OnDisable or OnDestroy, including on level load,
		/// unlike Unity, which calls both on behaviours as they are destroyed.
		/// </summary>
		static void DoDestroys()
		{
			foreach (var d in destroys.ToList())
			{
				if (d.due > Time.time + 1e-4f) continue;
				destroys.Remove(d);
				if (d.obj is GameObject go) DestroyNow(go);
				else if (d.obj is Component c && !c.destroyed)
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void DestroyNow(GameObject go)
		{
			foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			go.transform.parentT?.children.Remove(go.transform);
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
			objects.Remove(go);
		}

		// Messages -------------------------------------------------------------------------------

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out var found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? candidates.FirstOrDefault();
			}
			return methods[(type, name, withArg)] = found;
		}

		// Calls a message on one behaviour; returns false when it has no such method.
		internal static bool Call(MonoBehaviour b, string name, object arg, bool withArg)
		{
			var m = FindMethod(b.GetType(), name, withArg);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object a = withArg ? arg : null;
				if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible) a = Convert.ChangeType(a, pt);
				args = new[] { a ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				if (m.Invoke(b, args) is IEnumerator routine) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Error(e.InnerException); }
			return true;
		}

		internal static void Deliver(IEnumerable<GameObject> targets, string name, object arg, SendMessageOptions options)
		{
			bool received = false;
			foreach (var go in targets.ToList())
				foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
					if (!b.destroyed) received |= Call(b, name, arg, arg != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Error("SendMessage " + name + " has no receiver!");
		}

		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var type)) return type;
			type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
			return types[name] = type;
		}

		// Coroutines -----------------------------------------------------------------------------

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { Error(e); c.done = true; return; }
			object current = c.routine.Current;
			c.due = current is WaitForSeconds w ? Time.exactTime + w.seconds : -1;
			c.waitFor = current as Coroutine;
		}

		static void StepCoroutines()
		{
			foreach (var c in coroutines.ToList())
			{
				// Coroutines stop only once their owner's game object is destroyed, whereas Unity
				// also stops them when the behaviour itself is destroyed or its game object is
				// deactivated.
				if (c.owner.gameObject == null) c.done = true;
				if (c.done || c.lastFrame == Time.frameCount) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.due >= 0 && Time.exactTime < c.due - 1e-6) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
