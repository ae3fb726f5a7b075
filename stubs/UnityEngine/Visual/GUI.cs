// Stands in for the game engine's immediate-mode GUI and gizmo API (GUI, GUISkin, Gizmos): calls are accepted and
// nothing is drawn.
namespace UnityEngine {
	public class GUISkin : Object { }

	public static class GUI {
		public static Color color { get; set; } = Color.white;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
