// Stand-in for the Unity engine's physics: colliders, rigidbodies, layers, trigger messages and the queries
// (raycasts, sphere casts, overlap tests) computed for real on simple shapes. A sphere is a point grown by a radius, a
// capsule a segment grown by a radius, a box (and a mesh collider, as its mesh's bounds) an oriented box.
// Physics.Simulate, called by the frame loop after each FixedUpdate, moves the rigidbodies by their velocities (gravity
// pulls a body down onto the first solid collider below it, or, with none below, no lower than where it last rested:
// the scenes carry no ground art) and sends OnTriggerEnter/Stay/Exit as Unity does. Bodies do not push one another.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static readonly List<string> userLayers = new List<string>();
		int mask;

		public int value { get => mask; set => mask = value; }
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

		public static int NameToLayer(string layerName)
		{
			int builtIn = Array.IndexOf(names, layerName);
			if (builtIn >= 0 && layerName != "") return builtIn;
			int index = userLayers.IndexOf(layerName);
			// Unlike Unity, which returns -1 for a name no layer has, an unknown name is added as
			// a new user layer from 8 up in order of first use: the first two unknown names give 8
			// and 9, and GetMask sets the bit of such a name.
			if (index < 0) { userLayers.Add(layerName); index = userLayers.Count - 1; }
			return 8 + index;
		}
		public static string LayerToName(int layer) => layer < 8 ? (layer < names.Length ? names[layer] : "") : layer - 8 < userLayers.Count ? userLayers[layer - 8] : "";
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) m |= 1 << NameToLayer(n); return m; }
	}

	/// <summary>The plain force is value 0 (the default of AddForce).</summary>
	public enum ForceMode { Impulse = 1, VelocityChange = 2 }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionY = 4, FreezeRotationX = 16, FreezeRotationZ = 64, FreezeRotation = 112 }

	public enum RigidbodyInterpolation { Interpolate = 1, Extrapolate = 2 }
	public enum CollisionDetectionMode { ContinuousDynamic = 2 }

	public struct RaycastHit
	{
		internal Collider colliderValue;
		internal Vector3 pointValue;
		internal Vector3 normalValue;
		internal float distanceValue;

		public Vector3 point => pointValue;
		public Vector3 normal => normalValue;
		public float distance => distanceValue;
		public Collider collider => colliderValue;
		/// <summary>
		/// Always the collider's transform here. Unity gives the transform of the hit collider's
		/// rigidbody when it has one, which for a child collider is the parent's.
		/// </summary>
		public Transform transform => colliderValue != null ? colliderValue.transform : null;
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;
		PhysicMaterial m_Material;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
		public PhysicMaterial sharedMaterial { get => m_Material; set => m_Material = value; }
		/// <summary>
		/// Shares one object with sharedMaterial here. In Unity, reading material makes and assigns
		/// a copy for this collider, whereas here changes to it reach every collider that uses the
		/// same material.
		/// </summary>
		public PhysicMaterial material { get => m_Material; set => m_Material = value; }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentField)
					foreach (Component c in t.gameObject.components)
						if (c is Rigidbody rb && !rb.destroyed) return rb;
				return null;
			}
		}
		/// <summary>
		/// Internal here, while Unity's Collider.bounds is public.
		/// </summary>
		internal Bounds bounds => WorldShape().AABB();

		/// <summary>A collider of no known kind (a blank placeholder for missing art) has no shape and meets nothing.</summary>
		internal virtual bool HasShape => false;
		internal virtual Shape WorldShape() => Physics.PointShape(transform.position, 0f);
		internal bool Live => !destroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy;
	}

	public class SphereCollider : Collider
	{
		Vector3 m_Center;
		float m_Radius = 0.5f;

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public float radius { get => m_Radius; set => m_Radius = value; }

		internal override bool HasShape => true;
		internal override Shape WorldShape()
		{
			Vector3 s = transform.lossyScale;
			float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return Physics.PointShape(transform.TransformPoint(m_Center), Mathf.Abs(m_Radius) * scale);
		}
	}

	/// <summary>Its center and size are set from scene files.</summary>
	public class BoxCollider : Collider
	{
		/// <summary>
		/// Private here: unlike Unity's BoxCollider, code cannot read or set center and size.
		/// </summary>
		Vector3 center = Vector3.zero;
		Vector3 size = Vector3.one;

		internal override bool HasShape => true;
		internal override Shape WorldShape() => Physics.BoxShape(transform, center, size);
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_Center;
		float m_Height = 2f;
		/// <summary>
		/// No public radius or direction here, unlike Unity's CapsuleCollider; direction 1 means
		/// the Y axis, as in Unity.
		/// </summary>
		float radius = 0.5f;
		int direction = 1;

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public float height { get => m_Height; set => m_Height = value; }

		internal override bool HasShape => true;
		internal override Shape WorldShape() => Physics.CapsuleShape(transform, m_Center, radius, m_Height, direction);
	}

	/// <summary>Stands as the box of its mesh's bounds; without a mesh it meets nothing.</summary>
	public class MeshCollider : Collider
	{
		Mesh m_Mesh;
		bool m_Convex;

		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
		public bool convex { get => m_Convex; set => m_Convex = value; }

		internal override bool HasShape => m_Mesh != null;
		internal override Shape WorldShape() => Physics.BoxShape(transform, m_Mesh.bounds.center, m_Mesh.bounds.size);
	}

	/// <summary>A capsule standing upright that moves by Move/SimpleMove, stopped from below by colliders (or, with
	/// nothing below, by the height it walks at: the scenes carry no ground art).</summary>
	public class CharacterController : Collider
	{
		Vector3 m_Center;
		float m_Radius = 0.5f;
		float m_Height = 2f;
		internal readonly Physics.Support support = new Physics.Support();

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public float radius { get => m_Radius; set => m_Radius = value; }
		public float height { get => m_Height; set => m_Height = value; }
		public bool isGrounded { get; private set; }

		internal override bool HasShape => true;
		internal override Shape WorldShape() => Physics.CapsuleShape(transform, m_Center, m_Radius, m_Height, 1);

		/// <summary>
		/// Returns nothing, unlike Unity's Move, which returns CollisionFlags. Only the downward
		/// part of motion is stopped, so the controller passes sideways through walls that Unity's
		/// controller would slide along, and there is no step offset or slope limit.
		/// </summary>
		public void Move(Vector3 motion)
		{
			if (!Live) return;
			Vector3 down = Physics.gravity.sqrMagnitude > 0 ? Physics.gravity.normalized : Vector3.down;
			isGrounded = Physics.Descend(support, transform, ref motion, down, c => c.transform.IsChildOf(transform));
			transform.position += motion;
		}

		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			support.fallSpeed = isGrounded ? 0f : support.fallSpeed + Physics.gravity.magnitude * dt;
			Vector3 down = Physics.gravity.sqrMagnitude > 0 ? Physics.gravity.normalized : Vector3.down;
			Move(Vector3.ProjectOnPlane(speed, down) * dt + down * (support.fallSpeed * dt));
			if (isGrounded) support.fallSpeed = 0f;
			return isGrounded;
		}
	}

	public class Rigidbody : Component
	{
		float m_Mass = 1f;
		float m_Drag;
		float m_AngularDrag = 0.05f;
		bool m_UseGravity = true;
		bool m_IsKinematic;
		RigidbodyConstraints m_Constraints;
		RigidbodyInterpolation m_Interpolation;
		CollisionDetectionMode m_CollisionDetection;
		internal readonly Physics.Support support = new Physics.Support();

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Vector3 velocity { get; set; }
		/// <summary>
		/// Internal here, while Unity's Rigidbody.angularVelocity is public.
		/// </summary>
		internal Vector3 angularVelocity { get; set; }
		public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 1e-7f); }
		public float drag { get => m_Drag; set => m_Drag = value; }
		public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
		public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
		public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
		public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
		/// <summary>
		/// Stored only: Step moves the transform directly, with none of the smoothing between steps
		/// that Unity's Interpolate gives.
		/// </summary>
		public RigidbodyInterpolation interpolation { get => m_Interpolation; set => m_Interpolation = value; }
		public CollisionDetectionMode collisionDetectionMode { get => m_CollisionDetection; set => m_CollisionDetection = value; }

		const ForceMode Force = 0;

		public void AddForce(Vector3 force) => AddForce(force, Force);
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic) return;
			velocity += Change(force, mode);
		}
		public void AddRelativeForce(float x, float y, float z) => AddForce(transform.TransformDirection(new Vector3(x, y, z)), Force);
		public void AddTorque(Vector3 torque) => AddTorque(torque, Force);
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (m_IsKinematic) return;
			// Torque here changes angular velocity through mass, like a force, not through the
			// inertia tensor as in Unity, so a body's shape and size do not change how fast it
			// spins; in the default mode, 1 unit of torque on a 2 kg body with a 0.02 s step adds
			// 0.01 rad/s.
			angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(torque, mode), Physics.MaxAngularSpeed);
		}

		Vector3 Change(Vector3 amount, ForceMode mode)
		{
			switch (mode)
			{
				case Force: return amount * (Time.fixedDeltaTime / m_Mass);
				case ForceMode.Impulse: return amount / m_Mass;
				default: return amount;
			}
		}

		/// <summary>Turns the body to the rotation (at once: the stand-in has no interpolation between steps).</summary>
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;

		internal void Step(float dt)
		{
			Transform t = transform;
			Vector3 v = velocity;
			Vector3 g = Physics.gravity;
			bool gravity = m_UseGravity && g.sqrMagnitude > 0;
			if (gravity) v += g * dt;
			if (m_Drag > 0) v *= Mathf.Clamp01(1f - m_Drag * dt);
			v = Freeze(v, 2, 4, 8);
			Vector3 motion = v * dt;
			if (gravity)
			{
				Vector3 down = g.normalized;
				// Only motion along gravity meets colliders below. Unlike in Unity, a body moving
				// sideways or upward passes through any collider, and a landing zeroes the
				// downward speed with no bounce, whatever the material.
				if (Physics.Descend(support, t, ref motion, down, c => c.attachedRigidbody == this))
					v -= down * Mathf.Max(0f, Vector3.Dot(v, down));
			}
			velocity = v;
			if (motion.sqrMagnitude > 0) t.position += motion;

			Vector3 w = angularVelocity;
			if (m_AngularDrag > 0) w *= Mathf.Clamp01(1f - m_AngularDrag * dt);
			w = Freeze(w, 16, 32, 64);
			angularVelocity = w;
			float speed = w.magnitude;
			if (speed > 1e-6f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
		}

		/// <summary>Zeroes the axes whose constraint bits (x, y, z) are set.</summary>
		Vector3 Freeze(Vector3 v, int x, int y, int z)
		{
			int c = (int)m_Constraints;
			if ((c & x) != 0) v.x = 0;
			if ((c & y) != 0) v.y = 0;
			if ((c & z) != 0) v.z = 0;
			return v;
		}
	}

	internal enum ShapeKind { Point, Segment, Box }

	/// <summary>A collider in world space: a point, a segment or an oriented box, grown by a radius.</summary>
	internal struct Shape
	{
		public ShapeKind kind;
		public Vector3 a;
		public Vector3 b;
		public Quaternion rotation;
		public Vector3 half;
		public float radius;

		public Bounds AABB()
		{
			switch (kind)
			{
				case ShapeKind.Point: return new Bounds(a, Vector3.one * (2 * radius));
				case ShapeKind.Segment:
					Vector3 r = Vector3.one * radius;
					Vector3 min = Vector3.Min(a, b) - r, max = Vector3.Max(a, b) + r;
					return new Bounds((min + max) * 0.5f, max - min);
				default:
					Vector3 ex = rotation * new Vector3(half.x, 0, 0), ey = rotation * new Vector3(0, half.y, 0), ez = rotation * new Vector3(0, 0, half.z);
					Vector3 e = new Vector3(Mathf.Abs(ex.x) + Mathf.Abs(ey.x) + Mathf.Abs(ez.x), Mathf.Abs(ex.y) + Mathf.Abs(ey.y) + Mathf.Abs(ez.y), Mathf.Abs(ex.z) + Mathf.Abs(ey.z) + Mathf.Abs(ez.z));
					return new Bounds(a, 2 * e);
			}
		}

		/// <summary>The point of the shape's core (without the radius) nearest to p.</summary>
		public Vector3 CoreClosest(Vector3 p)
		{
			switch (kind)
			{
				case ShapeKind.Point: return a;
				case ShapeKind.Segment: return Physics.ClosestOnSegment(p, a, b);
				default:
					Vector3 local = Quaternion.Inverse(rotation) * (p - a);
					local = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
					return a + rotation * local;
			}
		}

		/// <summary>The point of the shape nearest to p (p itself when inside).</summary>
		public Vector3 Closest(Vector3 p)
		{
			Vector3 q = CoreClosest(p);
			Vector3 d = p - q;
			float m = d.magnitude;
			return m <= radius ? p : q + d * (radius / m);
		}

		public bool Contains(Vector3 p)
		{
			if (kind != ShapeKind.Box) return (p - CoreClosest(p)).sqrMagnitude <= radius * radius;
			Vector3 local = Quaternion.Inverse(rotation) * (p - a);
			return Mathf.Abs(local.x) <= half.x && Mathf.Abs(local.y) <= half.y && Mathf.Abs(local.z) <= half.z;
		}
	}

	public static partial class Physics
	{
		/// <summary>Every layer but "Ignore Raycast".</summary>
		const int DefaultRaycastLayers = ~(1 << 2);
		const int AllLayers = ~0;
		internal const float MaxAngularSpeed = 7f;

		/// <summary>
		/// A field here, and internal; Unity's Physics.gravity is a public property that game code
		/// can change.
		/// </summary>
		internal static Vector3 gravity = new Vector3(0, -9.81f, 0);

		#region Queries
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Cast(start, d, 0f, out hitInfo, d.magnitude, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Cast(origin, direction, Mathf.Max(radius, 0f), out hitInfo, maxDistance, layerMask);

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
			=> Overlapping(position, radius, layerMask).ToArray();

		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
		{
			int count = 0;
			foreach (Collider c in Overlapping(position, radius, layerMask))
			{
				if (count >= results.Length) break;
				results[count++] = c;
			}
			return count;
		}

		static List<Collider> Overlapping(Vector3 position, float radius, int layerMask)
		{
			Shape probe = PointShape(position, Mathf.Max(radius, 0f));
			var result = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(probe, c.WorldShape())) result.Add(c);
			return result;
		}

		/// <summary>Raycast (radius 0) or sphere cast: the nearest collider the ray or the moving sphere meets, not counting
		/// those it starts inside of; triggers count (Unity's default).</summary>
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			float length = direction.magnitude;
			if (length < 1e-12f || maxDistance < 0) return false;
			Vector3 dir = direction / length;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Shape s = c.WorldShape();
				if (!RayShape(s, origin, dir, radius, out float t, out Vector3 normal) || t > best) continue;
				best = t;
				found = true;
				Vector3 at = origin + dir * t;
				Vector3 point = radius > 0 ? s.Closest(at) : at;
				hitInfo = new RaycastHit { colliderValue = c, distanceValue = t, pointValue = point, normalValue = normal };
			}
			return found;
		}
		#endregion

		#region Simulation
		static readonly Dictionary<(int, int), (Collider a, Collider b)> touching = new Dictionary<(int, int), (Collider, Collider)>();

		/// <summary>A non-trigger collider with its world shape and box.</summary>
		class Solid
		{
			public Collider collider;
			public Shape shape;
			public Vector3 min;
			public Vector3 max;
		}

		/// <summary>During a step, the solid colliders as they stood at its start.</summary>
		static List<Solid> stepSolids;

		static List<Solid> Solids()
		{
			if (stepSolids != null) return stepSolids;
			var result = new List<Solid>();
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger) continue;
				Shape shape = c.WorldShape();
				Bounds b = shape.AABB();
				result.Add(new Solid { collider = c, shape = shape, min = b.min, max = b.max });
			}
			return result;
		}

		/// <summary>Colliders with a shape on active objects, enabled, not destroyed.</summary>
		static List<Collider> LiveColliders()
		{
			var result = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Collider col && !col.destroyed && col.enabled && col.HasShape) result.Add(col);
			}
			return result;
		}

		internal static void Simulate(float step)
		{
			var bodies = new List<Rigidbody>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Rigidbody rb && !rb.destroyed && !rb.isKinematic) bodies.Add(rb);
			}
			stepSolids = bodies.Count > 0 ? Solids() : null;
			try
			{
				foreach (Rigidbody rb in bodies)
					if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Step(step);
			}
			finally { stepSolids = null; }
			UpdateTriggers();
		}

		class Item
		{
			public Collider c;
			public Rigidbody body;
			public bool moves;
			public bool trigger;
			public Shape shape;
			public Vector3 min;
			public Vector3 max;
		}

		/// <summary>Sends OnTriggerEnter/Stay/Exit: pairs of overlapping colliders where one is a trigger and one moves
		/// with a rigidbody (or is a character controller).</summary>
		static void UpdateTriggers()
		{
			var items = new List<Item>();
			bool anyMoves = false;
			foreach (Collider c in LiveColliders())
			{
				Rigidbody body = c.attachedRigidbody;
				var item = new Item { c = c, body = body, moves = body != null || c is CharacterController, trigger = c.isTrigger };
				anyMoves |= item.moves;
				items.Add(item);
			}
			if (!anyMoves) items.Clear();
			foreach (Item item in items)
			{
				item.shape = item.c.WorldShape();
				Bounds b = item.shape.AABB();
				item.min = b.min;
				item.max = b.max;
			}
			items.Sort((x, y) => x.min.x.CompareTo(y.min.x));

			var now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < items.Count; i++)
			{
				Item p = items[i];
				for (int j = i + 1; j < items.Count && items[j].min.x <= p.max.x; j++)
				{
					Item q = items[j];
					if (!p.trigger && !q.trigger) continue;
					if (!p.moves && !q.moves) continue;
					if (p.max.y < q.min.y || q.max.y < p.min.y || p.max.z < q.min.z || q.max.z < p.min.z) continue;
					if (p.body != null && ReferenceEquals(p.body, q.body)) continue;
					if (!Overlap(p.shape, q.shape)) continue;
					int ia = p.c.GetInstanceID(), ib = q.c.GetInstanceID();
					now[ia < ib ? (ia, ib) : (ib, ia)] = ia < ib ? (p.c, q.c) : (q.c, p.c);
				}
			}

			foreach (var pair in touching.ToList())
			{
				if (now.ContainsKey(pair.Key)) continue;
				touching.Remove(pair.Key);
				// Unity sends no exit for a collider that was disabled, deactivated or destroyed.
				if (pair.Value.a.Live && pair.Value.b.Live) Send("OnTriggerExit", pair.Value.a, pair.Value.b);
			}
			foreach (var pair in now)
			{
				bool stay = touching.ContainsKey(pair.Key);
				touching[pair.Key] = pair.Value;
				Send(stay ? "OnTriggerStay" : "OnTriggerEnter", pair.Value.Item1, pair.Value.Item2);
			}
		}

		static void Send(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			SendTo(message, b, a);
		}

		/// <summary>To the collider's object and, for a rigidbody's child collider, to the rigidbody's object too; disabled
		/// behaviours get it as well, as in Unity.</summary>
		static void SendTo(string message, Collider self, Collider other)
		{
			if (self.destroyed || !self.gameObject.activeInHierarchy) return;
			GameObject go = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>What holds a falling body up where the scene has nothing under it: the height it last rested at.</summary>
		internal class Support
		{
			public float floor;
			public bool airborne;
			public float fallSpeed;
		}

		/// <summary>Cuts the part of motion along down that would take the mover into a non-trigger collider below it
		/// (or, with none below, under the height it last rested at); true where it now rests.</summary>
		internal static bool Descend(Support support, Transform mover, ref Vector3 motion, Vector3 down, Func<Collider, bool> own)
		{
			Vector3 position = mover.position;
			float height = -Vector3.Dot(position, down);
			if (!support.airborne) support.floor = height;

			Bounds body = new Bounds(position, Vector3.zero);
			bool any = false;
			var mine = new List<Collider>();
			CollidersBelow(mover, mine);
			mine.RemoveAll(c => !own(c));
			foreach (Collider c in mine)
			{
				if (!c.enabled || c.isTrigger || !c.HasShape) continue;
				Bounds b = c.bounds;
				if (!any) body = b; else body.Encapsulate(b);
				any = true;
			}
			Vector3 e = body.extents, from = body.center;
			float reach = Mathf.Abs(e.x * down.x) + Mathf.Abs(e.y * down.y) + Mathf.Abs(e.z * down.z);

			float gap = float.PositiveInfinity;
			bool vertical = Mathf.Abs(down.x) < 1e-6f && Mathf.Abs(down.z) < 1e-6f;
			foreach (Solid solid in Solids())
			{
				if (vertical ? from.x < solid.min.x || from.x > solid.max.x || from.z < solid.min.z || from.z > solid.max.z : !RayBox(from, down, solid.min, solid.max)) continue;
				if (mine.Contains(solid.collider) || !solid.collider.Live) continue;
				if (solid.shape.Contains(from)) { gap = 0; break; }
				if (RayShape(solid.shape, from, down, 0f, out float t, out _)) gap = Mathf.Min(gap, Mathf.Max(0f, t - reach));
			}
			bool ground = !float.IsPositiveInfinity(gap);
			// With nothing below, a body that last rested at height 3 and now stands at 3.5 gets a
			// gap of 0.5, so a fall of 0.8 in one step is cut to 0.5 and it rests at 3, where
			// Unity's body would keep falling.
			if (!ground) gap = Mathf.Max(0f, height - support.floor);

			float descent = Vector3.Dot(motion, down);
			bool rests = false;
			if (descent >= gap - 1e-4f && descent >= 0)
			{
				motion -= down * (descent - gap);
				rests = true;
			}
			float after = height - Vector3.Dot(motion, down);
			support.airborne = !rests && (ground || after > support.floor + 1e-4f);
			if (rests && !ground) support.floor = after;
			return rests;
		}
		#endregion

		#region Geometry
		internal static Shape PointShape(Vector3 center, float radius) => new Shape { kind = ShapeKind.Point, a = center, b = center, rotation = Quaternion.identity, radius = radius };

		internal static Shape BoxShape(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = Vector3.Scale(size, t.lossyScale) * 0.5f;
			return new Shape { kind = ShapeKind.Box, a = t.TransformPoint(center), rotation = t.rotation, half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) };
		}

		internal static Shape CapsuleShape(Transform t, Vector3 center, float radius, float height, int direction)
		{
			Vector3 scale = t.lossyScale;
			float sx = Mathf.Abs(scale.x), sy = Mathf.Abs(scale.y), sz = Mathf.Abs(scale.z);
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			float along = direction == 0 ? sx : direction == 2 ? sz : sy;
			float across = direction == 0 ? Mathf.Max(sy, sz) : direction == 2 ? Mathf.Max(sx, sy) : Mathf.Max(sx, sz);
			float r = Mathf.Abs(radius) * across;
			float half = Mathf.Max(Mathf.Abs(height) * 0.5f * along - r, 0f);
			Vector3 c = t.TransformPoint(center);
			Vector3 d = t.rotation * axis * half;
			return new Shape { kind = ShapeKind.Segment, a = c - d, b = c + d, rotation = Quaternion.identity, radius = r };
		}

		internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			if (len < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		/// <summary>The nearest points of two segments.</summary>
		static void ClosestSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
			float s, t;
			if (a < 1e-12f && e < 1e-12f) { c1 = p1; c2 = p2; return; }
			if (a < 1e-12f) { s = 0; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-12f) { t = 0; s = Mathf.Clamp01(-c / a); }
				else
				{
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
					else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		internal static bool Overlap(Shape x, Shape y)
		{
			float reach = x.radius + y.radius;
			if (x.kind == ShapeKind.Point) return (y.CoreClosest(x.a) - x.a).sqrMagnitude <= reach * reach;
			if (y.kind == ShapeKind.Point) return (x.CoreClosest(y.a) - y.a).sqrMagnitude <= reach * reach;
			if (x.kind == ShapeKind.Segment && y.kind == ShapeKind.Segment)
			{
				ClosestSegments(x.a, x.b, y.a, y.b, out Vector3 c1, out Vector3 c2);
				return (c1 - c2).sqrMagnitude <= reach * reach;
			}
			if (x.kind == ShapeKind.Box && y.kind == ShapeKind.Box) return BoxesOverlap(x, y, reach);
			Shape seg = x.kind == ShapeKind.Segment ? x : y, box = x.kind == ShapeKind.Box ? x : y;
			Vector3 d = seg.b - seg.a;
			float len = d.magnitude;
			if (len < 1e-9f) return (box.CoreClosest(seg.a) - seg.a).sqrMagnitude <= reach * reach;
			Shape core = box;
			core.radius = 0;
			if (RayShape(core, seg.a, d / len, 0f, out float hit, out _) && hit <= len) return true;
			if (core.Contains(seg.a)) return true;
			// Alternating projections converge on the nearest points of the two convex cores.
			Vector3 p = ClosestOnSegment(box.a, seg.a, seg.b), q = box.CoreClosest(p);
			for (int i = 0; i < 8; i++) { p = ClosestOnSegment(q, seg.a, seg.b); q = box.CoreClosest(p); }
			return (p - q).sqrMagnitude <= reach * reach;
		}

		/// <summary>Separating axis test of two oriented boxes, grown by margin.</summary>
		static bool BoxesOverlap(Shape x, Shape y, float margin)
		{
			Vector3[] ax = { x.rotation * Vector3.right, x.rotation * Vector3.up, x.rotation * Vector3.forward };
			Vector3[] ay = { y.rotation * Vector3.right, y.rotation * Vector3.up, y.rotation * Vector3.forward };
			Vector3 d = y.a - x.a;
			var axes = new List<Vector3>(15);
			axes.AddRange(ax);
			axes.AddRange(ay);
			foreach (Vector3 u in ax)
				foreach (Vector3 v in ay)
				{
					Vector3 c = Vector3.Cross(u, v);
					if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized);
				}
			foreach (Vector3 n in axes)
			{
				float rx = x.half.x * Mathf.Abs(Vector3.Dot(ax[0], n)) + x.half.y * Mathf.Abs(Vector3.Dot(ax[1], n)) + x.half.z * Mathf.Abs(Vector3.Dot(ax[2], n));
				float ry = y.half.x * Mathf.Abs(Vector3.Dot(ay[0], n)) + y.half.y * Mathf.Abs(Vector3.Dot(ay[1], n)) + y.half.z * Mathf.Abs(Vector3.Dot(ay[2], n));
				if (Mathf.Abs(Vector3.Dot(d, n)) > rx + ry + margin) return false;
			}
			return true;
		}

		/// <summary>Where a ray (dir of length 1) first meets the shape grown by inflate; false when it starts inside.</summary>
		internal static bool RayShape(Shape s, Vector3 origin, Vector3 dir, float inflate, out float t, out Vector3 normal)
		{
			t = 0; normal = Vector3.zero;
			float r = s.radius + inflate;
			switch (s.kind)
			{
				case ShapeKind.Point:
					if (!RaySphere(origin, dir, s.a, r, out t)) return false;
					normal = (origin + dir * t - s.a).normalized;
					return true;
				case ShapeKind.Segment:
					if (!RayCapsule(origin, dir, s.a, s.b, r, out t)) return false;
					Vector3 at = origin + dir * t;
					normal = (at - ClosestOnSegment(at, s.a, s.b)).normalized;
					return true;
				default:
					Quaternion inv = Quaternion.Inverse(s.rotation);
					Vector3 o = inv * (origin - s.a), d = inv * dir, h = s.half + Vector3.one * r;
					float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
					int axis = -1;
					for (int i = 0; i < 3; i++)
					{
						if (Mathf.Abs(d[i]) < 1e-12f)
						{
							if (o[i] < -h[i] || o[i] > h[i]) return false;
							continue;
						}
						float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
						if (t1 > t2) { float sw = t1; t1 = t2; t2 = sw; }
						if (t1 > tmin) { tmin = t1; axis = i; }
						if (t2 < tmax) tmax = t2;
						if (tmin > tmax) return false;
					}
					if (axis < 0 || tmin < 0) return false;
					t = tmin;
					Vector3 n = Vector3.zero;
					n[axis] = d[axis] > 0 ? -1 : 1;
					normal = s.rotation * n;
					return true;
			}
		}

		static void CollidersBelow(Transform t, List<Collider> result)
		{
			foreach (Component c in t.gameObject.components)
				if (c is Collider col && !col.destroyed) result.Add(col);
			foreach (Transform child in t.children)
				if (!child.destroyed) CollidersBelow(child, result);
		}

		/// <summary>Whether a ray meets (or starts in) an axis-aligned box.</summary>
		static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
		{
			float tmin = 0, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float sw = t1; t1 = t2; t2 = sw; }
				tmin = Mathf.Max(tmin, t1);
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			return true;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			t = 0;
			Vector3 m = o - c;
			float c0 = m.sqrMagnitude - r * r;
			if (c0 <= 0) return false;
			float b = Vector3.Dot(m, d);
			if (b > 0) return false;
			float disc = b * b - c0;
			if (disc < 0) return false;
			t = -b - Mathf.Sqrt(disc);
			return true;
		}

		static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
		{
			t = float.PositiveInfinity;
			if ((o - ClosestOnSegment(o, a, b)).sqrMagnitude <= r * r) return false;
			bool hit = false;
			if (RaySphere(o, d, a, r, out float ta)) { t = ta; hit = true; }
			if (RaySphere(o, d, b, r, out float tb) && tb < t) { t = tb; hit = true; }
			Vector3 axis = b - a;
			float len = axis.magnitude;
			if (len > 1e-9f)
			{
				Vector3 u = axis / len;
				Vector3 m = o - a;
				Vector3 dp = d - u * Vector3.Dot(d, u), mp = m - u * Vector3.Dot(m, u);
				float qa = dp.sqrMagnitude, qb = Vector3.Dot(dp, mp), qc = mp.sqrMagnitude - r * r;
				float disc = qb * qb - qa * qc;
				if (qa > 1e-12f && disc >= 0)
				{
					float tc = (-qb - Mathf.Sqrt(disc)) / qa;
					float along = Vector3.Dot(m + d * tc, u);
					if (tc >= 0 && along >= 0 && along <= len && tc < t) { t = tc; hit = true; }
				}
			}
			return hit;
		}
		#endregion
	}
}
