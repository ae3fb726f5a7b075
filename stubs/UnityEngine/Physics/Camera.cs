// Stands in for the game engine's Camera (a perspective camera on Screen.width x Screen.height), Screen, Cursor
// and GeometryUtility's frustum test.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum CursorLockMode { None, Locked }

	public static class Screen {
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class Cursor {
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		static readonly List<Camera> cameras = new List<Camera>();
		public Camera() { cameras.Add(this); }

		public static Camera[] allCameras {
			get { cameras.RemoveAll(c => c == null); return cameras.FindAll(c => c.isActiveAndEnabled).ToArray(); }
		}
		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main => Array.Find(allCameras, c => c.CompareTag("MainCamera"));
		public float aspect => (float)Screen.width / Screen.height;
		// Pixels per unit of view-space x / z at the screen.
		float Focal => Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180);

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			return new Vector3(Screen.width * 0.5f + v.x / z * Focal, Screen.height * 0.5f + v.y / z * Focal, v.z);
		}
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 v = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, Focal);
			Vector3 d = transform.rotation * v;
			return new Ray(transform.position + d * (nearClipPlane / Focal), d);
		}
	}

	public static class GeometryUtility {
		// Left, right, bottom, top, near, far; normals point into the view.
		public static Plane[] CalculateFrustumPlanes(Camera camera) {
			Transform t = camera.transform;
			Quaternion r = t.rotation;
			Vector3 p = t.position, f = t.forward;
			float tv = (float)Math.Tan(camera.fieldOfView * 0.5f * Math.PI / 180), th = tv * camera.aspect;
			return new[] {
				new Plane(r * new Vector3(1, 0, th), p), new Plane(r * new Vector3(-1, 0, th), p),
				new Plane(r * new Vector3(0, 1, tv), p), new Plane(r * new Vector3(0, -1, tv), p),
				new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane)
			};
		}
		// True unless the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane pl in planes) {
				Vector3 n = pl.normal;
				Vector3 far = c + new Vector3(n.x >= 0 ? e.x : -e.x, n.y >= 0 ? e.y : -e.y, n.z >= 0 ? e.z : -e.z);
				if (pl.GetDistanceToPoint(far) < 0) return false;
			}
			return true;
		}
	}
}
