/*
 * A plain stand-in for the Unity engine's physics: colliders as the axis-aligned bounds of their
 * shapes, rays and sphere casts against those bounds, rigidbodies moved each fixed step, a
 * character controller, and the trigger and collision messages of overlapping pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's physics with axis-aligned boxes. Bounds.Around turns each collider's shape
	/// into world bounds. Casts run a slab test against those bounds, grown by the cast radius.
	/// Movers are swept one axis at a time against the solid colliders outside their own hierarchy.
	/// Physics.Step moves the rigidbodies, then compares the overlapping pairs with those of the
	/// previous step, kept in a static dictionary, to choose the Enter, Stay or Exit message.
	/// </summary>
	public struct Bounds
	{
		public Vector3 min, max;
		public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }

		public static Bounds Around(Transform transform, Vector3 center, Vector3 halfSize)
		{
			Vector3 mid = transform.TransformPoint(center), scale = transform.lossyScale;
			Quaternion rotation = transform.rotation;
			Vector3 extent = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				Vector3 side = Vector3.zero;
				side[axis] = halfSize[axis] * Math.Abs(scale[axis]);
				side = rotation * side;
				extent += new Vector3(Math.Abs(side.x), Math.Abs(side.y), Math.Abs(side.z));
			}
			return new Bounds(mid - extent, mid + extent);
		}

		public bool Overlaps(Bounds other) { return min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y && min.z < other.max.z && other.min.z < max.z; }
		public Bounds Expanded(float by) { var e = new Vector3(by, by, by); return new Bounds(min - e, max + e); }
		public bool Contains(Vector3 p) { return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z; }

		// Slab test: the distance along the ray where it enters, and the face it enters by.
		public bool Enter(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			distance = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(direction[axis]) < 1e-9f)
				{
					if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
					continue;
				}
				float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
				float enter = Math.Min(t1, t2);
				if (enter > near)
				{
					near = enter;
					normal = Vector3.zero;
					normal[axis] = direction[axis] > 0 ? -1 : 1;
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Vector3 center;
		public virtual Bounds bounds { get { return Bounds.Around(transform, center, new Vector3(0.5f, 0.5f, 0.5f)); } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
		internal bool Live { get { return enabled && !destroyed && !gameObject.isPrefab && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return Bounds.Around(transform, center, size / 2); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public override Bounds bounds { get { return Bounds.Around(transform, center, new Vector3(radius, radius, radius)); } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		public override Bounds bounds { get { return Bounds.Around(transform, center, new Vector3(radius, Math.Max(height / 2, radius), radius)); } }
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		public bool isGrounded;
		public override Bounds bounds { get { return Bounds.Around(transform, center, new Vector3(radius, Math.Max(height / 2, radius), radius)); } }

		// Moves axis by axis, stopping at the solid colliders in the way and standing on those below.
		public CollisionFlags Move(Vector3 motion)
		{
			var flags = CollisionFlags.None;
			// A controller that grew into the floor under it is lifted out first, as Unity's is.
			foreach (var other in Physics.Solids(this))
			{
				Bounds a = bounds, b = other.bounds;
				if (a.Overlaps(b) && b.max.y - a.min.y < a.max.y - b.min.y)
					transform.position += new Vector3(0, b.max.y - a.min.y, 0);
			}
			foreach (int axis in new[] { 0, 2, 1 })
			{
				float moved = Physics.Sweep(this, axis, motion[axis]);
				if (moved != motion[axis]) flags |= axis == 1 ? (motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
				Vector3 step = Vector3.zero;
				step[axis] = moved;
				transform.position += step;
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;

		/// <summary>
		/// This stub ignores mass: the force changes velocity as a one-unit mass would, unlike
		/// Unity's default force mode, which divides by the rigidbody's mass.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
			angularVelocity += Vector3.Cross(position - transform.position, force) * Time.fixedDeltaTime;
		}

		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			var own = Physics.All().FirstOrDefault(c => !c.isTrigger && c.attachedRigidbody == this);
			for (int axis = 0; axis < 3; axis++)
			{
				float wanted = velocity[axis] * dt, moved = own != null ? Physics.Sweep(own, axis, wanted) : wanted;
				Vector3 step = Vector3.zero;
				step[axis] = moved;
				transform.position += step;
				if (moved != wanted)
				{
					if (axis == 1 && wanted < 0) { velocity = Vector3.zero; angularVelocity = Vector3.zero; break; }
					velocity[axis] = 0;
				}
			}
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		internal static IEnumerable<Collider> All() { return Engine.SceneObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList(); }

		static bool InHierarchy(Transform t, Transform root) { for (; t != null; t = t.parent) if (t == root) return true; return false; }

		// The solid colliders outside a collider's own hierarchy: those that stop it.
		internal static IEnumerable<Collider> Solids(Collider mover) { return All().Where(c => !c.isTrigger && !InHierarchy(c.transform, mover.transform)); }

		// How far a collider can go along one axis before a solid collider outside its own hierarchy stops it.
		internal static float Sweep(Collider mover, int axis, float amount)
		{
			if (amount == 0) return 0;
			Bounds start = mover.bounds;
			foreach (var other in Solids(mover))
			{
				Bounds b = other.bounds, moved = start;
				moved.min[axis] += amount;
				moved.max[axis] += amount;
				if (!moved.Overlaps(b) || start.Overlaps(b)) continue;
				amount = amount > 0 ? Math.Max(0, Math.Min(amount, b.min[axis] - start.max[axis])) : Math.Min(0, Math.Max(amount, b.max[axis] - start.min[axis]));
			}
			return amount;
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			direction = direction.normalized;
			foreach (var c in All())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				Bounds b = c.bounds.Expanded(radius);
				float distance;
				Vector3 normal;
				if (!b.Contains(origin) && b.Enter(origin, direction, out distance, out normal) && distance <= maxDistance)
					hits.Add(new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			var hits = Cast(origin, direction, 0, maxDistance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray.origin, ray.direction, 0, float.PositiveInfinity, DefaultRaycastLayers).ToArray(); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Cast(origin, direction, 0, maxDistance, layerMask).ToArray(); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) { return Cast(origin, direction, radius, maxDistance, layerMask).ToArray(); }

		// One physics step: rigidbodies move, then overlapping pairs get their messages, which also
		// reach the scripts of a child collider's rigidbody.
		internal static void Step()
		{
			foreach (var body in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList())
				body.Step(Time.fixedDeltaTime);
			var colliders = All().ToList();
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					bool trigger = a.isTrigger || b.isTrigger;
					Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
					// This stub keeps a trigger pair even when neither collider has a rigidbody,
					// unlike Unity, which sends trigger messages only when one of the two has a
					// rigidbody or character controller.
					if (a.gameObject == b.gameObject || bodyA != null && bodyA == bodyB || !trigger && bodyA == null && bodyB == null) continue;
					if (a.bounds.Overlaps(b.bounds)) now[(a, b)] = trigger;
				}
			foreach (var pair in now)
			{
				string kind = pair.Value ? "OnTrigger" : "OnCollision";
				string message = touching.ContainsKey(pair.Key) ? "Stay" : "Enter";
				Send(pair.Key.Item1, pair.Key.Item2, kind + message, pair.Value);
			}
			foreach (var pair in touching.Keys.ToList())
			{
				if (now.ContainsKey(pair)) continue;
				if (pair.Item1.Live && pair.Item2.Live) Send(pair.Item1, pair.Item2, (touching[pair] ? "OnTrigger" : "OnCollision") + "Exit", touching[pair]);
				touching.Remove(pair);
			}
			foreach (var pair in now) touching[pair.Key] = pair.Value;
		}

		static void Send(Collider a, Collider b, string message, bool trigger)
		{
			foreach (var (self, other) in new[] { (a, b), (b, a) })
			{
				var receivers = self.gameObject.components.OfType<MonoBehaviour>().ToList();
				var body = self.attachedRigidbody;
				if (body != null && body.gameObject != self.gameObject) receivers.AddRange(body.gameObject.components.OfType<MonoBehaviour>());
				foreach (var script in receivers)
					Engine.Call(script, message, trigger ? (object)other : new Collision { collider = other });
			}
		}

		internal static void Reset() { touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }
	}
}
