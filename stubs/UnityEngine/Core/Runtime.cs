// Stands in for the game engine's API: Time, Application, SceneManagement, Resources, Debug,
// yield instructions and script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		internal static double timeD, fixedTimeD;
		internal static bool inFixed;
		public static float time => (float)(inFixed ? fixedTimeD : timeD);
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
		internal static void Reset() {
			timeD = fixedTimeD = 0; inFixed = false;
			deltaTime = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = 0;
			fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0;
		}
	}

	/// <summary>
	/// Unity's ThreadPriority also has Low = 0 and Normal = 2, and this stub lacks both.
	/// </summary>
	public enum ThreadPriority { BelowNormal = 1, High = 4 }

	public static class Application {
		public static string loadedLevelName => EngineHost.sceneName;
		public static void LoadLevel(string name) => EngineHost.LoadScene(name, -1);
		public static AsyncOperation LoadLevelAsync(string name) => EngineHost.LoadScene(name, -1);
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static string absoluteURL => "";
		/// <summary>
		/// This stub only writes the URL to the console, whereas Unity opens it in the system's
		/// browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		/// <summary>
		/// This stub only logs and sets isQuitting, whereas Unity closes the running player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); isQuitting = true; }
		// stand-in only: set once Quit has been called, so the host ends its frame loop
		public static bool isQuitting;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal EngineHost.Routine r; internal Coroutine() { } }
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}
	public abstract class CustomYieldInstruction : System.Collections.IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction {
		public float waitTime;
		float end = -1;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting {
			get {
				if (end < 0) end = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < end) return true;
				end = -1;
				return false;
			}
		}
	}

	public static class Resources {
		internal static Dictionary<string, Object> registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		// Stand-in only: makes asset loadable under path; a GameObject becomes a prefab (kept out of the scene).
		public static void Register(string path, Object asset) {
			if (asset is GameObject g) EngineHost.MakePrefab(g);
			registry[path] = asset;
		}
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type) {
			if (!registry.TryGetValue(path, out Object o) || !o) return null;
			if (type.IsInstanceOfType(o)) return o;
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return null;
		}
	}

	public static class Debug {
		static string Line(object m) => (m == null ? "Null" : m.ToString()).Replace("\r", "").Replace("\n", " | ");
		/// <summary>
		/// Line folds every message onto one console line, with each newline turned into " | ",
		/// while Unity's console keeps the line breaks.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(Line(message));
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + Line(message));
		public static void LogError(object message) => Console.WriteLine("Error: " + Line(message));
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
		/// <summary>
		/// The empty body draws nothing, while Unity draws the line in the Scene view for the given
		/// duration.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0, bool depthTest = true) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		/// <summary>
		/// Only the one-type constructor exists here, so m_Type1 and m_Type2 stay null, whereas
		/// Unity also takes two or three required types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}
	public static class SceneManager {
		public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.sceneIndex, name = EngineHost.sceneName };
	}
}
