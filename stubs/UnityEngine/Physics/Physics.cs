// Stands in for the game engine's physics queries and stepping: Physics, RaycastHit, Collision, ContactPoint.
// Every collider is its world-space bounding box; bodies move without a solver and stop at solid boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
	}

	public struct ContactPoint {
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
		public float separation { get; internal set; }
	}

	public class Collision {
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	public static class Physics {
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		static readonly Vector3 earth = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = earth;
		const float Touch = 0.01f, Eps = 1e-3f;

		internal static int ids;
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static Dictionary<(Collider, Collider), (Entry a, Entry b, bool trigger)> touching = new Dictionary<(Collider, Collider), (Entry, Entry, bool)>();
		static Physics() { EngineHost.Resetting += () => { touching.Clear(); gravity = earth; }; }

		internal struct Entry { public Collider c; public Bounds b; public Rigidbody rb; }

		// Enabled colliders on active objects in the layer mask, with their bounds (and bodies if asked);
		// destroyed ones are dropped.
		internal static List<Entry> Gather(int mask, bool withBodies = false) {
			var list = new List<Entry>();
			for (int i = colliders.Count - 1; i >= 0; i--) {
				Collider c = colliders[i];
				if (c == null) { colliders.RemoveAt(i); continue; }
				if (c.enabled && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & mask) != 0)
					list.Add(new Entry { c = c, b = c.bounds, rb = withBodies ? c.attachedRigidbody : null });
			}
			return list;
		}

		// Small vector helpers, kept here so the physics needs only the plainest vector members.
		internal static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
		internal static Vector3 Axis(int i, float f) => new Vector3(i == 0 ? f : 0, i == 1 ? f : 0, i == 2 ? f : 0);
		internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		internal static bool Under(Transform t, Transform p) { for (; t != null; t = t.parent) if (t == p) return true; return false; }
		// Rotation by `radians` about `axis`.
		internal static Quaternion Spin(Vector3 axis, float radians) {
			Vector3 a = axis.normalized * (float)Math.Sin(radians * 0.5f);
			return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(radians * 0.5f));
		}

		// Ray against a box: distance to the first face crossed and that face's normal.
		internal static bool Slab(Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 n) {
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			Vector3 lo = b.min, hi = b.max;
			t = 0; n = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				float di = At(d, i), oi = At(o, i);
				if (Math.Abs(di) < 1e-9f) { if (oi < At(lo, i) || oi > At(hi, i)) return false; continue; }
				float t1 = (At(lo, i) - oi) / di, t2 = (At(hi, i) - oi) / di;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmax < 0) return false;
			t = Math.Max(tmin, 0f);
			if (axis >= 0) n = Axis(axis, At(d, axis) > 0 ? -1f : 1f);
			return true;
		}

		static bool Inside(Bounds b, Vector3 p) {
			Vector3 lo = b.min, hi = b.max;
			return p.x > lo.x && p.x < hi.x && p.y > lo.y && p.y < hi.y && p.z > lo.z && p.z < hi.z;
		}

		static bool Overlap(Bounds a, Bounds b) {
			Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
			for (int i = 0; i < 3; i++) if (At(alo, i) >= At(bhi, i) - Eps || At(ahi, i) <= At(blo, i) + Eps) return false;
			return true;
		}

		// Sweeps a box of half size `half` from origin along dir; the nearest collider it meets within maxDist wins.
		// Colliders the box starts inside are not hit, as the engine's casts do.
		internal static bool Cast(Vector3 origin, Vector3 dir, Vector3 half, float maxDist, int mask, out RaycastHit hit,
			Func<Entry, bool> skip = null, List<Entry> within = null) {
			hit = default;
			if (dir.sqrMagnitude < 1e-12f) return false;
			dir = dir.normalized;
			float best = float.PositiveInfinity;
			foreach (Entry e in within ?? Gather(mask)) {
				if (skip != null && skip(e)) continue;
				Bounds b = e.b;
				b.extents += half;
				if (Inside(b, origin) || !Slab(b, origin, dir, out float t, out Vector3 n) || t > maxDist || t >= best) continue;
				best = t;
				hit = new RaycastHit { point = e.b.ClosestPoint(origin + dir * t), normal = n, distance = t, collider = e.c };
			}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, direction, Vector3.zero, maxDistance, layerMask, out hitInfo);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, out hitInfo);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
			Cast(start, end - start, Vector3.zero, (end - start).magnitude, layerMask, out hitInfo);
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo,
			float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			Vector3 d = point2 - point1, half = new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z)) * 0.5f + new Vector3(radius, radius, radius);
			return Cast((point1 + point2) * 0.5f, direction, half, maxDistance, layerMask, out hitInfo);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			var found = new List<Collider>();
			foreach (Entry e in Gather(layerMask)) if (e.b.SqrDistance(position) <= radius * radius) found.Add(e.c);
			return found.ToArray();
		}

		// Moves a box by delta, vertical axis first, each axis stopping at the face of the nearest solid collider
		// in the way. A solid the box already overlaps first pushes it out along the shallowest axis.
		internal static Vector3 Sweep(Bounds box, Vector3 delta, List<Entry> all, Func<Entry, bool> own, out CollisionFlags flags, out Vector3 stopped) {
			flags = CollisionFlags.None;
			stopped = Vector3.zero;
			Vector3 total = Vector3.zero;
			var solids = all.FindAll(e => !e.c.isTrigger && !own(e));
			foreach (Entry e in solids) {
				if (!Overlap(box, e.b)) continue;
				int axis = 0; float best = float.PositiveInfinity, push = 0;
				for (int i = 0; i < 3; i++) {
					float up = At(e.b.max, i) - At(box.min, i), down = At(box.max, i) - At(e.b.min, i);
					if (up < best) { best = up; axis = i; push = up; }
					if (down < best) { best = down; axis = i; push = -down; }
				}
				Vector3 p = Axis(axis, push);
				box.center += p; total += p;
				if (axis == 1 && push > 0) flags |= CollisionFlags.Below;
			}
			foreach (int i in new[] { 1, 0, 2 }) {
				float m = At(delta, i);
				if (m == 0) continue;
				Bounds moved = box, end = box;
				end.center += Axis(i, m);
				moved.Encapsulate(end); // the whole path along this axis, so thin walls are not skipped
				bool hit = false;
				foreach (Entry e in solids) {
					if (Overlap(box, e.b) || !Overlap(moved, e.b)) continue;
					m = m > 0 ? Math.Min(m, At(e.b.min, i) - At(box.max, i)) : Math.Max(m, At(e.b.max, i) - At(box.min, i));
					hit = true;
				}
				if (hit) {
					stopped += Axis(i, 1);
					flags |= i != 1 ? CollisionFlags.Sides : At(delta, i) < 0 ? CollisionFlags.Below : CollisionFlags.Above;
				}
				box.center += Axis(i, m); total += Axis(i, m);
			}
			return total;
		}

		// One fixed step: moves the bodies, then sends the enter (and exit) messages of pairs that started
		// (or stopped) touching, where one side has a rigidbody or is a character controller.
		internal static void Simulate(float dt) {
			List<Entry> all = Gather(AllLayers, true);
			for (int i = bodies.Count - 1; i >= 0; i--) {
				Rigidbody rb = bodies[i];
				if (rb == null) bodies.RemoveAt(i);
				else if (rb.gameObject.activeInHierarchy) rb.Step(dt, all);
			}
			all = Gather(AllLayers, true);
			var now = new Dictionary<(Collider, Collider), (Entry, Entry, bool)>();
			for (int i = 0; i < all.Count; i++) {
				Entry a = all[i];
				if (!Moves(a)) continue;
				for (int j = 0; j < all.Count; j++) {
					Entry b = all[j];
					if (i == j || (j < i && Moves(b)) || Related(a, b)) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					Bounds ab = a.b;
					if (!trigger) ab.extents += new Vector3(Touch, Touch, Touch);
					if (!ab.Intersects(b.b)) continue;
					var key = a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c);
					now[key] = (a, b, trigger);
					if (!touching.ContainsKey(key)) Tell(a, b, trigger, "Enter");
				}
			}
			foreach (var kv in touching)
				if (!now.ContainsKey(kv.Key) && kv.Key.Item1 != null && kv.Key.Item2 != null) Tell(kv.Value.a, kv.Value.b, kv.Value.trigger, "Exit");
			touching = now;
		}

		static bool Moves(Entry e) => e.rb != null || e.c is CharacterController;
		static bool Related(Entry a, Entry b) =>
			(a.rb != null && a.rb == b.rb) || Under(a.c.transform, b.c.transform) || Under(b.c.transform, a.c.transform);

		static void Tell(Entry a, Entry b, bool trigger, string phase) {
			if (trigger) { Send(a, "OnTrigger" + phase, b.c); Send(b, "OnTrigger" + phase, a.c); }
			else { Send(a, "OnCollision" + phase, Hit(a, b)); Send(b, "OnCollision" + phase, Hit(b, a)); }
		}

		static void Send(Entry e, string message, object arg) {
			e.c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (e.rb != null && e.rb.gameObject != e.c.gameObject) e.rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static Vector3 Velocity(Entry e) => e.rb != null ? e.rb.velocity : e.c is CharacterController cc ? cc.velocity : Vector3.zero;

		// The collision as `self` sees it: one contact in the middle of the touching region, its normal along
		// the shallowest axis pointing from the other collider towards self.
		static Collision Hit(Entry self, Entry other) {
			Vector3 lo = Max(self.b.min, other.b.min), hi = Min(self.b.max, other.b.max);
			int axis = 1; float best = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float pen = Math.Min(At(self.b.max, i) - At(other.b.min, i), At(other.b.max, i) - At(self.b.min, i));
				if (pen < best) { best = pen; axis = i; }
			}
			Vector3 n = Axis(axis, At(self.b.center, axis) >= At(other.b.center, axis) ? 1f : -1f);
			var contact = new ContactPoint { point = (lo + hi) * 0.5f, normal = n, thisCollider = self.c, otherCollider = other.c, separation = -best };
			return new Collision { collider = other.c, rigidbody = other.rb, relativeVelocity = Velocity(self) - Velocity(other), contacts = new[] { contact } };
		}
	}
}
