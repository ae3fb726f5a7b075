// Stands in for the game engine's API: Object, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		string objName = "";
		public string name {
			get { return this is Component c ? c.go?.name : objName; }
			set { if (this is Component c) c.go.name = value; else objName = value; }
		}
		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && IsNull(this);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }
		/// <summary>
		/// Here a child object, or a component on one, marks its root object instead of itself, and
		/// only when the root's kind is still 0, whereas Unity accepts only root objects (or
		/// components on them) and logs a warning for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) {
			GameObject g = obj as GameObject ?? (obj as Component)?.go;
			if (g != null && g.transform.root.gameObject.kind == 0) g.transform.root.gameObject.kind = 1;
		}

		public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false, default, default, true);
		public static Object Instantiate(Object original, Transform parent) => EngineHost.Clone(original, parent, false, default, default, false);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Clone(original, null, true, position, rotation, true);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Instantiate((Object)original, position, rotation);

		public static Object FindObjectOfType(Type type) => EngineHost.FindAll(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = EngineHost.FindAll(type).ToList();
			Array a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindAll(typeof(T)).Cast<T>().ToArray();
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object {
		internal GameObject go;
		internal bool lcAwoken, lcEnabled, lcStarted;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) => go.CompareTag(tag);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component {
		internal bool enabledF = true;
		public bool enabled {
			get { return enabledF; }
			set { if (enabledF != value) { enabledF = value; EngineHost.Sync(this); } }
		}
		public bool isActiveAndEnabled => enabledF && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		internal List<EngineHost.Routine> routines = new List<EngineHost.Routine>();
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.timeD + time });
	}
}
