// Stands in for the game engine's value types Color, Color32, Rect, Ray, Bounds, Plane and LayerMask.
namespace UnityEngine {
	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color white => new Color(1, 1, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
		public static Color cyan => new Color(0, 1, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);
		public static Color Lerp(Color x, Color y, float t) {
			t = System.Math.Clamp(t, 0f, 1f);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		/// <summary>
		/// Compares each channel exactly; the engine's Color equality allows a small tolerance, so
		/// nearly equal colours are unequal here.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object o) => o is Color c && c == this;
		public override int GetHashCode() => (r, g, b, a).GetHashCode();
		public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	/// <summary>
	/// Unlike the engine's Color32, this has no constructor and no conversions to or from Color.
	/// </summary>
	public struct Color32 {
		public byte r, g, b, a;
		static byte B(float v) => (byte)System.Math.Round(System.Math.Clamp(v, 0f, 1f) * 255f);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => $"(x:{x}, y:{y}, width:{width}, height:{height})";
	}

	public struct Ray {
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get => o; set => o = value; }
		public Vector3 direction { get => d; set => d = value.normalized; }
	}

	public struct Bounds {
		Vector3 c, e;
		public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
		public Vector3 center { get => c; set => c = value; }
		public Vector3 extents { get => e; set => e = value; }
		public Vector3 min { get => c - e; set => SetMinMax(value, max); }
		public Vector3 max { get => c + e; set => SetMinMax(min, value); }
		public void SetMinMax(Vector3 lo, Vector3 hi) { e = (hi - lo) * 0.5f; c = lo + e; }
		public bool Intersects(Bounds o) {
			Vector3 lo = min, hi = max, olo = o.min, ohi = o.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}
		public Vector3 ClosestPoint(Vector3 p) {
			Vector3 lo = min, hi = max;
			return new Vector3(System.Math.Clamp(p.x, lo.x, hi.x), System.Math.Clamp(p.y, lo.y, hi.y), System.Math.Clamp(p.z, lo.z, hi.z));
		}
		public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;
		public void Encapsulate(Vector3 p) { Vector3 lo = min, hi = max; SetMinMax(Physics.Min(lo, p), Physics.Max(hi, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public override string ToString() => $"Center: {c}, Extents: {e}";
	}

	public struct Plane {
		Vector3 n; float d;
		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; d = -Vector3.Dot(n, inPoint); }
		public Vector3 normal { get => n; set => n = value; }
		public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(n, p) + d;
	}

	public struct LayerMask {
		// The engine's built-in layers, then the ones the game names.
		static readonly string[] names = new string[32];
		static LayerMask() {
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
			names[8] = "AiBullet";
		}
		public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(names, name);
	}
}
