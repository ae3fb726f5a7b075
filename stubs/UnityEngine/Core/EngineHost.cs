// Stands in for the game engine's player loop: object registry, life cycle, messages, coroutines,
// Invoke, destruction, cloning and scene loading. EngineHost itself is the stand-in-only entry.
#pragma warning disable SYSLIB0050 // the Serializable / NonSerialized flags are what the engine reads
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class EngineHost {
		internal class Invocation { public MonoBehaviour owner; public string method; public double due; }
		internal class Routine { public MonoBehaviour owner; public IEnumerator e; public object wait; public double until; public int frame; public bool done; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<Routine> routines = new List<Routine>();
		static List<(Object obj, double due)> doomed = new List<(Object, double)>();
		static List<Component> pending = new List<Component>();
		static int deferring;
		static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int sceneIndex = -1;
		internal static string sceneName = "";
		internal static readonly object NoReceiver = new object();

		// Stand-in-only API
		public static event Action Resetting;
		public static event Action FrameStarted;

		public static void Reset() {
			foreach (Component c in comps) c.destroyed = true;
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); pending.Clear(); scenes.Clear();
			deferring = 0; sceneIndex = -1; sceneName = ""; Application.isQuitting = false;
			Resources.registry.Clear();
			EngineInput.Clear();
			Time.Reset();
			Resetting?.Invoke();
		}

		public static void RegisterScene(string name, Action build) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
		}

		public static void MakePrefab(GameObject go) {
			if (go.transform.par != null) go.transform.SetParent(null, true);
			go.kind = 2;
			go.activeF = true;
			SyncTree(go);
		}

		public static void Step(float deltaTime) {
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			float dt = deltaTime * Time.timeScale;
			Time.deltaTime = dt;
			Time.timeD += dt;
			FrameStarted?.Invoke();
			Flush();
			StartPending();
			// Every fixed step that is due runs here, with no cap. Unity limits how much
			// fixed-step time one frame may catch up on, using Time.maximumDeltaTime.
			while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6) {
				Time.fixedTimeD += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.inFixed = true;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				RunRoutines(1);
				Time.inFixed = false;
			}
			Time.deltaTime = dt;
			StartPending();
			Each("Update");
			RunRoutines(0);
			RunInvokes();
			Each("LateUpdate");
			// OnGUI runs once per frame in this stub. Unity calls it several times per frame, once
			// for each GUI event such as layout and repaint.
			Each("OnGUI");
			RunRoutines(2);
			RunDestroys();
			objects.RemoveAll(g => g.destroyed);
			EngineInput.EndFrame();
		}

		// registry and queries
		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && g.transform.root.gameObject.kind != 2);
		internal static IEnumerable<Object> FindAll(Type type) {
			if (type == typeof(GameObject)) return objects.Where(g => g.activeInHierarchy).ToList();
			return comps.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy).ToList();
		}
		internal static void Attach(GameObject g, Component c) { c.go = g; g.comps.Add(c); comps.Add(c); }

		// life cycle
		internal static void Sync(Component c) {
			if (c.destroyed || c.go == null) return;
			bool act = c.go.activeInHierarchy;
			if (act && !c.lcAwoken) {
				if (deferring > 0) { if (!pending.Contains(c)) pending.Add(c); return; }
				c.lcAwoken = true;
				Call(c, "Awake", null, false, false);
				if (c.destroyed) return;
				act = c.go.activeInHierarchy;
			}
			bool en = act && c.lcAwoken && (!(c is Behaviour b) || b.enabledF);
			if (en != c.lcEnabled) { c.lcEnabled = en; Call(c, en ? "OnEnable" : "OnDisable", null, false, false); }
			if (!act && c is MonoBehaviour m) foreach (Routine r in m.routines.ToArray()) StopRoutine(r);
		}
		internal static void SyncTree(GameObject g) {
			foreach (Component c in g.comps.ToArray()) Sync(c);
			foreach (Transform t in g.transform.kids.ToArray()) SyncTree(t.go);
		}
		static void Flush() {
			while (deferring == 0 && pending.Count > 0) {
				Component[] l = pending.ToArray(); pending.Clear();
				foreach (Component c in l) Sync(c);
			}
		}
		static void StartPending() {
			for (bool again = true; again;) {
				again = false;
				foreach (Component c in comps.ToArray())
					if (!c.lcStarted && c.lcEnabled && !c.destroyed) { c.lcStarted = again = true; Call(c, "Start", null, false, true); }
			}
		}
		static void Each(string name) {
			foreach (Component c in comps.ToArray())
				if (c.lcStarted && c.lcEnabled && !c.destroyed && Methods(c.GetType(), name).Length > 0) Call(c, name, null, false, false);
		}

		// messages by reflection, whatever their visibility
		static Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type t, string name) {
			if (cache.TryGetValue((t, name), out MethodInfo[] ms)) return ms;
			var l = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
			return cache[(t, name)] = l.ToArray();
		}
		static bool Fit(object arg, Type t, out object v) {
			v = arg;
			if (arg == null) { v = t.IsValueType ? Activator.CreateInstance(t) : null; return true; }
			if (t.IsInstanceOfType(arg)) return true;
			if (t.IsPrimitive && arg is IConvertible) { try { v = Convert.ChangeType(arg, t); return true; } catch { } }
			return false;
		}
		// Calls methodName on c (one argument when hasArg and a one-parameter method fits, else none);
		// an IEnumerator result is lcStarted as a coroutine when startRoutine. NoReceiver when none is found.
		internal static object Call(Component c, string name, object arg, bool hasArg, bool startRoutine) {
			MethodInfo pick = null; object[] args = null;
			foreach (MethodInfo m in Methods(c.GetType(), name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && Fit(hasArg ? arg : null, ps[0].ParameterType, out object v)) {
					if (pick == null || hasArg) { pick = m; args = new[] { v }; }
					if (hasArg) break;
				} else if (ps.Length == 0 && (pick == null || !hasArg)) { pick = m; args = null; if (!hasArg) break; }
			}
			if (pick == null) return NoReceiver;
			try {
				object r = pick.Invoke(c, args);
				if (startRoutine && r is IEnumerator e && c is MonoBehaviour mb) StartRoutine(mb, e);
				return r;
			} catch (TargetInvocationException ex) {
				Debug.LogException(ex.InnerException);
			} catch (Exception ex) {
				Debug.LogException(ex);
			}
			return null;
		}

		// coroutines
		internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e) {
			if (e == null) return null;
			if (m.destroyed || !m.go.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be lcStarted because the game object '" + m.name + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = m, e = e };
			routines.Add(r); m.routines.Add(r);
			var h = new Coroutine { r = r };
			Advance(r);
			return h;
		}
		internal static void StopRoutine(Routine r) { r.done = true; r.owner.routines.Remove(r); }
		static void Advance(Routine r) {
			bool more;
			try { more = r.e.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more || r.done) { StopRoutine(r); return; }
			object y = r.e.Current;
			if (y is IEnumerator inner && !(y is CustomYieldInstruction)) y = StartRoutine(r.owner, inner);
			r.wait = y;
			r.frame = Time.frameCount;
			if (y is WaitForSeconds w) r.until = Time.timeD + w.seconds;
		}
		static bool Ready(Routine r, int phase) {
			object y = r.wait;
			if (y is WaitForEndOfFrame) return phase == 2;
			if (y is WaitForFixedUpdate) return phase == 1;
			if (phase != 0 || Time.frameCount <= r.frame) return false;
			if (y is WaitForSeconds) return Time.timeD >= r.until - 1e-6;
			if (y is Coroutine c) return c.r == null || c.r.done;
			if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (y is AsyncOperation a) return a.isDone;
			return true;
		}
		static void RunRoutines(int phase) {
			foreach (Routine r in routines.ToArray()) if (!r.done && Ready(r, phase)) Advance(r);
			routines.RemoveAll(r => r.done);
		}
		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (!invokes.Contains(i) || Time.timeD < i.due - 1e-6) continue;
				invokes.Remove(i);
				if (!i.owner.destroyed) Call(i.owner, i.method, null, false, false);
			}
		}

		// destruction
		internal static void QueueDestroy(Object o, float t) {
			GameObject g = o as GameObject ?? (o as Component)?.go;
			if (g != null && g.transform.root.gameObject.kind == 2) Debug.LogError("Destroying assets is not permitted to avoid data loss.");
			else doomed.Add((o, Time.timeD + t));
		}
		static void RunDestroys() {
			var due = doomed.Where(d => d.due <= Time.timeD + 1e-6).ToList();
			doomed.RemoveAll(d => d.due <= Time.timeD + 1e-6);
			foreach (var d in due) DestroyNow(d.obj);
		}
		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject g) {
				foreach (Transform k in g.transform.kids.ToArray()) DestroyNow(k.go);
				foreach (Component c in g.comps.ToArray()) if (!(c is Transform)) DestroyComp(c);
				g.destroyed = g.transform.destroyed = true;
				g.transform.par?.kids.Remove(g.transform);
				comps.Remove(g.transform);
			} else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) DestroyComp(c);
			else o.destroyed = true;
		}
		static void DestroyComp(Component c) {
			if (c.lcEnabled) { c.lcEnabled = false; Call(c, "OnDisable", null, false, false); }
			if (c is MonoBehaviour m) { foreach (Routine r in m.routines.ToArray()) StopRoutine(r); invokes.RemoveAll(i => i.owner == m); }
			if (c.lcAwoken) Call(c, "OnDestroy", null, false, false);
			c.destroyed = true;
			c.go.comps.Remove(c);
			comps.Remove(c);
		}

		// Instantiate: clones the hierarchy, copies serialized fields, remaps inner references
		internal static Object Clone(Object original, Transform parent, bool posed, Vector3 pos, Quaternion rot, bool worldStays) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null) { Object o = original.ShallowCopy(); o.name = original.name + "(Clone)"; return o; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneGo(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map.ToList()) if (kv.Key is Component s && !(s is Transform)) CopyFields(s, kv.Value, map, 0);
			Transform t = root.transform;
			if (parent != null) { t.par = parent; parent.kids.Add(t); }
			if (posed) { t.position = pos; t.rotation = rot; }
			else if (worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
			root.kind = 0;
			SyncTree(root);
			return (Object)map[original];
		}
		static GameObject CloneGo(GameObject s, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject(s.name);
			if (parent == null) g.kind = 2; else { g.transform.par = parent; parent.kids.Add(g.transform); }
			map[s] = g; map[s.transform] = g.transform;
			g.tag = s.tag; g.layer = s.layer; g.activeF = s.activeF;
			g.transform.lp = s.transform.lp; g.transform.lr = s.transform.lr; g.transform.ls = s.transform.ls;
			foreach (Component c in s.comps.ToArray())
				if (!(c is Transform)) { var n = (Component)Activator.CreateInstance(c.GetType(), true); Attach(g, n); map[c] = n; }
			foreach (Transform k in s.transform.kids.ToArray()) CloneGo(k.go, g.transform, map);
			return g;
		}
		static void CopyFields(object s, object d, Dictionary<object, object> map, int depth) {
			for (Type t = s.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!standIn && !f.IsDefined(typeof(SerializeField), false) && (f.IsInitOnly || !f.IsPublic || !Serializable(f.FieldType))) continue;
					f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
				}
			}
			if (s is Behaviour b) ((Behaviour)d).enabledF = b.enabledF;
		}
		static bool Serializable(Type t) {
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth) {
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate) return v;
			if (v is Array a) {
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth));
				return n;
			}
			// Nested serializable objects are deep-copied only down to depth 8, and deeper ones
			// stay shared with the original. Unity's serializer copies plain serializable classes
			// by value down to its depth limit of 10.
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && depth < 8) {
				object n;
				try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		// scenes
		internal static AsyncOperation LoadScene(string name, int index) {
			if (name != null) index = scenes.FindIndex(s => s.name == name);
			if (index < 0 || index >= scenes.Count) {
				Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been registered");
				return new AsyncOperation();
			}
			// The old scene is unloaded and the new one is built during this call, and the
			// returned operation is already done. Unity's LoadScene finishes loading in the next
			// frame instead.
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.par == null && g.kind == 0) DestroyNow(g);
			bool first = sceneIndex < 0;
			sceneIndex = index; sceneName = scenes[index].name;
			deferring++;
			try { scenes[index].build(); } catch (Exception e) { Debug.LogException(e); } finally { deferring--; }
			Flush();
			// the engine sends no OnLevelWasLoaded for the first scene it starts with
			if (!first) foreach (Component c in comps.ToArray()) if (!c.destroyed && c.lcAwoken && c.go.activeInHierarchy) Call(c, "OnLevelWasLoaded", index, true, true);
			return new AsyncOperation { isDone = true };
		}
	}
}
