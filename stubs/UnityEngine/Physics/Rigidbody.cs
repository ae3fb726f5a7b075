// Stands in for the game engine's Rigidbody: velocity and forces integrated each fixed step, no solver.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// The engine's ForceMode also has VelocityChange (2); AddForce here sends any value other than
	/// these three to its default branch, which adds the vector straight to velocity.
	/// </summary>
	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

	[Flags] public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component {
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;
		[NonSerialized] public Vector3 velocity, angularVelocity;
		[NonSerialized] Vector3 accel, spin; // from Force / Acceleration modes, applied at the next step

		public Rigidbody() { Physics.bodies.Add(this); }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			float m = Math.Max(mass, 1e-6f);
			switch (mode) {
				case ForceMode.Force: accel += force / m; break;
				case ForceMode.Acceleration: accel += force; break;
				case ForceMode.Impulse: velocity += force / m; break;
				default: velocity += force; break;
			}
		}
		// Pushes away from the explosion (its centre lowered by upwardsModifier), falling off linearly to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) {
			Vector3 c = worldCenterOfMass;
			float dist = Vector3.Distance(c, explosionPosition);
			if (explosionRadius > 0 && dist > explosionRadius) return;
			float scale = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
			AddForce((c - (explosionPosition - Vector3.up * upwardsModifier)).normalized * explosionForce * scale, mode);
		}

		bool Frozen(RigidbodyConstraints c) => (constraints & c) != 0;
		static Vector3 Keep(Vector3 v, bool x, bool y, bool z) => new Vector3(x ? 0 : v.x, y ? 0 : v.y, z ? 0 : v.z);

		internal void Step(float dt, List<Physics.Entry> all) {
			if (isKinematic) { accel = spin = Vector3.zero; return; }
			List<Physics.Entry> own = all.FindAll(e => e.rb == this);
			Wheels(dt, own, all);
			velocity += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			angularVelocity += spin * dt;
			accel = spin = Vector3.zero;
			velocity *= Math.Max(0f, 1f - drag * dt);
			angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
			velocity = Keep(velocity, Frozen(RigidbodyConstraints.FreezePositionX), Frozen(RigidbodyConstraints.FreezePositionY), Frozen(RigidbodyConstraints.FreezePositionZ));
			angularVelocity = Keep(angularVelocity, Frozen(RigidbodyConstraints.FreezeRotationX), Frozen(RigidbodyConstraints.FreezeRotationY), Frozen(RigidbodyConstraints.FreezeRotationZ));

			Bounds box = default;
			bool solid = false;
			foreach (Physics.Entry e in own) if (!e.c.isTrigger) { if (solid) box.Encapsulate(e.b); else box = e.b; solid = true; }
			Vector3 moved = velocity * dt;
			if (solid) {
				// Contact only stops the swept box and zeroes velocity on each blocked axis;
				// unlike the engine's solver there is no bounce, no friction and no push on the
				// body that was hit.
				moved = Physics.Sweep(box, moved, all, e => e.rb == this || Physics.Under(e.c.transform, transform), out _, out Vector3 stopped);
				velocity = Keep(velocity, stopped.x != 0, stopped.y != 0, stopped.z != 0);
			}
			transform.position += moved;
			if (angularVelocity.sqrMagnitude > 1e-12f) {
				Quaternion q = Physics.Spin(angularVelocity, angularVelocity.magnitude * dt);
				Vector3 c = worldCenterOfMass;
				transform.rotation = q * transform.rotation;
				transform.position = c + q * (transform.position - c);
			}
		}

		// Grounded wheels drive along their steered heading (torque / radius), brake, hold the body against
		// sliding sideways and turn it like a bicycle about its centre of mass.
		void Wheels(float dt, List<Physics.Entry> own, List<Physics.Entry> all) {
			Vector3 up = transform.up, fwd = transform.forward, com = worldCenterOfMass;
			bool grip = false;
			float yaw = 0; int steering = 0;
			foreach (Physics.Entry e in own) {
				if (!(e.c is WheelCollider w)) continue;
				Vector3 c = w.transform.TransformPoint(w.center);
				float r = Math.Max(w.radius, 0.01f);
				// Grounding is only this cast: no spring or damper force holds the body up, and
				// sideways slip is later removed whole, where the engine's WheelCollider uses
				// suspension and friction curves.
				w.grounded = Physics.Cast(c, -up, Vector3.zero, r + w.suspensionDistance + 0.05f, Physics.AllLayers, out _,
					o => o.c.isTrigger || o.rb == this || Physics.Under(o.c.transform, transform), all);
				Vector3 dir = w.transform.rotation * Quaternion.Euler(0f, w.steerAngle, 0f) * Vector3.forward;
				float along = Vector3.Dot(velocity, dir);
				w.roll = (w.roll + along / r * dt * (float)(180 / Math.PI)) % 360f;
				if (!w.grounded) continue;
				grip = true;
				accel += dir * (w.motorTorque / r / Math.Max(mass, 1e-6f));
				float brake = Math.Max(0f, w.brakeTorque / r / Math.Max(mass, 1e-6f) * dt);
				velocity -= dir * Math.Clamp(along, -brake, brake);
				float arm = Vector3.Dot(c - com, fwd);
				if (w.steerAngle != 0 && Math.Abs(arm) > 0.01f) { yaw += along * (float)Math.Tan(w.steerAngle * Math.PI / 180) / (2f * arm); steering++; }
			}
			if (!grip) return;
			Vector3 right = transform.right;
			velocity -= right * Vector3.Dot(velocity, right);
			if (steering > 0 && !Frozen(RigidbodyConstraints.FreezeRotationY)) {
				Quaternion q = Physics.Spin(up, yaw / steering * dt);
				transform.rotation = q * transform.rotation;
				transform.position = com + q * (transform.position - com);
				velocity = q * velocity;
			}
		}
	}
}
