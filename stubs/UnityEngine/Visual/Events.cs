// Stands in for the game engine's event API (UnityEngine.Events: UnityEvent, UnityAction) and its UI event system
// (UnityEngine.EventSystems: EventSystem, pointer event data, handler interfaces).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A call wired as a scene or prefab holds it: a target object and a method name, copied (and remapped) with
	// its owner by Instantiate; with no arguments of its own it gets the event's.
	[Serializable]
	public class PersistentCall {
		public Object target;
		public string methodName;
		public object[] arguments;
	}

	[Serializable]
	public abstract class UnityEventBase {
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		// Stand-in only (the editor's way of wiring an event): calls target.methodName, with the given
		// arguments or else with the event's own, each time the event is invoked.
		public void AddPersistentListener(Object target, string methodName, params object[] arguments) {
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments });
		}

		protected void InvokePersistent(object[] eventArgs) {
			foreach (PersistentCall c in persistentCalls.ToArray()) {
				if (c.target == null) continue;
				object[] args = c.arguments != null && c.arguments.Length > 0 ? c.arguments : eventArgs;
				MethodInfo m = null;
				for (Type t = c.target.GetType(); t != null && m == null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == c.methodName && mi.GetParameters().Length == args.Length) { m = mi; break; }
				if (m == null) throw new MissingMethodException(c.target.GetType().Name, c.methodName);
				m.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		[NonSerialized] List<UnityAction> calls;
		public void AddListener(UnityAction call) { (calls ??= new List<UnityAction>()).Add(call); }
		public void Invoke() {
			InvokePersistent(new object[0]);
			if (calls != null) foreach (UnityAction c in calls.ToArray()) c();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		[NonSerialized] List<UnityAction<T0>> calls;
		public void AddListener(UnityAction<T0> call) { (calls ??= new List<UnityAction<T0>>()).Add(call); }
		public void Invoke(T0 arg0) {
			InvokePersistent(new object[] { arg0 });
			if (calls != null) foreach (UnityAction<T0> c in calls.ToArray()) c(arg0);
		}
	}
}

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour {
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		protected override void OnEnable() { current = this; }
		protected override void OnDisable() { if (current == this) current = null; }
	}

	public class BaseEventData {
		protected readonly EventSystem eventSystem;
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left = 0 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
	}
}
