// Stands in for the game engine's API: GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		internal bool activeF = true;
		internal int kind; // of a root: 0 scene, 1 kept on load, 2 prefab
		string tagF = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			EngineHost.objects.Add(this);
			transform = new Transform();
			EngineHost.Attach(this, transform);
		}
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is stored as a tag here. Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return tagF; } set { tagF = value; } }
		public bool CompareTag(string tag) => tagF == tag;
		public bool activeSelf => activeF;
		public bool activeInHierarchy {
			get {
				for (GameObject g = this; ; g = g.transform.parent.gameObject) {
					if (!g.activeF || g.destroyed) return false;
					if (g.transform.parent == null) return g.kind != 2;
				}
			}
		}
		public void SetActive(bool value) {
			if (activeF == value) return;
			activeF = value;
			EngineHost.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			EngineHost.Attach(this, c);
			EngineHost.Sync(c);
			return c;
		}

		public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		void Collect(Type type, bool inactive, bool first, List<Component> into) {
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) { into.Add(c); if (first) return; }
			foreach (Transform t in transform.kids.ToArray()) { t.go.Collect(type, inactive, first, into); if (first && into.Count > 0) return; }
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false) {
			var l = new List<Component>(); Collect(type, includeInactive, true, l); return l.FirstOrDefault();
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			var l = new List<Component>(); Collect(type, includeInactive, false, l); return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component GetComponentInParent(Type type) {
			for (Transform t = transform; t != null; t = t.parent)
				if (t.go.activeInHierarchy) { Component c = t.go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			bool any = false;
			for (Transform t = transform; t != null; t = t.parent) any |= t.go.Send(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		bool Send(string methodName, object value) {
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in comps.ToArray()) any |= EngineHost.Call(c, methodName, value, true, true) != EngineHost.NoReceiver;
			return any;
		}

		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject r in EngineHost.Live().Where(g => g.transform.parent == null && g.name == parts[0])) {
					Transform t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
				return null;
			}
			return EngineHost.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// Here an unknown tag gives null, or the first live, active object carrying it. Unity
		/// throws when the tag is not defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineHost.Live().FirstOrDefault(g => g.tagF == tag && g.activeInHierarchy);
	}
}
