// Stand-in for the engine's physics (see README.md), plainly: axis-aligned world bounds, rays,
// overlaps, rigidbodies that fall and move by their velocity, and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT)
					if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
				return null;
			}
		}

		internal bool Live => !destroyed && gameObject.activeInHierarchy;

		// World bounds, min and max corners.
		internal virtual (Vector3 min, Vector3 max) Bounds => Box(transform.position, Abs(transform.lossyScale) * 0.5f);

		internal static (Vector3, Vector3) Box(Vector3 centre, Vector3 half) => (centre - half, centre + half);
		internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			var (min, max) = Bounds;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		internal bool Contains(Vector3 p)
		{
			var (min, max) = Bounds;
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}

		/// <summary>
		/// Overlap is tested on axis-aligned boxes that ignore rotation, unlike Unity, which tests
		/// the rotated collider shapes. Boxes that only touch, within 1e-4, do not count as
		/// overlapping.
		/// </summary>
		internal bool Overlaps(Collider other)
		{
			var (a0, a1) = Bounds;
			var (b0, b1) = other.Bounds;
			const float e = 1e-4f;
			return a0.x < b1.x - e && b0.x < a1.x - e && a0.y < b1.y - e && b0.y < a1.y - e && a0.z < b1.z - e && b0.z < a1.z - e;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override (Vector3 min, Vector3 max) Bounds => Box(transform.position, Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override (Vector3 min, Vector3 max) Bounds
		{
			get
			{
				Vector3 s = Abs(transform.lossyScale);
				float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
				return Box(transform.position, new Vector3(r, r, r));
			}
		}
	}

	/// <summary>
	/// This MeshCollider takes the plain transform box as its bounds, unlike Unity, which collides
	/// against the assigned mesh.
	/// </summary>
	public class MeshCollider : Collider { }

	public class CharacterController : Collider
	{
		public float height = 2;
		public float radius = 0.5f;
		public bool isGrounded { get; private set; }

		internal override (Vector3 min, Vector3 max) Bounds =>
			Box(transform.position, new Vector3(radius, Math.Max(height, 2 * radius) / 2, radius));

		/// <summary>
		/// If the sideways part of the move is blocked, it is dropped entirely, unlike Unity, whose
		/// CharacterController slides along what it hits. A blocked fall only snaps down onto a top
		/// within 0.01 of the old bottom.
		/// </summary>
		public void Move(Vector3 motion)
		{
			var met = new List<Collider>();
			isGrounded = false;
			Vector3 across = new Vector3(motion.x, Math.Max(motion.y, 0), motion.z);
			if (across != Vector3.zero)
			{
				Vector3 old = transform.position;
				transform.position = old + across;
				var hit = Blocking();
				if (hit.Count > 0) { transform.position = old; met.AddRange(hit); }
			}
			if (motion.y < 0)
			{
				Vector3 old = transform.position;
				float bottom = Bounds.min.y;
				transform.position = old + new Vector3(0, motion.y, 0);
				var hit = Blocking();
				if (hit.Count > 0)
				{
					met.AddRange(hit);
					float top = hit.Max(c => c.Bounds.max.y);
					transform.position = old;
					if (top <= bottom + 0.01f)
					{
						transform.position = old + new Vector3(0, top - bottom, 0);
						if (Blocking().Count > 0) transform.position = old;
						else isGrounded = true;
					}
				}
			}
			foreach (var c in met.Distinct().ToList())
				gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c, moveDirection = motion.normalized },
					SendMessageOptions.DontRequireReceiver);
		}

		List<Collider> Blocking() => Physics.Colliders()
			.Where(c => !c.isTrigger && c.transform.root != transform.root && !Physics.Ignored(this, c) && Overlaps(c)).ToList();
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 moveDirection;
	}

	/// <summary>
	/// This stub has only two force modes. Unity also has Impulse and VelocityChange.
	/// </summary>
	public enum ForceMode { Force, Acceleration }
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
		public void AddRelativeForce(Vector3 force) => AddForce(transform.TransformDirection(force));
		/// <summary>
		/// The position is ignored here, so no torque results, unlike Unity, which adds torque when
		/// the force acts off the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(transform.TransformDirection(torque), mode);

		// Linear falloff from the centre to nothing at radius; the upward lift is not modelled.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 away = transform.position - explosionPosition;
			float falloff = explosionRadius <= 0 ? 1 : 1 - Mathf.Clamp01(away.magnitude / explosionRadius);
			AddForce(away.normalized * (explosionForce * falloff));
		}

		/// <summary>
		/// The 0.02 here is fixed and does not follow timeScale, unlike Unity, which uses its fixed
		/// time step. Torque here is divided by mass rather than by the inertia tensor.
		/// </summary>
		Vector3 Change(Vector3 force, ForceMode mode) => mode == ForceMode.Acceleration ? force * 0.02f : force / mass * 0.02f;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Transform transform => collider.transform;
		public GameObject gameObject => collider.gameObject;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static Dictionary<(int, int), (Collider a, Collider b, bool trigger)> touching = new Dictionary<(int, int), (Collider, Collider, bool)>();

		static (int, int) Key(Collider a, Collider b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

		internal static List<Collider> Colliders() => Host.objects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components.OfType<Collider>()).Where(c => c.Live).ToList();

		internal static bool Ignored(Collider a, Collider b) => ignored.Contains(Key(a, b));

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) => ignored.Add(Key(collider1, collider2));

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => Raycast(origin, direction, out _, distance);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default;
			Vector3 d = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (var c in Colliders())
			{
				if (c.isTrigger || c.Contains(origin)) continue;
				if (Cast(c, origin, d, best, out float t, out Vector3 normal))
				{
					found = true;
					best = t;
					hitInfo = new RaycastHit { collider = c, point = origin + d * t, normal = normal };
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end) => Linecast(start, end, out _);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
			Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));

		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Colliders().Where(c => Vector3.Distance(c.ClosestPointOnBounds(position), position) <= radius).ToArray();

		// Slab test of a ray against a collider's bounds.
		static bool Cast(Collider c, Vector3 o, Vector3 d, float maxDistance, out float tMin, out Vector3 normal)
		{
			var (min, max) = c.Bounds;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			tMin = 0;
			normal = Vector3.zero;
			float tMax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < lo[i] || os[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tMin)
				{
					tMin = t1;
					float[] n = { 0, 0, 0 };
					n[i] = -Math.Sign(ds[i]);
					normal = new Vector3(n[0], n[1], n[2]);
				}
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			return true;
		}

		// One physics step: bodies fall and move, a body that runs into a solid collider stops
		// where it was, and overlapping pairs get their trigger or collision messages.
		internal static void Step()
		{
			var blocked = new HashSet<(int, int)>();
			var colliders = Colliders();
			var bodies = Host.objects.Where(o => o.activeInHierarchy).Select(o => o.rigidbody).Where(r => r != null && !r.isKinematic).ToList();
			foreach (var body in bodies)
			{
				if (body.useGravity) body.velocity += gravity * Time.deltaTime;
				Vector3 old = body.transform.position;
				body.transform.position = old + body.velocity * Time.deltaTime;
				bool stop = false;
				// Step never turns angularVelocity into rotation and never reads freezeRotation or
				// constraints. In Unity, bodies rotate by their angular velocity.
				foreach (var own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
					foreach (var other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body && !Ignored(own, c) && own.Overlaps(c)))
					{
						blocked.Add(Key(own, other));
						stop = true;
					}
				if (stop)
				{
					body.transform.position = old;
					body.velocity = Vector3.zero;
				}
			}

			var now = new Dictionary<(int, int), (Collider a, Collider b, bool trigger)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					var key = Key(a, b);
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (a.gameObject == b.gameObject || Ignored(a, b) || (ra != null && ra == rb)) continue;
					if (ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (a.Overlaps(b) || (!trigger && blocked.Contains(key))) now[key] = (a, b, trigger);
				}

			foreach (var pair in now)
			{
				var (a, b, trigger) = pair.Value;
				bool first = !touching.ContainsKey(pair.Key);
				if (trigger)
				{
					if (first) Both(a, b, "OnTriggerEnter", (self, x) => x);
					Both(a, b, "OnTriggerStay", (self, x) => x);
				}
				else
				{
					if (first) Both(a, b, "OnCollisionEnter", Contact);
					Both(a, b, "OnCollisionStay", Contact);
				}
			}
			// Only triggers get an exit message here. Unity also sends OnCollisionExit when solid
			// contacts end.
			foreach (var pair in touching)
				if (!now.ContainsKey(pair.Key) && pair.Value.trigger && pair.Value.a.Live && pair.Value.b.Live)
					Both(pair.Value.a, pair.Value.b, "OnTriggerExit", (self, x) => x);
			touching = now;
		}

		static object Contact(Collider self, Collider other) => new Collision { collider = other, contacts = new[] { new ContactPoint { point = other.ClosestPointOnBounds(self.transform.position) } } };

		static void Both(Collider a, Collider b, string message, Func<Collider, Collider, object> about)
		{
			if (a.gameObject.activeInHierarchy) a.gameObject.SendMessage(message, about(a, b), SendMessageOptions.DontRequireReceiver);
			if (b.gameObject.activeInHierarchy) b.gameObject.SendMessage(message, about(b, a), SendMessageOptions.DontRequireReceiver);
		}
	}
}
