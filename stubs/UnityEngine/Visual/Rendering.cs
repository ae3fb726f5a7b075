// Stands in for the game engine's rendering API (renderers, materials, shaders, textures, sprites, lights,
// particles, canvases, quality levels): the values are kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public static Shader Find(string name) {
			// Any name yields a shader here, made on first request and kept for later ones;
			// Unity's Shader.Find gives null when it has no shader of that name.
			if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
	}

	// Renderer.material hands out the renderer's own copy of its shared material, made on first use.
	public class Renderer : Component {
		bool on = true;
		[NonSerialized] bool ownsMaterial;
		public bool enabled { get { return on; } set { on = value; } }
		public Material sharedMaterial { get; set; }
		public Material material {
			get {
				if (!ownsMaterial) {
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
					ownsMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public enum LightType { Spot, Directional, Point }

	public class Light : Behaviour {
		public LightType type { get; set; } = LightType.Point;
	}

	public class ParticleSystem : Component {
		/// <summary>
		/// Play and Stop do nothing in this stub, which keeps no playing state, unlike Unity's
		/// ParticleSystem.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class ParticleEmitter : Component {
		public bool emit { get; set; } = true;
	}

	public class Canvas : Behaviour {
		public int sortingOrder { get; set; }
	}

	public class CanvasRenderer : Component {
		float alpha = 1f;
		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }
	}

	// The quality levels of a desktop build.
	public static class QualitySettings {
		static int level;
		static QualitySettings() {
			EngineHost.Resetting += () => level = 3;
			level = 3;
		}
		/// <summary>
		/// The six names are fixed here, where Unity reads them from the project's quality
		/// settings, and applyExpensiveChanges is ignored throughout.
		/// </summary>
		public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) {
			level = Mathf.Clamp(index, 0, names.Length - 1);
		}
		public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level + 1); }
		public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level - 1); }
	}
}
