// Stands in for the game engine's navigation (UnityEngine.AI): an agent walks straight to its destination
// over the ground plane (keeping its height), and the whole world counts as walkable.
using System;

namespace UnityEngine.AI {
	public struct NavMeshHit {
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public static class NavMesh {
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance;
		public bool updateRotation = true;
		[NonSerialized] Vector3 target, vel;
		[NonSerialized] bool path, stopped;

		public bool SetDestination(Vector3 target) { this.target = target; path = true; return true; }
		public bool pathPending => false;
		public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
		public void Stop() => stopped = true;
		public void Resume() => stopped = false;
		Vector3 Flat => path ? new Vector3(target.x - transform.position.x, 0f, target.z - transform.position.z) : Vector3.zero;
		public float remainingDistance => Flat.magnitude;
		public Vector3 steeringTarget => transform.position + Flat;

		void Update() {
			Vector3 to = Flat;
			// it comes to rest just inside the stopping distance, as the engine's braking agent does
			float dist = to.magnitude, step = Math.Min(speed * Time.deltaTime, Math.Min(dist, dist - stoppingDistance + 0.01f));
			if (stopped || !path || step <= 0f || dist < 1e-4f) { vel = Vector3.zero; return; }
			Vector3 dir = to / dist;
			vel = dir * speed;
			transform.position += dir * step;
			if (!updateRotation) return;
			// Turns at angularSpeed degrees a second towards the walking direction.
			Quaternion from = transform.rotation, look = Quaternion.LookRotation(dir);
			float dot = Math.Min(1f, Math.Abs(from.x * look.x + from.y * look.y + from.z * look.z + from.w * look.w));
			float angle = 2f * (float)Math.Acos(dot) * (float)(180 / Math.PI);
			transform.rotation = angle < 1e-3f ? look : Quaternion.Slerp(from, look, angularSpeed * Time.deltaTime / angle);
		}
	}
}
