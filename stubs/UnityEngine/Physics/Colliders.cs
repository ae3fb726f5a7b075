// Stands in for the game engine's colliders: Collider, BoxCollider, SphereCollider, CapsuleCollider,
// CharacterController and WheelCollider, each reduced to its world-space bounding box.
using System;

namespace UnityEngine {
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component {
		bool on = true;
		public bool isTrigger;
		[NonSerialized] internal readonly int id = ++Physics.ids;
		public Collider() { Physics.colliders.Add(this); }
		public bool enabled { get => on; set => on = value; }
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; }
				return null;
			}
		}
		// Local centre and half size of the shape, before the transform's scale and rotation.
		internal virtual void Shape(out Vector3 center, out Vector3 half) { center = Vector3.zero; half = Vector3.zero; }
		public virtual Bounds bounds {
			get {
				Shape(out Vector3 c, out Vector3 h);
				Vector3 s = transform.lossyScale;
				h = new Vector3(h.x * Math.Abs(s.x), h.y * Math.Abs(s.y), h.z * Math.Abs(s.z));
				Quaternion r = transform.rotation;
				Vector3 ax = r * Vector3.right * h.x, ay = r * Vector3.up * h.y, az = r * Vector3.forward * h.z;
				Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(transform.TransformPoint(c), e * 2f);
			}
		}
		// A ball of radius r around a local point, scaled by the largest axis of the transform.
		internal Bounds Ball(Vector3 center, float r) {
			Vector3 s = transform.lossyScale;
			r *= Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		internal override void Shape(out Vector3 c, out Vector3 h) { c = center; h = size * 0.5f; }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds => Ball(center, radius);
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1; // 0 X, 1 Y, 2 Z
		internal override void Shape(out Vector3 c, out Vector3 h) {
			c = center;
			float a = Math.Max(height * 0.5f, radius);
			h = new Vector3(direction == 0 ? a : radius, direction == 1 ? a : radius, direction == 2 ? a : radius);
		}
	}

	public class CharacterController : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		[NonSerialized] CollisionFlags flags;
		[NonSerialized] Vector3 vel;
		public bool isGrounded => (flags & CollisionFlags.Below) != 0;
		public Vector3 velocity => vel;
		// Always upright: the capsule ignores the transform's rotation.
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, Math.Max(height * Math.Abs(s.y) * 0.5f, r), r) * 2f);
			}
		}
		// Moves by motion, stopping at solid colliders; triggers and the controller's own children are passed through.
		public CollisionFlags Move(Vector3 motion) {
			if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
			Rigidbody rb = attachedRigidbody;
			Vector3 moved = Physics.Sweep(bounds, motion, Physics.Gather(Physics.AllLayers, true),
				e => e.c == this || (rb != null && e.rb == rb) || Physics.Under(e.c.transform, transform), out flags, out _);
			transform.position += moved;
			vel = Time.deltaTime > 0 ? moved / Time.deltaTime : Vector3.zero;
			return flags;
		}
	}

	public class WheelCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20f, motorTorque, brakeTorque, steerAngle;
		[NonSerialized] internal bool grounded;
		[NonSerialized] internal float roll;
		public override Bounds bounds => Ball(center, radius);
		public void GetWorldPose(out Vector3 pos, out Quaternion quat) {
			// The position is always the transformed centre with no suspension travel, whereas
			// Unity places the wheel along its suspension according to how far it is compressed.
			pos = transform.TransformPoint(center);
			quat = transform.rotation * Quaternion.Euler(roll, steerAngle, 0f);
		}
	}
}
